namespace MultiCameraController.Models.States
{
    /// <summary>
    /// LUT格子点のRGB値(0～1)
    /// </summary>
    public class GridRGBData
    {
        /// <summary>
        /// R値
        /// </summary>
        public double Red { get; set; }

        /// <summary>
        /// G値
        /// </summary>
        public double Green { get; set; }

        /// <summary>
        /// B値
        /// </summary>
        public double Blue { get; set; }
    }
}
