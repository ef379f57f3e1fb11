/*
 * Camera product lines the controller distinguishes; IpStreaming is the default value.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラのシリーズ
    /// </summary>
    public enum CameraSeries
    {
        IpStreaming,
        CinemaEOS,
        XSeries
    }
}
