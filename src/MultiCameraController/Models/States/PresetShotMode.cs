/*
 * Chooses Speed or Time for preset shots; Speed is the default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// プリセットショットの指定方法
    /// </summary>
    public enum PresetShotMode
    {
        Speed,
        Time
    }
}
