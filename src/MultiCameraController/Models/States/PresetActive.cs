/*
 * On comes first, so the zero default of PresetActive is On.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// プリセットの速度指定の有無
    /// </summary>
    public enum PresetActive
    {
        On,
        Off
    }
}
