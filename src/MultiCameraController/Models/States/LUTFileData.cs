namespace MultiCameraController.Models.States
{
    /// <summary>
    /// LUTファイルのヘッダーと格子データ
    /// </summary>
    public class LUTFileData
    {
        /// <summary>
        /// ヘッダー行
        /// </summary>
        public string[] Comment { get; set; }

        /// <summary>
        /// 元の格子データ
        /// </summary>
        public GridRGBData[] OriginalGridData { get; set; }

        /// <summary>
        /// 微調整後の格子データ
        /// </summary>
        public GridRGBData[] EditedGridData { get; set; }
    }
}
