using System.Windows.Media;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カラーマッチングに使う画像とそのRGB要素
    /// </summary>
    public class ColorMatchingImage
    {
        /// <summary>
        /// 画像
        /// </summary>
        public ImageSource Image { get; set; }

        /// <summary>
        /// 画像のRGB要素
        /// </summary>
        public RGBElement RGBElement { get; set; }

        /// <summary>
        /// ファイル名(カメラの場合はホスト名)
        /// </summary>
        public string FileName { get; set; }
    }
}
