/*
 * Stateless colour arithmetic that turns camera RGB values into CIE Lab or ICtCp and measures
 * colour difference as CIEDE2000 (DeltaE00) or ΔE ITP (DeltaEitp). On the Lab path, RGB in
 * bit-depth units is gamma-linearised and multiplied by an RGB→XYZ matrix built on each call from
 * the gamut's primaries and the white point, then taken relative to the white point's XYZ.
 * LabtoRGB runs the same chain backwards and returns 0–1 values. The ICtCp path uses fixed
 * matrices and the PQ curve constants below. Only BT2020 or BT709 with D65 are handled; any other
 * enum value throws.
 */
using System.Drawing;
using OpenCvSharp;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 色計算クラス
    /// </summary>
    /// <remarks>
    /// 計算精度の各要素について分散されているのを
    /// １つのクラスに集約しました。
    /// 2024/10/3：コード内容はそのまま持って来ています。
    /// 今後ドライバ計算式を修正された際は、こちらも修正下さい。
    /// </remarks>
    public class CalcPrecision
    {
        #region setting variable

        /// <summary>
        /// L定数定義
        /// </summary>
        private const double TransL1 = 116d;

        /// <summary>
        /// L定数定義
        /// </summary>
        private const double TransL2 = 16d;

        /// <summary>
        /// A定数定義
        /// </summary>
        private const double TransA = 500d;

        /// <summary>
        /// B定数定義
        /// </summary>
        private const double TransB = 200d;

        /// <summary>
        /// Delta
        /// </summary>
        private const double Delta = 6d / 29d;

        /// <summary>
        /// TransXYZ
        /// </summary>
        private const double TransXYZ = 4d / 29d;

        /// <summary>
        /// PQ係数のm
        /// </summary>
        private const double PQCoefficientM = 2523d / 4096d * 128d;

        /// <summary>
        /// PQ係数のn
        /// </summary>
        private const double PQCoefficientN = 0.15930176;

        /// <summary>
        /// PQ係数のc1
        /// </summary>
        private const double PQCoefficientC1 = 3424d / 4096d;

        /// <summary>
        /// PQ係数のc2
        /// </summary>
        private const double PQCoefficientC2 = 2413d / 4096d * 32d;

        /// <summary>
        /// PQ係数のc3
        /// </summary>
        private const double PQCoefficientC3 = 2392d / 4096d * 32d;

        #endregion setting variable

        #region NEW RGB Conversion
        /// <summary>
        /// RGBでは色差計算を行えないので
        /// Labの色空間に変換する
        /// </summary>
        /// <param name="rgb">RGBの数値</param>
        /// <param name="colorSpaceData">色空間フォーマットの数値</param>
        /// <returns>Lab変換済み物</returns>
        public static LabColorSpace RGBtoLab(RGBColorSpace rgb, ColorSpaceData colorSpaceData)
        {
            // RGB values here are in bit-depth units, for example 0–65535 when BitDepth is 16, and
            // are normalised inside SRGBtoLinearRGB.
            XYZColorSpace xyz = RGBtoXYZ(rgb, colorSpaceData.ColorGamut, colorSpaceData.ColorTemperature, colorSpaceData.Gamma, colorSpaceData.BitDepth);
            // Luminance divides out inside XYZofWhitePoint, so the white reference always has Y =
            // 1 whatever Luminance holds.
            XYZColorSpace xyzWhite = XYZofWhitePoint(colorSpaceData.ColorTemperature, colorSpaceData.Luminance);
            // Trace: a full-scale white pixel maps to XYZ equal to this white point, so every
            // ratio is 1 and the result is L = 100, a = 0, b = 0.
            return XYZtoLab(xyz, xyzWhite);
        }

        /// <summary>
        /// YCbCrをRGBに変換する処理
        /// アフィン変換を行い、色域座標を取得して色域に落とし込みます
        /// sRGB系入力ｘsRGB系出力 / HLG系入力ｘHLG系出力 / PQ系入力ｘPQ系出力 のどれか
        /// 上記以外は変換対象外
        /// </summary>
        /// <param name="rgb">RGB値（0～255）</param>
        /// <param name="selectColorGamut">選択したGamutをEnumで指定</param>
        /// <param name="selectColorTemperature">ホワイトポイントをEnumで指定</param>
        /// <param name="bitDepth">ビットの表現幅（デフォルトで16bit）</param>
        /// <returns>XYZ値</returns>
        public static XYZColorSpace RGBtoXYZ(RGBColorSpace rgb, SelectColorGamut selectColorGamut, SelectColorTemperature selectColorTemperature, double gamma, int bitDepth)
        {
            // Each channel is divided by 2^bitDepth − 1 and raised to gamma, which gives linear
            // light in 0–1 for in-range input.
            RGBColorSpace linearRGB = SRGBtoLinearRGB(rgb, gamma, bitDepth);
            GamutRGB gamutRGB = CalcGamutRGB(selectColorGamut);
            // Only D65 is accepted here. Any other temperature throws ArgumentException before any
            // matrix work takes place.
            PointF gamutW = CalcGamutWhitePoint(selectColorTemperature);
            RGBColorSpace sRGB = CalcsRGB(gamutRGB, gamutW);
            // Rebuilt on every call from the gamut primaries and the white point. Its rows sum to
            // (W.x/W.y, 1, (1 − W.x − W.y)/W.y), so linear (1,1,1) lands exactly on the white
            // point.
            double[,] targetMatrix = CalcsRGBToXYZMatrix(gamutRGB, gamutW, sRGB);
            // Plain 3×3 matrix-by-vector product. Row 0 gives X, and the next two lines give Y and
            // Z from rows 1 and 2.
            double x = linearRGB.Red   * targetMatrix[0, 0] + linearRGB.Green * targetMatrix[0, 1] + linearRGB.Blue  * targetMatrix[0, 2];
            double y = linearRGB.Red * targetMatrix[1, 0] + linearRGB.Green * targetMatrix[1, 1] + linearRGB.Blue * targetMatrix[1, 2];
            double z = linearRGB.Red * targetMatrix[2, 0] + linearRGB.Green * targetMatrix[2, 1] + linearRGB.Blue * targetMatrix[2, 2];
            return new XYZColorSpace { X = x, Y = y, Z = z };
        }

        /// <summary>
        /// RGBをICtCp色空間に変換する
        /// </summary>
        /// <param name="rgb">RGBの数値</param>
        /// <returns>ICtCp値</returns>
        public static ICtCpColorSpace RGBtoICtCp(RGBColorSpace rgb)
        {
            //RGB→HDR XYZ変換後、ICtCp変換して帰す
            return HDRXYZtoICtCp(SRGBtoHDRXYZ(rgb));
        }
        #endregion NEW RGB Conversion

        #region RGB Convertion

        /// <summary>
        /// XYZをLab空間へ変換
        /// </summary>
        /// <param name="xyz">XYZの数値</param>
        /// <param name="xyzWhite">ホワイトバランスのXYZの数値</param>
        /// <returns>Lab変換済み物</returns>
        public static LabColorSpace XYZtoLab(XYZColorSpace xyz, XYZColorSpace xyzWhite)
        {
            // Each component is taken relative to the white point, so a colour equal to white
            // gives ratios of exactly 1.
            double fx = xyz.X / xyzWhite.X;
            double fy = xyz.Y / xyzWhite.Y;
            double fz = xyz.Z / xyzWhite.Z;
            // Above (6/29)^3 ≈ 0.008856 the cube root is used. Below it, the linear segment
            // (1/3)(29/6)^2·t + 4/29 takes over, and the two parts meet at the threshold. Example:
            // t = 0 gives 4/29.
            double fX = fx > Math.Pow(Delta, 3) ? Math.Pow(fx, 1d / 3d) : 1d / 3d * Math.Pow(1d / Delta, 2) * fx + TransXYZ;
            double fY = fy > Math.Pow(Delta, 3) ? Math.Pow(fy, 1d / 3d) : 1d / 3d * Math.Pow(1d / Delta, 2) * fy + TransXYZ;
            double fZ = fz > Math.Pow(Delta, 3) ? Math.Pow(fz, 1d / 3d) : 1d / 3d * Math.Pow(1d / Delta, 2) * fz + TransXYZ;
            // With fY = 4/29 (black), L = 116·4/29 − 16 = 0. With fY = 1 (white), L = 100.
            double L = TransL1 * fY - TransL2;
            double A = TransA * (fX - fY);
            double B = TransB * (fY - fZ);
            return new LabColorSpace { L = L, A = A, B = B };
        }

        /// <summary>
        /// Lab変換からRGB変換を行う
        /// </summary>
        /// <param name="lab">Lab変換済みの数値</param>
        /// <param name="selectColorGamut">選択したGamutをEnumで指定</param>
        /// <param name="selectColorTemperature">ホワイトポイントをEnumで指定</param>
        /// <param name="gamma">ガンマ値</param>
        /// <param name="luminance">輝度</param>
        /// <returns>RGB値</returns>
        public static RGBColorSpace LabtoRGB(LabColorSpace lab, SelectColorGamut selectColorGamut, SelectColorTemperature selectColorTemperature, double gamma, double luminance)
        {
            // The white reference is built the same way as in RGBtoLab, so a Lab value produced
            // there is mapped back with a matching white.
            XYZColorSpace xyzWhite = XYZofWhitePoint(selectColorTemperature, luminance);
            return XYZtoRGB(LabtoXYZ(lab, xyzWhite), selectColorGamut, selectColorTemperature, gamma);
        }

        /// <summary>
        /// Lab変換したのちのXYZ値をXYZ色空間換算計算にレートを掛け合わせる
        /// </summary>
        /// <param name="lab">Lab値</param>
        /// <param name="xyzWhite">輝度を反映したホワイトバランスのXYZ値</param>
        /// <returns>XYZ値</returns>
        public static XYZColorSpace LabtoXYZ(LabColorSpace lab, XYZColorSpace xyzWhite)
        {
            double fx, fX;
            // Reverses XYZtoLab: f(Y) comes back from L, and f(X) and f(Z) are offset from it by
            // a/500 and −b/200.
            double fy = (lab.L + TransL2) / TransL1;
            double fz = fy - lab.B / TransB;
            fx = fy + lab.A / TransA;
            // The test is against 6/29, not its cube, because f here is still in cube-root space.
            // 3δ²(f − 4/29) undoes the linear segment. Example: L = 0 gives fy = 4/29 and so Y =
            // 0.
            fX = fx > Delta ? xyzWhite.X * Math.Pow(fx, 3) : 3 * Math.Pow(Delta, 2) * xyzWhite.X * (fx - TransXYZ);
            double fY = fy > Delta ? xyzWhite.Y * Math.Pow(fy, 3) : 3 * Math.Pow(Delta, 2) * xyzWhite.Y * (fy - TransXYZ);
            double fZ = fz > Delta ? xyzWhite.Z * Math.Pow(fz, 3) : 3 * Math.Pow(Delta, 2) * xyzWhite.Z * (fz - TransXYZ);
            return new XYZColorSpace { X = fX, Y = fY, Z = fZ };
        }

        /// <summary>
        /// XYZ変換からRGB変換を行う
        /// アフィン変換を行い、色域座標を取得して色域に落とし込みます
        /// sRGB用生成物（ポインタから生成）
        /// </summary>
        /// <param name="xyz">XYZ値</param>
        /// <param name="selectColorGamut">選択したGamutをEnumで指定</param>
        /// <param name="selectColorTemperature">ホワイトポイントをEnumで指定</param>
        /// <param name="gamma">ガンマ値（デフォルトで2.2）</param>
        /// <returns>sRGB値</returns>
        public static RGBColorSpace XYZtoRGB(XYZColorSpace xyz, SelectColorGamut selectColorGamut, SelectColorTemperature selectColorTemperature, double gamma)
        {
            GamutRGB gamutRGB = CalcGamutRGB(selectColorGamut);
            PointF gamutW = CalcGamutWhitePoint(selectColorTemperature);
            RGBColorSpace sRGB = CalcsRGB(gamutRGB, gamutW);
            double[,] targetMatrix = CalcsRGBToXYZMatrix(gamutRGB, gamutW, sRGB);
            // InverseMatrix throws FormatException if the gamut matrix is singular, and that
            // exception passes out of LabtoRGB unchanged.
            double[,] inverseMatrix = InverseMatrix(targetMatrix);
            double r = inverseMatrix[0, 0] * xyz.X + inverseMatrix[0, 1] * xyz.Y + inverseMatrix[0, 2] * xyz.Z;
            double g = inverseMatrix[1, 0] * xyz.X + inverseMatrix[1, 1] * xyz.Y + inverseMatrix[1, 2] * xyz.Z;
            double b = inverseMatrix[2, 0] * xyz.X + inverseMatrix[2, 1] * xyz.Y + inverseMatrix[2, 2] * xyz.Z;
            // Negative channels mean the colour lies outside the chosen gamut; they are cut to 0
            // before scaling.
            r = r < 0 ? 0 : r;
            g = g < 0 ? 0 : g;
            b = b < 0 ? 0 : b;
            // If any channel exceeds 1, all three are divided by the largest so the hue ratio is
            // kept. Example: (1.5, 0.75, 0) becomes (1, 0.5, 0).
            double max = Math.Max(r, Math.Max(g, b));
            if (max > 1) { r = r / max; g = g / max; b = b / max; }
            RGBColorSpace convertedsRGB = new RGBColorSpace { Red = r, Green = g, Blue = b };

            //出力系切り替え
            return LinearRGBtoSRGB(convertedsRGB, gamma);
        }

        /// <summary>
        /// HDR RGB値をリニア化したRGB値に変換
        /// </summary>
        /// <param name="hdrRGB">hdrRGB値</param>
        /// <returns>リニア化したRGB値</returns>
        public static RGBColorSpace HDRRGBtoLinearRGB(RGBColorSpace hdrRGB)
        {
            // Clamps the caller's object in place to 0–1 before the PQ inversion, so the argument
            // itself is changed.
            hdrRGB.Red = Math.Max(hdrRGB.Red, 0d);
            hdrRGB.Green = Math.Max(hdrRGB.Green, 0d);
            hdrRGB.Blue = Math.Max(hdrRGB.Blue, 0d);
            hdrRGB.Red = Math.Min(hdrRGB.Red, 1d);
            hdrRGB.Green= Math.Min(hdrRGB.Green, 1d);
            hdrRGB.Blue = Math.Min(hdrRGB.Blue, 1d);

            RGBColorSpace linnearRGB = new RGBColorSpace { Red = 0d, Green = 0d, Blue = 0d };
            // E^(1/m) − c1 is the numerator of the PQ inverse. At or below 0 the channel stays at
            // the 0 set above, which also keeps the fractional power from seeing a negative base.
            double red = Math.Pow(hdrRGB.Red, 1d / PQCoefficientM) - PQCoefficientC1;
            double green = Math.Pow(hdrRGB.Green, 1d / PQCoefficientM) - PQCoefficientC1;
            double blue = Math.Pow(hdrRGB.Blue, 1d / PQCoefficientM) - PQCoefficientC1;
            if (red > 0d)
            {
                // ((E^(1/m) − c1) / (c2 − c3·E^(1/m)))^(1/n). Because c1 = c3 − c2 + 1, E = 1
                // gives 0.1640625/0.1640625 = 1.
                linnearRGB.Red = Math.Pow(red / (PQCoefficientC2 - (PQCoefficientC3 * Math.Pow(hdrRGB.Red, 1d / PQCoefficientM))), 1d / PQCoefficientN);
            }
            if (green > 0d)
            {
                linnearRGB.Green = Math.Pow(green / (PQCoefficientC2 - (PQCoefficientC3 * Math.Pow(hdrRGB.Green, 1d / PQCoefficientM))), 1d / PQCoefficientN);
            }
            if (blue > 0d)
            {
                linnearRGB.Blue = Math.Pow(blue / (PQCoefficientC2 - (PQCoefficientC3 * Math.Pow(hdrRGB.Blue, 1d / PQCoefficientM))), 1d / PQCoefficientN);
            }
            // The result is clamped again to 0–1 before it is returned.
            linnearRGB.Red = Math.Max(linnearRGB.Red, 0d);
            linnearRGB.Green = Math.Max(linnearRGB.Green, 0d);
            linnearRGB.Blue = Math.Max(linnearRGB.Blue, 0d);
            linnearRGB.Red = Math.Min(linnearRGB.Red, 1d);
            linnearRGB.Green = Math.Min(linnearRGB.Green, 1d);
            linnearRGB.Blue = Math.Min(linnearRGB.Blue, 1d);

            return linnearRGB;
        }

        /// <summary>
        /// リニア化したRGBを生成したhdrRGBにする
        /// </summary>
        /// <param name="linearRGB">linearRGB値</param>
        /// <returns>hdrRGB値</returns>
        public static RGBColorSpace LinearRGBtoHDRRGB(RGBColorSpace linearRGB)
        {
            // Like HDRRGBtoLinearRGB, this clamps the caller's object in place to 0–1.
            linearRGB.Red = Math.Max(linearRGB.Red, 0d);
            linearRGB.Green = Math.Max(linearRGB.Green, 0d);
            linearRGB.Blue = Math.Max(linearRGB.Blue, 0d);
            linearRGB.Red = Math.Min(linearRGB.Red, 1d);
            linearRGB.Green = Math.Min(linearRGB.Green, 1d);
            linearRGB.Blue = Math.Min(linearRGB.Blue, 1d);
            // Forward PQ curve ((c1 + c2·Y^n)/(1 + c3·Y^n))^m. Y = 1 gives (19.6875/19.6875)^m =
            // 1, and Y = 0 gives c1^m ≈ 7e-7 rather than exactly 0.
            RGBColorSpace hdrRGB = new RGBColorSpace
            {
                Red = Math.Pow((PQCoefficientC1 + (PQCoefficientC2 * Math.Pow(linearRGB.Red, PQCoefficientN))) / (1d + (PQCoefficientC3 * Math.Pow(linearRGB.Red, PQCoefficientN))), PQCoefficientM),
                Green = Math.Pow((PQCoefficientC1 + (PQCoefficientC2 * Math.Pow(linearRGB.Green, PQCoefficientN))) / (1d + (PQCoefficientC3 * Math.Pow(linearRGB.Green, PQCoefficientN))), PQCoefficientM),
                Blue = Math.Pow((PQCoefficientC1 + (PQCoefficientC2 * Math.Pow(linearRGB.Blue, PQCoefficientN))) / (1d + (PQCoefficientC3 * Math.Pow(linearRGB.Blue, PQCoefficientN))), PQCoefficientM)
            };
            // The result is clamped to 0–1 after the curve as well.
            hdrRGB.Red = Math.Max(hdrRGB.Red, 0d);
            hdrRGB.Green = Math.Max(hdrRGB.Green, 0d);
            hdrRGB.Blue = Math.Max(hdrRGB.Blue, 0d);
            hdrRGB.Red = Math.Min(hdrRGB.Red, 1d);
            hdrRGB.Green = Math.Min(hdrRGB.Green, 1d);
            hdrRGB.Blue = Math.Min(hdrRGB.Blue, 1d);
            return hdrRGB;
        }

        /// <summary>
        /// 逆行列を求める計算式
        /// </summary>
        /// <param name="matrix">targetの数値</param>
        public static double[,] InverseMatrix(double[,] matrix)
        {
            // Only square input is accepted. CalcsRGB passes 2×2 matrices and XYZtoRGB passes 3×3
            // ones.
            if (matrix.GetLength(0) != matrix.GetLength(1))
            {
                throw new FormatException("GetLength");
            }
            // An exactly zero determinant means there is no inverse, and it is reported as
            // FormatException, as is a non-square shape.
            if (Cv2.Determinant(InputArray.Create(matrix)) == 0)
            {
                throw new FormatException("matrix");
            }
            // The output matrix is sized with rows and columns swapped, which changes nothing for
            // the square input allowed above.
            Mat invMat = new Mat(matrix.GetLength(1), matrix.GetLength(0), MatType.CV_64F);
            Cv2.Invert(InputArray.Create(matrix), OutputArray.Create(invMat));
            double[,] invMatrix = new double[matrix.GetLength(1), matrix.GetLength(0)];
            for (int yIndex = 0; yIndex < matrix.GetLength(1); yIndex++)
            {
                for (int xIndex = 0; xIndex < matrix.GetLength(0); xIndex++)
                {
                    // Copies the inverse element by element back into a managed array with the
                    // same row and column layout.
                    invMatrix[xIndex, yIndex] = invMat.Get<double>(xIndex, yIndex);
                }
            }
            return invMatrix;
        }

        /// <summary>
        /// ΔE00計算式
        /// </summary>
        /// <param name="rgb1">比較元の数値</param>
        /// <param name="rgb2">比較先</param>
        /// <param name="colorSpaceData">色空間フォーマットの数値</param>
        /// <param name="kl">パラメトリック係数lightness</param>
        /// <param name="kc">パラメトリック係数chroma</param>
        /// <param name="kh">パラメトリック係数hue</param>
        /// <remarks>
        /// icmr2025サンプルに準拠しています。
        /// </remarks>
        public static double DeltaE00(RGBColorSpace rgb1, RGBColorSpace rgb2, ColorSpaceData colorSpaceData, double kl = 1d, double kc = 1d, double kh = 1d)
        {
            LabColorSpace lab1 = RGBtoLab(rgb1, colorSpaceData);
            LabColorSpace lab2 = RGBtoLab(rgb2, colorSpaceData);

            /*** returns of I ***/
            double c1x = Math.Sqrt(Math.Pow(lab1.A, 2) + Math.Pow(lab1.B, 2));
            double c2x = Math.Sqrt(Math.Pow(lab2.A, 2) + Math.Pow(lab2.B, 2));
            // The mean of the plain a*b* chromas drives the G factor below, which is CIEDE2000's
            // compensation near the neutral axis.
            double c_mean = (c1x + c2x) / 2;
            // g tends to 1 for very saturated pairs and to 0 for neutral ones. Example: c_mean =
            // 25 gives √(1/2) ≈ 0.707.
            double g = Math.Sqrt(Math.Pow(c_mean, 7) / (Math.Pow(c_mean, 7) + Math.Pow(25, 7)));
            // In spite of its name, a1 is CIEDE2000's G, and (1 + a1) stretches a* by up to 1.5
            // for neutral colours.
            double a1 = 0.5 * (1 - g);
            double a1pri = (1 + a1) * lab1.A;
            double a2pri = (1 + a1) * lab2.A;
            // C' is the chroma recomputed with the stretched a*. The b* values are used unchanged.
            double c1pri = Math.Sqrt(Math.Pow(a1pri, 2) + Math.Pow(lab1.B, 2));
            double c2pri = Math.Sqrt(Math.Pow(a2pri, 2) + Math.Pow(lab2.B, 2));
            // c1 holds the chroma difference ΔC' (first minus second), not a chroma value.
            double c1 = c1pri - c2pri;
            double delta_l_pri = lab1.L - lab2.L;

            /*** returns of H ***/
            // CIE LabのaとbがともにOnepi0の場合、qp値は0とします。
            double h1pri = (a1pri != 0 || lab1.B != 0) ? RadiantoAngle(Math.Atan2(lab1.B, a1pri)) : 0;
            // Hue angles come from atan2 in degrees. A colour with a' and b both zero gets hue 0
            // rather than an undefined angle.
            double h2pri = (a2pri != 0 || lab2.B != 0) ? RadiantoAngle(Math.Atan2(lab2.B, a2pri)) : 0;

            // atan2 returns values in −180…180, and adding 360 moves hues into 0…360.
            if (h1pri < 0) { h1pri = h1pri + 360; }
            if (h2pri < 0) { h2pri = h2pri + 360; }
            // The hue sum has to be adjusted from the unwrapped difference before h is wrapped on
            // the next lines, because that wrapping changes the test value.
            double h = h1pri - h2pri;
            double h_sum = h1pri + h2pri;
            // Trace: h1 = 350 and h2 = 10 give h = 340 > 180. The sum of 360 is not below 360, so
            // it becomes 0, and the mean hue is 0 rather than 180.
            if (Math.Abs(h) > 180) { h_sum += h_sum < 360 ? 360 : -360; }
            // Wraps Δh' into −180…180, so the 340 from that example becomes −20.
            if (h > 180) { h -= 360; }
            else if (h < -180) { h += 360; }
            // c2 holds ΔH' = 2·√(C1'·C2')·sin(Δh'/2). It is zero if either colour has zero chroma,
            // whatever the hue difference.
            double c2 = 2 * (Math.Sqrt(c1pri * c2pri) * Math.Sin(AngletoRadian(h / 2)));

            /*** returns of L / C / H pri & mean ***/
            double l_mean = (lab1.L + lab2.L) / 2;
            double c_mean_pri = (c1pri + c2pri) / 2;
            // h_mean is computed from the sum adjusted above, so hues that straddle 0° average to
            // a value near 0° and not near 180°.
            double h_mean = h_sum / 2;

            /*** returns of S L C ***/
            double s_l = 1 + (0.015 * Math.Pow(l_mean - 50.0, 2) / Math.Sqrt(20 + Math.Pow(l_mean - 50.0, 2)));
            // S_L reaches its minimum of 1 at mean lightness 50. S_C grows linearly with the mean
            // C'.
            double s_c = 1 + 0.045 * c_mean_pri;
            // T weights the hue tolerance by the mean hue through four cosine terms, with angles
            // in degrees converted to radians.
            double t = 1 - 0.17 * Math.Cos(AngletoRadian(h_mean - 30)) +
                        0.24 * Math.Cos(AngletoRadian(2 * h_mean)) +
                        0.32 * Math.Cos(AngletoRadian(3 * h_mean + 6)) -
                        0.2 * Math.Cos(AngletoRadian(4 * h_mean - 63));
            // S_H scales with mean chroma times T, so the hue tolerance widens for saturated
            // colours.
            double s_h = 1 + 0.015 * c_mean_pri * t;
            // Δθ peaks at 30° when the mean hue is 275° and dies away within a few multiples of
            // 25° either side.
            double d_theta = 30 * Math.Exp(-Math.Pow((h_mean - 275) / 25, 2));
            double r_c = 2 * Math.Sqrt(Math.Pow(c_mean_pri, 7) / (Math.Pow(c_mean_pri, 7) + Math.Pow(25, 7)));
            // R_T couples chroma and hue differences; it is non-zero only near mean hues of 275°
            // and grows with mean chroma.
            double r_t = -Math.Sin(2 * AngletoRadian(d_theta)) * r_c;

            /*** returns of L C H result  ***/
            double ret_l = Math.Pow(delta_l_pri / (s_l * kl), 2);
            double ret_c = Math.Pow(c1 / (s_c * kc), 2);
            double ret_h = Math.Pow(c2 / (s_h * kh), 2);
            // The rotation term uses the signed ΔC' and ΔH'. Identical inputs make every
            // difference zero, and the result is 0.
            double ret = Math.Sqrt(ret_l + ret_c + ret_h + r_t * c1 * c2 / (s_c * s_h * kc * kh));

            return ret;
        }

        /// <summary>
        /// ΔEITPのColorspace引数有
        /// </summary>
        /// <param name="targetICtCp">目標ICtCp</param>
        /// <param name="referenceICtCp">参照ICtCp</param>
        /// <param name="kf">色差係数パラメータ（初期値100）</param>
        /// <param name="kct">色差係数パラメータ（初期値1）</param>
        /// <returns>ΔEITP値</returns>
        public static double DeltaEitp(ICtCpColorSpace referenceICtCp, ICtCpColorSpace targetICtCp, double kf = 100d, double kct = 1d)
        {
            // Both ICtCp values must be non-null; a null one throws before any arithmetic.
            if (referenceICtCp == null)
            {
                throw new ArgumentNullException("referenceICtCp");
            }
            if (targetICtCp == null)
            {
                throw new ArgumentNullException("targetICtCp");
            }

            double kfX = kf;
            double kfY = kf * kct;
            double kfZ = kf;

            return Math.Sqrt(Math.Pow(kfX / 100d * (referenceICtCp.I - targetICtCp.I), 2) + Math.Pow(kfY / 100d * (referenceICtCp.Ct - targetICtCp.Ct), 2) + Math.Pow(kfZ / 100d * (referenceICtCp.Cp - targetICtCp.Cp), 2));
        }

        /// <summary>
        /// ΔEITPのRGB引数有
        /// </summary>
        /// <param name="rgb1">比較元の数値</param>
        /// <param name="rgb2">比較先</param>
        /// <param name="kf">色差係数パラメータ（初期値100）</param>
        /// <param name="kct">色差係数パラメータ（初期値1）</param>
        /// <returns>ΔEITP値</returns>
        public static double DeltaEitp(RGBColorSpace rgb1, RGBColorSpace rgb2, double kf = 100d, double kct = 1d)
        {
            if (rgb1 == null)
            {
                throw new ArgumentNullException("rgb1");
            }
            if (rgb2 == null)
            {
                throw new ArgumentNullException("rgb2");
            }

            //値の整合性を取る追記
            double max = 65535d;
            // Input is always treated as 16-bit (65535 maps to 1.0), whatever bit depth is used
            // elsewhere. New objects are built so that the in-place clamp in SRGBtoHDRXYZ leaves
            // rgb1 and rgb2 unchanged.
            RGBColorSpace originalRGB1 = new RGBColorSpace();
            originalRGB1.Red = rgb1.Red / max;
            originalRGB1.Green = rgb1.Green / max;
            originalRGB1.Blue = rgb1.Blue / max;
            RGBColorSpace originalRGB2 = new RGBColorSpace { Red = rgb2.Red / max, Green = rgb2.Green / max, Blue = rgb2.Blue / max };

            // RGBtoICtCp runs the PQ inverse and then the fixed RGB→XYZ→LMS→ICtCp chain. Both
            // results are then compared on the ICtCp overload.
            ICtCpColorSpace originalICtCp1 = RGBtoICtCp(originalRGB1);
            ICtCpColorSpace originalICtCp2 = RGBtoICtCp(originalRGB2);
            return DeltaEitp(originalICtCp1, originalICtCp2, kf, kct);
        }

        /// <summary>
        /// linearRGBをsRGBに変換
        /// </summary>
        /// <param name="linearRGB">linearRGB値</param>
        /// <param name="gamma">ガンマ値</param>
        /// <returns>sRGB値</returns>
        private static RGBColorSpace LinearRGBtoSRGB(RGBColorSpace linearRGB, double gamma)
        {
            // Applies 1/gamma to values already limited to 0–1 by XYZtoRGB. The output stays on a
            // 0–1 scale and is not rescaled to bit depth.
            double nr = Math.Pow(linearRGB.Red, 1 / gamma);
            double ng = Math.Pow(linearRGB.Green, 1 / gamma);
            double nb = Math.Pow(linearRGB.Blue, 1 / gamma);

            return new RGBColorSpace { Red = nr, Green = ng, Blue = nb };
        }

        /// <summary>
        /// sRGBをlinearRGBに変換
        /// </summary>
        /// <param name="sRGB">sRGB値</param>
        /// <returns>linearRGB値</returns>
        private static RGBColorSpace SRGBtoLinearRGB(RGBColorSpace sRGB, double gamma, int bitDepth)
        {
            // Divides by full scale for the given depth, 65535 at 16 bits or 255 at 8, and then
            // applies gamma. Example: half scale with gamma 2.2 gives 0.5^2.2 ≈ 0.218.
            double nr = Math.Pow(sRGB.Red / (Math.Pow(2d, bitDepth) - 1d), gamma);
            double ng = Math.Pow(sRGB.Green / (Math.Pow(2d, bitDepth) - 1d), gamma);
            double nb = Math.Pow(sRGB.Blue / (Math.Pow(2d, bitDepth) - 1d), gamma);

            return new RGBColorSpace { Red = nr, Green = ng, Blue = nb };
        }

        /// <summary>
        /// SRGBとカラーマトリクスを用いてHDRXYZに変換
        /// </summary>
        /// <param name="sRGB">sRGB値</param>
        /// <returns>HDRXYZ値</returns>
        private static XYZColorSpace SRGBtoHDRXYZ(RGBColorSpace sRGB)
        {
            // Negative channels are set to 0 on the caller's object; this method changes its
            // argument in place.
            if (sRGB.Red < 0)
            {
                sRGB.Red = 0;
            }
            if (sRGB.Green < 0)
            {
                sRGB.Green = 0;
            }
            if (sRGB.Blue < 0)
            {
                sRGB.Blue = 0;
            }
            // The upper clamp of 1.992 also acts in place on the caller's object.
            if (sRGB.Red >= 1.992)
            {
                sRGB.Red = 1.992;
            }
            if (sRGB.Green >= 1.992)
            {
                sRGB.Green = 1.992;
            }
            if (sRGB.Blue >= 1.992)
            {
                sRGB.Blue = 1.992;
            }
            // PQ inverse per channel: when E^(1/m) falls below c1 the channel is 0, otherwise
            // ((E^(1/m) − c1)/(c2 − c3·E^(1/m)))^(1/n).
            RGBColorSpace hdrRGB = new RGBColorSpace
            {
                Red = Math.Pow(sRGB.Red, 1d / PQCoefficientM) < PQCoefficientC1
                        ? 0 : Math.Pow((Math.Pow(sRGB.Red, 1d / PQCoefficientM) - PQCoefficientC1) / (PQCoefficientC2 - PQCoefficientC3 * Math.Pow(sRGB.Red, 1d / PQCoefficientM)), 1d / PQCoefficientN),
                Green = Math.Pow(sRGB.Green, 1d / PQCoefficientM) < PQCoefficientC1
                        ? 0 : Math.Pow((Math.Pow(sRGB.Green, 1d / PQCoefficientM) - PQCoefficientC1) / (PQCoefficientC2 - PQCoefficientC3 * Math.Pow(sRGB.Green, 1d / PQCoefficientM)), 1d / PQCoefficientN),
                Blue = Math.Pow(sRGB.Blue, 1d / PQCoefficientM) < PQCoefficientC1
                        ? 0 : Math.Pow((Math.Pow(sRGB.Blue, 1d / PQCoefficientM) - PQCoefficientC1) / (PQCoefficientC2 - PQCoefficientC3 * Math.Pow(sRGB.Blue, 1d / PQCoefficientM)), 1d / PQCoefficientN)
            };
            // This fixed 3×3 matrix maps the linear RGB from the step above to XYZ. It does not
            // depend on any ColorSpaceData.
            double[,] rToXYZMatrix = { { 0.636958048, 0.144617, 0.168881 }, { 0.2627, 0.677998, 0.05930171 }, { 0, 0.02807269, 1.06098505 } };
            double x = rToXYZMatrix[0, 0] * hdrRGB.Red + rToXYZMatrix[0, 1] * hdrRGB.Green + rToXYZMatrix[0, 2] * hdrRGB.Blue;
            double y = rToXYZMatrix[1, 0] * hdrRGB.Red + rToXYZMatrix[1, 1] * hdrRGB.Green + rToXYZMatrix[1, 2] * hdrRGB.Blue;
            double z = rToXYZMatrix[2, 0] * hdrRGB.Red + rToXYZMatrix[2, 1] * hdrRGB.Green + rToXYZMatrix[2, 2] * hdrRGB.Blue;
            return new XYZColorSpace { X = x, Y = y, Z = z };
        }

        /// <summary>
        /// HDRXYZ値からICtCp値に変換
        /// </summary>
        /// <param name="hdrXYZ">HDRXYZ値</param>
        /// <returns>ICtCp値</returns>
        private static ICtCpColorSpace HDRXYZtoICtCp(XYZColorSpace hdrXYZ)
        {
            // A null XYZ throws at once; the RGB overload always passes a new instance.
            if (hdrXYZ == null)
            {
                throw new ArgumentNullException("hdrXYZ");
            }
            // Fixed XYZ→LMS matrix. l, m and s then go through the forward PQ curve.
            double[,] xyzToLMSMatrix = { { 0.359, 0.696, -0.036 }, { -0.192, 1.1, 0.075 }, { 0.007, 0.075, 0.843 } };
            double l = xyzToLMSMatrix[0, 0] * hdrXYZ.X + xyzToLMSMatrix[0, 1] * hdrXYZ.Y + xyzToLMSMatrix[0, 2] * hdrXYZ.Z;
            double m = xyzToLMSMatrix[1, 0] * hdrXYZ.X + xyzToLMSMatrix[1, 1] * hdrXYZ.Y + xyzToLMSMatrix[1, 2] * hdrXYZ.Z;
            double s = xyzToLMSMatrix[2, 0] * hdrXYZ.X + xyzToLMSMatrix[2, 1] * hdrXYZ.Y + xyzToLMSMatrix[2, 2] * hdrXYZ.Z;
            // The same forward PQ form as LinearRGBtoHDRRGB, applied to each LMS channel, but
            // without clamping.
            double pl = Math.Pow((PQCoefficientC1 + PQCoefficientC2 * Math.Pow(l, PQCoefficientN)) / (1 + PQCoefficientC3 * Math.Pow(l, PQCoefficientN)), PQCoefficientM);
            double pm = Math.Pow((PQCoefficientC1 + PQCoefficientC2 * Math.Pow(m, PQCoefficientN)) / (1 + PQCoefficientC3 * Math.Pow(m, PQCoefficientN)), PQCoefficientM);
            double ps = Math.Pow((PQCoefficientC1 + PQCoefficientC2 * Math.Pow(s, PQCoefficientN)) / (1 + PQCoefficientC3 * Math.Pow(s, PQCoefficientN)), PQCoefficientM);
            double[,] lmsToICtCpMatrix = { { 0.5, 0.5, 0 }, { 1.614, -3.323, 1.71 }, { 4.378, -4.246, -0.135 } };
            // Every component is multiplied by 100, which is the scale that DeltaEitp's kf/100
            // weighting expects at its default.
            double I = (lmsToICtCpMatrix[0, 0] * pl + lmsToICtCpMatrix[0, 1] * pm + lmsToICtCpMatrix[0, 2] * ps) * 100d;
            double Ct = (lmsToICtCpMatrix[1, 0] * pl + lmsToICtCpMatrix[1, 1] * pm + lmsToICtCpMatrix[1, 2] * ps) * 100d;
            double Cp = (lmsToICtCpMatrix[2, 0] * pl + lmsToICtCpMatrix[2, 1] * pm + lmsToICtCpMatrix[2, 2] * ps) * 100d;
            return new ICtCpColorSpace { I = I, Ct = Ct, Cp = Cp };
        }

        /// <summary>
        /// SelectColorGamutの色空間情報からRGBの変換マトリクス作成
        /// </summary>
        /// <param name="selectColorGamut">選択した色空間</param>
        /// <returns>変換マトリクス</returns>
        private static GamutRGB CalcGamutRGB(SelectColorGamut selectColorGamut)
        {
            PointF gamutR, gamutG, gamutB;
            // Returns the CIE xy chromaticities of the three primaries for the chosen gamut.
            switch (selectColorGamut)
            {
                //参考 https://terms.sociotechnical.info/%E8%89%B2%E5%9F%9F-color-gamut/
                case SelectColorGamut.BT2020:
                    gamutR = new PointF(0.708f, 0.292f);
                    gamutG = new PointF(0.170f, 0.797f);
                    gamutB = new PointF(0.131f, 0.046f);
                    break;
                case SelectColorGamut.BT709:
                    gamutR = new PointF(0.640f, 0.330f);
                    gamutG = new PointF(0.300f, 0.600f);
                    gamutB = new PointF(0.150f, 0.060f);
                    break;
                // Any gamut other than BT2020 or BT709 throws ArgumentException. The exception
                // reaches RGBtoLab, RGBtoXYZ, XYZtoRGB and DeltaE00 callers.
                default:
                    throw new ArgumentException("selectColorGamut");
            }
            return new GamutRGB { PointR = gamutR, PointG = gamutG, PointB = gamutB };
        }

        /// <summary>
        /// SelectColorTemperatureの色温度設定情報からホワイトバランスの点を計算
        /// </summary>
        /// <param name="selectColorTemperature">選択した色温度設定情報</param>
        /// <returns>色温度にあたる白色の点</returns>
        private static PointF CalcGamutWhitePoint(SelectColorTemperature selectColorTemperature)
        {
            PointF gamutW;
            // Only D65 is handled. These coordinates are repeated in XYZofWhitePoint, so a new
            // white point must be added to both switches.
            switch (selectColorTemperature)
            {
                case SelectColorTemperature.D65:
                    gamutW = new PointF(0.31271f, 0.32902f);
                    break;
                default:
                    throw new ArgumentException("selectColorTemperature");
            }

            return gamutW;
        }
        /// <summary>
        /// GamutRGB変換マトリクスからsRGB変換マトリクスを生成
        /// </summary>
        /// <param name="gamutRGB">RGBの変換マトリクス</param>
        /// <param name="gamutW">ホワイトバランスの点</param>
        /// <returns>変換マトリクス</returns>
        private static RGBColorSpace CalcsRGB(GamutRGB gamutRGB, PointF gamutW)
        {
            double[,] cofsRGB = new double[2, 2];
            // Sets up sR(R − B) + sG(G − B) = W − B in xy space, with B as the origin, to find how
            // much of each primary mixes to the white point.
            cofsRGB[0, 0] = gamutRGB.PointR.X - gamutRGB.PointB.X;
            cofsRGB[0, 1] = gamutRGB.PointG.X - gamutRGB.PointB.X;
            cofsRGB[1, 0] = gamutRGB.PointR.Y - gamutRGB.PointB.Y;
            cofsRGB[1, 1] = gamutRGB.PointG.Y - gamutRGB.PointB.Y;
            // Primaries that lie on one line give a zero determinant, and InverseMatrix throws
            // FormatException.
            double[,] inverseMatrix = InverseMatrix(cofsRGB);
            // Solves for sR and sG by multiplying the 2×2 inverse by W − B.
            var sRGB_R = inverseMatrix[0, 0] * (gamutW.X - gamutRGB.PointB.X) + inverseMatrix[0, 1] * (gamutW.Y - gamutRGB.PointB.Y);
            var sRGB_G = inverseMatrix[1, 0] * (gamutW.X - gamutRGB.PointB.X) + inverseMatrix[1, 1] * (gamutW.Y - gamutRGB.PointB.Y);
            // sB = 1 − sR − sG, so the three weights are the white point's barycentric coordinates
            // in the primaries' triangle and sum to 1.
            var sRGB_B = 1 - sRGB_R - sRGB_G;
            return new RGBColorSpace { Red = sRGB_R, Green = sRGB_G, Blue = sRGB_B };
        }
        /// <summary>
        /// sRGB変換マトリクスからsRGBtoXYZ変換マトリクスを生成
        /// </summary>
        /// <param name="gamutRGB">RGBの変換マトリクス</param>
        /// <param name="gamutW">ホワイトバランスの点</param>
        /// <param name="sRGB">sRGBの変換マトリクス</param>
        /// <returns>変換マトリクス</returns>
        private static double[,] CalcsRGBToXYZMatrix(GamutRGB gamutRGB, PointF gamutW, RGBColorSpace sRGB)
        {
            double[,] convertMatrix = new double[3, 3];
            // Column j is primary j's (x, y, 1 − x − y) times its weight s_j, divided by W.y. This
            // makes linear (1,1,1) map to white with Y = 1.
            convertMatrix[0, 0] = gamutRGB.PointR.X * sRGB.Red / gamutW.Y;
            convertMatrix[0, 1] = gamutRGB.PointG.X * sRGB.Green / gamutW.Y;
            convertMatrix[0, 2] = gamutRGB.PointB.X * sRGB.Blue / gamutW.Y;
            convertMatrix[1, 0] = gamutRGB.PointR.Y * sRGB.Red / gamutW.Y;
            convertMatrix[1, 1] = gamutRGB.PointG.Y * sRGB.Green / gamutW.Y;
            convertMatrix[1, 2] = gamutRGB.PointB.Y * sRGB.Blue / gamutW.Y;
            // The z chromaticity comes from 1 − x − y, so the Z row needs no stored z coordinate.
            convertMatrix[2, 0] = (1f - gamutRGB.PointR.X - gamutRGB.PointR.Y) * sRGB.Red / gamutW.Y;
            convertMatrix[2, 1] = (1f - gamutRGB.PointG.X - gamutRGB.PointG.Y) * sRGB.Green / gamutW.Y;
            convertMatrix[2, 2] = (1f - gamutRGB.PointB.X - gamutRGB.PointB.Y) * sRGB.Blue / gamutW.Y;
            return convertMatrix;
        }

        /// <summary>
        /// ラジアン角から度数に変換する
        /// </summary>
        /// <param name="radian">角度をラジアン角で</param>
        /// <returns>度数</returns>
        private static double RadiantoAngle(double radian)
        {
            // Degrees from radians. Example: π gives 180.
            return radian * 180.0 / Math.PI;
        }

        /// <summary>
        /// 度数からラジアン角に変換する
        /// </summary>
        /// <param name="angle">角度を度数で</param>
        /// <returns>ラジアン角</returns>
        private static double AngletoRadian(double angle)
        {
            // Radians from degrees. Example: 180 gives π.
            return angle * Math.PI / 180.0;
        }

        /// <summary>
        /// 輝度を反映したXYZ値
        /// </summary>
        /// <param name="selectColorTemperature">選択したホワイトバランス温度</param>
        /// <param name="luminance">輝度</param>
        /// <returns>XYZ値</returns>
        private static XYZColorSpace XYZofWhitePoint(SelectColorTemperature selectColorTemperature, double luminance)
        {
            PointF whiteBalance;
            // Holds the same D65 coordinates as CalcGamutWhitePoint, but an unsupported value
            // throws ArgumentOutOfRangeException instead of ArgumentException.
            switch (selectColorTemperature)
            {
                case SelectColorTemperature.D65:
                    whiteBalance = new PointF(0.31271f, 0.32902f);
                    break;
                default:
                    throw new ArgumentOutOfRangeException("selectColorTemperature");
            }
            // Luminance is multiplied in here and divided out again on the return line, so it has
            // no effect on the result.
            double fx = luminance;
            // fxZ holds the X term x/y·luminance and fxX holds the Z term (1 − x − y)/y·luminance,
            // and the return line places each accordingly.
            double fxZ = fx * whiteBalance.X / whiteBalance.Y;
            double fxX = fx * (1 - whiteBalance.X - whiteBalance.Y) / whiteBalance.Y;
            // The result is X = x/y, Y = 1, Z = (1 − x − y)/y. For D65 that is about (0.9504, 1,
            // 1.0889).
            return new XYZColorSpace { X = fxZ / fx, Y = fx / fx, Z = fxX / fx };
        }
        #endregion RGB Convertion
    }
}
