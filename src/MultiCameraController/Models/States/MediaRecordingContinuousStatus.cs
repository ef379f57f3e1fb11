/*
 * Lists continuous recording states; Idle is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 連続記録の状態
    /// </summary>
    public enum MediaRecordingContinuousStatus
    {
        Idle,
        Recording,
        NoMedia
    }
}
