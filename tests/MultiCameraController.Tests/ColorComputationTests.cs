/*
 * Checks CalcPrecision's colour maths against known values: white and pure red converted to
 * L*a*b*, a Lab-to-RGB round trip, and CIEDE2000 reference pairs. RGB inputs are on a 0–65535
 * scale, while LabtoRGB's results are multiplied by 65535 before comparison, as ToRgb and the
 * round-trip test do.
 */
using MultiCameraController.Models.Middlewares;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// CalcPrecision: RGB(0～65535、BT709、D65、ガンマ2.2)とL*a*b*の変換、CIEDE2000の色差
    /// </summary>
    public class ColorComputationTests
    {
        /// <summary>
        /// A single default instance shared by every test; its gamut, colour temperature, gamma and
        /// luminance are passed separately to LabtoRGB.
        /// </summary>
        private static readonly ColorSpaceData Bt709 = new ColorSpaceData();

        [Fact]
        public void WhiteAndRedConvertToTheirKnownLabValues()
        {
            var white = CalcPrecision.RGBtoLab(new RGBColorSpace { Red = 65535, Green = 65535, Blue = 65535 }, Bt709);
            var red = CalcPrecision.RGBtoLab(new RGBColorSpace { Red = 65535, Green = 0, Blue = 0 }, Bt709);

            // White is checked to 2 decimal places; the red values below only to 1.
            Assert.Equal(100, white.L, 2);
            Assert.Equal(0, white.A, 2);
            Assert.Equal(0, white.B, 2);
            Assert.Equal(53.24, red.L, 1);
            Assert.Equal(80.09, red.A, 1);
            Assert.Equal(67.20, red.B, 1);
        }

        [Fact]
        public void LabToRgbInvertsRgbToLab()
        {
            var rgb = new RGBColorSpace { Red = 40000, Green = 20000, Blue = 10000 };

            // LabtoRGB takes the colour space as separate values rather than the ColorSpaceData
            // object.
            var back = CalcPrecision.LabtoRGB(CalcPrecision.RGBtoLab(rgb, Bt709), Bt709.ColorGamut, Bt709.ColorTemperature, Bt709.Gamma, Bt709.Luminance);

            // The round trip must return each channel to within rounding at 0 decimal places on
            // the 0–65535 scale.
            Assert.Equal(rgb.Red, back.Red * 65535, 0);
            Assert.Equal(rgb.Green, back.Green * 65535, 0);
            Assert.Equal(rgb.Blue, back.Blue * 65535, 0);
        }

        /// <summary>
        /// Each row holds two L*a*b* colours and their expected ΔE00; the colours pass through
        /// ToRgb first, so a row also depends on the conversions round-tripping.
        /// </summary>
        [Theory]
        [InlineData(50, 0, 0, 50, -1, 2, 2.3669)]
        [InlineData(50, 2.5, 0, 73, 25, -18, 27.1492)]
        [InlineData(50, 2.5, 0, 61, -5, 29, 22.8977)]
        [InlineData(50, 2.49, -0.001, 50, -2.49, 0.0009, 7.1792)]
        public void DeltaE00MatchesTheCiede2000ReferencePairs(double l1, double a1, double b1, double l2, double a2, double b2, double expected)
        {
            var rgb1 = ToRgb(l1, a1, b1);
            var rgb2 = ToRgb(l2, a2, b2);

            Assert.Equal(expected, CalcPrecision.DeltaE00(rgb1, rgb2, Bt709), 3);
            // A colour compared with itself must give 0 to 6 decimal places.
            Assert.Equal(0, CalcPrecision.DeltaE00(rgb1, rgb1, Bt709), 6);
        }

        /// <summary>
        /// Scales LabtoRGB's result to 0–65535 without clamping, so any channel outside 0–1 is
        /// passed on unchanged.
        /// </summary>
        private static RGBColorSpace ToRgb(double l, double a, double b)
        {
            var rgb = CalcPrecision.LabtoRGB(new LabColorSpace { L = l, A = a, B = b }, Bt709.ColorGamut, Bt709.ColorTemperature, Bt709.Gamma, Bt709.Luminance);
            return new RGBColorSpace { Red = rgb.Red * 65535, Green = rgb.Green * 65535, Blue = rgb.Blue * 65535 };
        }
    }
}
