using MultiCameraController.Models.Middlewares;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 比較対象1(リファレンス)と比較対象2(ターゲット)の測色した色(0～1)
    /// </summary>
    public class MeasureColor
    {
        /// <summary>
        /// 比較対象1の色
        /// </summary>
        public RGBColorSpace ReferenceMeasureColor { get; set; }

        /// <summary>
        /// 比較対象2の色
        /// </summary>
        public RGBColorSpace TargetMeasureColor { get; set; }
    }
}
