/*
 * Keeps CameraProtocol instances per camera, looked up by a mac string. The async
 * CreateCameraProtocol builds a protocol from connection settings and reports a ConnectResult. The
 * synchronous overload takes the protocol type and mac directly and returns the protocol. Lookup
 * returns null when none is held, and the existence check, removal and clearing act on the same
 * set.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラごとのプロトコルを作成・保持するファクトリ
    /// </summary>
    public interface ICameraProtocolFactory
    {
        bool ExistsCameraProtocol(string macAddress);

        Task<ConnectResult> CreateCameraProtocol(string host, string user, string pass, bool isSsl, uint port, bool isGuest, bool isEditedCamera);

        CameraProtocol CreateCameraProtocol(string host, string user, string pass, bool isSsl, uint port, CameraProtocol.ProtocolType protocolType, string mac, bool isGuest);

        CameraProtocol? GetCameraProtocol(string mac);

        void RemoveCameraProtocol(string macAddress);

        void ClearCameraProtocols();
    }
}
