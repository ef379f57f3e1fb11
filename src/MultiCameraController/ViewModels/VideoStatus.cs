/*
 * Lists the camera video states; with no explicit numbers, Unset is the default zero value.
 */
namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// カメラの映像の状態
    /// </summary>
    public enum VideoStatus
    {
        Unset,
        Video,
        Unconnected,
        Standby,
        SwitchStandby,
        Connecting,
        Hidden
    }
}
