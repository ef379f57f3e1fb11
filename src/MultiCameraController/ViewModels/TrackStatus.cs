/*
 * Lists the auto-tracking states as plain enum values; with no explicit numbers, Off is the
 * default zero.
 */
namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 自動追尾の状態
    /// </summary>
    public enum TrackStatus
    {
        Off,
        Initializing,
        Exploring,
        Tracking,
        Lost,
        FixedAngle,
        Standby,
        Waiting,
        TrackingStatusReadyStandby
    }
}
