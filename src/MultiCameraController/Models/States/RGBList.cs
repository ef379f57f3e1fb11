using MultiCameraController.Models.Middlewares;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// チャートの色パッチ毎のRGB平均値(0～65535)のリスト
    /// </summary>
    public class RGBList
    {
        /// <summary>
        /// リファレンス画像
        /// </summary>
        public List<RGBColorSpace> Reference { get; set; }

        /// <summary>
        /// LUT適用前のターゲット画像
        /// </summary>
        public List<RGBColorSpace> BeforeTarget { get; set; }

        /// <summary>
        /// LUT適用後のターゲット画像
        /// </summary>
        public List<RGBColorSpace> AfterTarget { get; set; }

        /// <summary>
        /// 微調整後のターゲット画像
        /// </summary>
        public List<RGBColorSpace> EditedTarget { get; set; }
    }
}
