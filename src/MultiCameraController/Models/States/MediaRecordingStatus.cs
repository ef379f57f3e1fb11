/*
 * Lists recording states; Idle is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 記録の状態
    /// </summary>
    public enum MediaRecordingStatus
    {
        Idle,
        Recording,
        RecordingInterval,
        NoMedia
    }
}
