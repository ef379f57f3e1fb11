using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カメラ接続中に、再接続ボタンを押した時のアクション
    /// </summary>
    public class ReconnectClickedAction :
        IImageInitializedAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
