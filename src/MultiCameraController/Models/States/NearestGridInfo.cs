namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 選択した画素に最も近いLUT格子点
    /// </summary>
    public class NearestGridInfo
    {
        /// <summary>
        /// 格子点のインデックス
        /// </summary>
        public GridRGBIndex RGBIndex { get; set; }

        /// <summary>
        /// 格子点の値
        /// </summary>
        public GridRGBData RGBData { get; set; }
    }
}
