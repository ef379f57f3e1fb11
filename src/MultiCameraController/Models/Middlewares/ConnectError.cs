/*
 * Enumerates the outcomes a camera connection attempt can report, with None as the first and
 * default member.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラ接続時のエラー
    /// </summary>
    public enum ConnectError
    {
        None,
        NetworkError,
        NotTargetCamera,
        DoNotConnectGuestUser,
        AuthenticationError
    }
}
