using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// Rtsp初期化受信後に行うアクション
    /// </summary>
    public class ImageInitializedAction :
        IImageInitializedAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
