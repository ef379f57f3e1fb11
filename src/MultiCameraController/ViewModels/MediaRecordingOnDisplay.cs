/*
 * Whether the in-progress recording indicator is lit, either On or Off.
 */
namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 記録中表示の点灯
    /// </summary>
    public enum MediaRecordingOnDisplay
    {
        On,
        Off
    }
}
