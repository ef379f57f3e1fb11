using MultiCameraController.Views;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// チャートの色パッチの矩形
    /// </summary>
    public class RectanglesData
    {
        /// <summary>
        /// 矩形(画像の画素座標)
        /// </summary>
        public RectangleControl[] Rectangles { get; set; }
    }
}
