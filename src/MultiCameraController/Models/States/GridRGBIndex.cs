namespace MultiCameraController.Models.States
{
    /// <summary>
    /// LUT格子点のRGB各軸のインデックス
    /// </summary>
    public class GridRGBIndex
    {
        /// <summary>
        /// Rのインデックス
        /// </summary>
        public int RedIndex { get; set; }

        /// <summary>
        /// Gのインデックス
        /// </summary>
        public int GreenIndex { get; set; }

        /// <summary>
        /// Bのインデックス
        /// </summary>
        public int BlueIndex { get; set; }
    }
}
