/*
 * Lists recording modes, from Normal through the slow and fast motion variants; Normal is the zero
 * default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 記録モード
    /// </summary>
    public enum MediaRecordingMode
    {
        Normal,
        Continuous,
        Frame,
        Interval,
        Pre,
        SlowFastMotion,
        SlowFastMotion_Audio,
        NormalRecordingAutoManual
    }
}
