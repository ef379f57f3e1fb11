using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カメライメージクリック時にタッチパネルコントローラーに座標を送信するアクション
    /// </summary>
    public class FocusGuideClickedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// x座標
        /// </summary>
        public int XPosition { get; set; }

        /// <summary>
        /// y座標
        /// </summary>
        public int YPosition { get; set; }
    }
}
