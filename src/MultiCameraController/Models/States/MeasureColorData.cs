namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 測色した色(LUT適用後、微調整後)
    /// </summary>
    public class MeasureColorData
    {
        /// <summary>
        /// LUT適用後の比較画像
        /// </summary>
        public MeasureColor LUTSimulated { get; set; }

        /// <summary>
        /// 微調整後の比較画像
        /// </summary>
        public MeasureColor LUTEdited { get; set; }
    }
}
