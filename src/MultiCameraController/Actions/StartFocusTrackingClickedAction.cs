using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カメライメージクリック時にタッチパネルコントローラーから送信するアクション
    /// </summary>
    public class StartFocusTrackingClickedAction : IAction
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

        /// <summary>
        /// フォーカス検出モード
        /// </summary>
        public FocusDetectState FocusDetectMode { get; set; }
    }
}
