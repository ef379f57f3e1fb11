namespace MultiCameraController.Models.States
{
    /// <summary>
    /// サンプル点の微調整前後の色(0～1)
    /// </summary>
    public class EditedColorData
    {
        /// <summary>
        /// 微調整前
        /// </summary>
        public GridRGBData Before { get; set; }

        /// <summary>
        /// 微調整後
        /// </summary>
        public GridRGBData After { get; set; }
    }
}
