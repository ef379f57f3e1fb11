/*
 * Action bundling a click Position with the image and area sizes at click time, all as WPF Point
 * and Size values, together with the camera's MAC address and three base strings.
 */
using System.Windows;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カメライメージクリック時にタッチパネルコントローラーに座標を送信するアクション
    /// </summary>
    public class CameraImageClickedAction : IAction
    {
        /// <summary>
        /// 座標
        /// </summary>
        public Point Position { get; set; }

        /// <summary>
        /// クリック時のイメージサイズ
        /// </summary>
        public Size ImageSize { get; set; } = new Size();

        /// <summary>
        /// クリック時の座標取得領域サイズ
        /// </summary>
        public Size ImageAreaSize { get; set; } = new Size();

        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// Pan, tilt and zoom bases travel as strings, empty until set.
        /// </summary>
        public string PanBase { get; set; } = string.Empty;

        public string TiltBase { get; set; } = string.Empty;

        public string ZoomBase { get; set; } = string.Empty;
    }
}
