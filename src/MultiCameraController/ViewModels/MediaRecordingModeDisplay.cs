/*
 * Recording mode indicator choices; Hidden shows no indicator, and the other values each name a
 * mode.
 */
namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 記録モードの表示
    /// </summary>
    public enum MediaRecordingModeDisplay
    {
        Hidden,
        Normal,
        Pre,
        Continuous,
        Frame,
        Interval,
        SlowFast,
        Ext
    }
}
