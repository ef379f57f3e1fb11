// Stand-in for CameraDiscoveryCore (not served by any registry here): what a found camera answered.
namespace CameraDiscoveryCore.Models.States
{
    /// <summary>見つかったカメラの情報</summary>
    public class CameraInfo
    {
        /// <summary>機器の種類</summary>
        public Device Device { get; init; }

        /// <summary>機種名(s.hardware から "Canon " を除いたもの)</summary>
        public string ModelName { get; init; } = string.Empty;

        /// <summary>MACアドレス(s.hardware.address)</summary>
        public string MacAddress { get; init; } = string.Empty;

        /// <summary>IPv4アドレス(問い合わせたアドレスのホスト部)</summary>
        public string IPv4Address { get; init; } = string.Empty;
    }

    /// <summary>見つかった機器の種類</summary>
    public enum Device
    {
        /// <summary>Webview で答えたカメラ</summary>
        Camera,

        /// <summary>iOS 端末(カメラではない)</summary>
        iOS,
    }
}
