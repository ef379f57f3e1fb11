namespace MultiCameraController.Actions
{
    /// <summary>
    /// リモートビューアー接続アクション
    /// </summary>
    public class ImageReceivedAction : IImageReceivedAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
