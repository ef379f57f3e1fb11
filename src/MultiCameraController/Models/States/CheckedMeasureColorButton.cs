namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 測色ボタンのチェック状態
    /// </summary>
    public class CheckedMeasureColorButton
    {
        /// <summary>
        /// LUT適用後の比較画像
        /// </summary>
        public bool IsLUTSimulatedChecked { get; set; }

        /// <summary>
        /// 微調整後の比較画像
        /// </summary>
        public bool IsLUTEditedChecked { get; set; }
    }
}
