// Stand-in for CameraDiscoveryCore (not served by any registry here): where the discovery looks.
namespace CameraDiscoveryCore
{
    /// <summary>カメラ探索で問い合わせるアドレス</summary>
    public class DiscoverySetting
    {
        /// <summary>"host:port" の一覧(既定はこのPC上のカメラの代役)</summary>
        public List<string> Addresses { get; init; } = new List<string> { "127.0.0.1:18080" };

        /// <summary>1アドレスあたりの待ち時間</summary>
        public TimeSpan Timeout { get; init; } = TimeSpan.FromSeconds(2);
    }
}
