/*
 * Chromaticity coordinates (x, y) of a gamut's red, green and blue primaries, filled by
 * CalcGamutRGB.
 */
using System.Drawing;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// GamutRGBの座標
    /// </summary>
    public class GamutRGB
    {
        public PointF PointR { get; set; }

        public PointF PointG { get; set; }

        public PointF PointB { get; set; }
    }
}
