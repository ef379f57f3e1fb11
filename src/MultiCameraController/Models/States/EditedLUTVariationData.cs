using System.Windows.Media;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 微調整の影響範囲を示す画像
    /// </summary>
    public class EditedLUTVariationData
    {
        /// <summary>
        /// 影響範囲の画像
        /// </summary>
        public ImageSource VariationImage { get; set; }
    }
}
