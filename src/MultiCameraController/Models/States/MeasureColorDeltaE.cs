using System.Windows.Media;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 測色した2か所の色差と色
    /// </summary>
    public class MeasureColorDeltaE
    {
        /// <summary>
        /// 色差
        /// </summary>
        public string DeltaE { get; set; }

        /// <summary>
        /// 比較対象1の色
        /// </summary>
        public Color ReferenceChart { get; set; }

        /// <summary>
        /// 比較対象2の色
        /// </summary>
        public Color TargetChart { get; set; }
    }
}
