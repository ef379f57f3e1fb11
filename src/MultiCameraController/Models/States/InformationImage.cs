using System.Windows.Media;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 波形モニター・ベクトルスコープの画像とそのRGB要素
    /// </summary>
    public class InformationImage
    {
        /// <summary>
        /// 画像
        /// </summary>
        public ImageSource Image { get; set; }

        /// <summary>
        /// 画像のRGB要素
        /// </summary>
        public RGBElement RGBElement { get; set; }
    }
}
