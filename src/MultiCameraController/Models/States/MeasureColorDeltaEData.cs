namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 測色した2か所の色差(LUT適用後、微調整後)
    /// </summary>
    public class MeasureColorDeltaEData
    {
        /// <summary>
        /// LUT適用後の比較画像
        /// </summary>
        public MeasureColorDeltaE LUTSimulated { get; set; }

        /// <summary>
        /// 微調整後の比較画像
        /// </summary>
        public MeasureColorDeltaE LUTEdited { get; set; }
    }
}
