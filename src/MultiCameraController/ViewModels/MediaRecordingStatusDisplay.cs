/*
 * Recording status indicator states, where Hidden means no status is shown.
 */
namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 記録状態の表示
    /// </summary>
    public enum MediaRecordingStatusDisplay
    {
        Hidden,
        Rec,
        RecOn,
        Stop,
        Continuous
    }
}
