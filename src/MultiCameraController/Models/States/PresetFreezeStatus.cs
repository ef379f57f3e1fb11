/*
 * Lists preset freeze states; UnSupport is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// プリセットのフリーズ
    /// </summary>
    public enum PresetFreezeStatus
    {
        UnSupport,
        Off,
        On,
        Run
    }
}
