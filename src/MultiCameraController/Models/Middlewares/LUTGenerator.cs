/*
 * Builds a 3D lookup table that maps a target monitor's measured colours onto a reference
 * monitor's, returned as text: a "LUT_3D_SIZE n" header followed by n³ lines of "r g b" values.
 * Algorithm1 and Algorithm2 first fit a gray 1D curve from channel averages and push the target
 * samples through it. AlgorithmBody then fits a cubic polynomial colour transform by damped least
 * squares on ΔE ITP and may refit with synthetic highlight points. The fit runs through DoDLS,
 * DLSSub, DLSCal and CalculateJacobianMatrix, which all read and overwrite _rgbGradientMatrix and
 * _dumpFactorMean, so one instance carries the state of one fit at a time. _gridNum must be set
 * before a table is written; ConvertRGBData, which reads such a table back and applies it by
 * tetrahedral interpolation, also overwrites it.
 */
using MultiCameraController.Models.Middlewares;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// LUT生成クラス。
    /// </summary>
    public class LUTGenerator
    {
        /// <summary>
        /// 格子数。
        /// </summary>
        private int _gridNum;

        /// <summary>
        /// ダンピング係数のために使用します。
        /// </summary>
        private double _dumpFactorMean;

        /// <summary>
        /// DLS計算実行時の、matrixの累積微分行列です。
        /// </summary>
        private DLSCalculationMatrix _rgbGradientMatrix;

        /// <summary>
        /// アルゴリズム1を実行します。
        /// </summary>
        /// <param name="referenceRGB">参照モニターのRGB値。</param>
        /// <param name="targetRGB">比較モニターのRGB値。</param>
        /// <param name="gridNum">格子数。</param>
        /// <returns>LUT値。</returns>
        public string[] Algorithm1(
            RGBColorSpace[] referenceRGB,
            RGBColorSpace[] targetRGB,
            int gridNum)
        {
            try
            {
                // Set before anything else, because ConvTMmatLut1dTo3dlut at the end reads it for
                // the grid size and throws on 1 or less.
                _gridNum = gridNum;
                // Every sample gets weight 1.0, so each sample's ΔE counts equally in the fit.
                var weight = new double[referenceRGB.Length]
                    .Select(value => 1.0d).ToArray();
                // Full scale of 16-bit channel values, 65535. Samples are expected in 0..65535 and
                // are divided by this to reach the 0..1 range that the 1D curve and the polynomial
                // work in.
                var maxValue = Math.Pow(2.0d, 16) - 1.0d;

                // Gray 1D curve of 4096 entries fitted from channel averages of both sample sets;
                // it falls back to an identity ramp if fitting fails.
                var previousLut1d = this.GenerateLut1d(referenceRGB, targetRGB);
                var lut1dAppliedTargetRGB = new RGBColorSpace[targetRGB.Length];
                for (int rgbIndex = 0; rgbIndex < targetRGB.Length; rgbIndex++)
                {
                    // ApplyLut1dRGB rejects values outside 0..1, so a target channel above 65535
                    // or below 0 throws here.
                    var targetUnitNorm = new RGBColorSpace()
                    {
                        Red = targetRGB[rgbIndex].Red / maxValue,
                        Green = targetRGB[rgbIndex].Green / maxValue,
                        Blue = targetRGB[rgbIndex].Blue / maxValue,
                    };
                    var lut1dApplied = this.ApplyLut1dRGB(previousLut1d, targetUnitNorm);

                    // Back to the 16-bit scale because DoDLS validates and normalises 0..65535
                    // values itself.
                    lut1dAppliedTargetRGB[rgbIndex] = new RGBColorSpace()
                    {
                        Red = lut1dApplied.Red * maxValue,
                        Green = lut1dApplied.Green * maxValue,
                        Blue = lut1dApplied.Blue * maxValue,
                    };
                }

                // The polynomial is fitted to the 1D-corrected targets, so it models only what the
                // curve leaves over; the LUT writer applies the same curve before the polynomial
                // to match.
                var param = this.AlgorithmBody(referenceRGB, lut1dAppliedTargetRGB, weight);

                // Samples every grid point, applies the 1D curve and then the polynomial, and
                // returns the header plus one value line per grid point.
                return this.ConvTMmatLut1dTo3dlut(param, previousLut1d);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// アルゴリズム2を実行します。
        /// </summary>
        /// <param name="referenceRGB">参照モニターのRGB値。</param>
        /// <param name="targetRGB">比較モニターのRGB値。</param>
        /// <param name="gridNum">格子数。</param>
        /// <param name="emphasizedColorID">測定する最後のパッチ位置。</param>
        /// <param name="weight">補正割合。</param>
        /// <returns>補正後のLUT値。</returns>
        public string[] Algorithm2(
            RGBColorSpace[] referenceRGB,
            RGBColorSpace[] targetRGB,
            int gridNum,
            int[] emphasizedColorID,
            double weight)
        {
            try
            {
                // Same 16-bit full scale and the same 1D pre-correction of the targets as in
                // Algorithm1, step for step.
                var maxValue = Math.Pow(2.0d, 16) - 1.0d;
                var previousLut1d = this.GenerateLut1d(referenceRGB, targetRGB);
                var lut1dAppliedTargetRGB = new RGBColorSpace[targetRGB.Length];
                for (int rgbIndex = 0; rgbIndex < targetRGB.Length; rgbIndex++)
                {
                    var targetUnitNorm = new RGBColorSpace()
                    {
                        Red = targetRGB[rgbIndex].Red / maxValue,
                        Green = targetRGB[rgbIndex].Green / maxValue,
                        Blue = targetRGB[rgbIndex].Blue / maxValue,
                    };

                    // Values are normalised first because ApplyLut1dRGB only accepts 0..1 per
                    // channel.
                    var lut1dApplied = this.ApplyLut1dRGB(previousLut1d, targetUnitNorm);

                    lut1dAppliedTargetRGB[rgbIndex] = new RGBColorSpace()
                    {
                        Red = lut1dApplied.Red * maxValue,
                        Green = lut1dApplied.Green * maxValue,
                        Blue = lut1dApplied.Blue * maxValue,
                    };
                }

                // Only ConvTMmatLut1dTo3dlut reads _gridNum, so setting it after the 1D pass still
                // comes before its use.
                _gridNum = gridNum;

                // Starts with weight 1.0 for every sample; only the emphasized entries are changed
                // below.
                var unitWeight = new double[referenceRGB.Length]
                    .Select(
                        value
                            => 1.0d)
                    .ToArray();

                // Each listed index receives weight as given, not multiplied, so a repeated ID has
                // the same effect as listing it once. An ID outside the sample range throws
                // IndexOutOfRangeException. DLSCal squares the weights, so weight 2.0 makes that
                // sample count four times as much as a weight-1 sample.
                foreach (var id in emphasizedColorID)
                {
                    unitWeight[id] = weight;
                }

                // AlgorithmBody extends these weights with 1.0 for any synthetic highlight points
                // it adds before refitting.
                var param = this.AlgorithmBody(
                    referenceRGB, lut1dAppliedTargetRGB, unitWeight);

                return this.ConvTMmatLut1dTo3dlut(param, previousLut1d);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// 指定したDLS結果値で指定したx座標の勾配を算出します。
        /// </summary>
        /// <param name="dlsMatrix">DLSの取得結果値。</param>
        /// <param name="xin">輝度の値(0-1.0)。</param>
        /// <returns>指定点の補正値と勾配のペア。</returns>
        public (RGBColorSpace pointRGB1, RGBColorSpace pointRGB2) CalcGrad(
            DLSCalculationMatrix dlsMatrix,
            double xin)
        {
            // Rejected here before any work, although CalcWeightRGB would also reject a null
            // matrix.
            if (dlsMatrix == null)
            {
                throw new ArgumentNullException(nameof(dlsMatrix));
            }

            // Only negatives are rejected; values above 1.0 are accepted.
            if (xin < 0.0d)
            {
                throw new ArgumentOutOfRangeException(nameof(xin));
            }

            var r = xin;

            // A neutral gray at level xin, the point whose mapped colour and slope are returned.
            var pointRGB1 = new RGBColorSpace()
            {
                Red = r,
                Green = r,
                Blue = r,
            };

            // Maps the gray through the cubic polynomial. CalcWeightRGB raises negative channels
            // to 0, and the next lines cap each channel at 1.0.
            var input = this.CalcWeightRGB(pointRGB1, dlsMatrix);

            input.Red = Math.Min(input.Red, 1.0d);
            input.Green = Math.Min(input.Green, 1.0d);
            input.Blue = Math.Min(input.Blue, 1.0d);

            // If any mapped channel is at or below 0.001, the mapped point is discarded and the
            // plain gray level is used for all three channels. For example, xin = 0.3 mapping to
            // (0.28, 0.0005, 0.31) becomes (0.3, 0.3, 0.3).
            if (input.Red <= 0.001d ||
                input.Green <= 0.001d ||
                input.Blue <= 0.001d)
            {
                input.Red = xin;
                input.Green = xin;
                input.Blue = xin;
            }

            // The second sample sits one 1/256 step below xin; near black it moves above instead
            // so it stays non-negative. For xin = 0.002, r2 = 0.002 − 0.0039 is negative and
            // becomes 0.002 + 0.0039 ≈ 0.0059.
            var r2 = r - (1.0d / 256.0d);
            if (r2 < 0)
            {
                r2 = r + (1.0d / 256.0d);
            }

            var pointRGB2 = new RGBColorSpace()
            {
                Red = r2,
                Green = r2,
                Blue = r2,
            };

            // Evaluated at r2 with the same negative-to-zero clamp and 1.0 cap as the first point,
            // but without the near-black fallback.
            var output = this.CalcWeightRGB(pointRGB2, dlsMatrix);

            output.Red = Math.Min(output.Red, 1.0d);
            output.Green = Math.Min(output.Green, 1.0d);
            output.Blue = Math.Min(output.Blue, 1.0d);

            // Finite-difference slope per channel between the two samples, floored at 0.01 so it
            // is always positive; CalcExtraX later divides by grad.Green. Example: r = 0.5, r2 =
            // 0.49609375, mapped green 0.6 and 0.595 gives (0.595 − 0.6) / (−0.00390625) = 1.28. A
            // flat or falling segment, such as both points capped at 1.0, yields 0.01.
            var grad = new RGBColorSpace()
            {
                Red = Math.Max(0.01d, (output.Red - input.Red) / (r2 - r)),
                Green = Math.Max(0.01d, (output.Green - input.Green) / (r2 - r)),
                Blue = Math.Max(0.01d, (output.Blue - input.Blue) / (r2 - r)),
            };

            // Returns the mapped colour at xin (or the fallback gray), not the unmapped gray
            // point, paired with the slope.
            return (input, grad);
        }

        /// <summary>
        /// 指定した数だけ、DLS計算の式から、黒潰させないために1.0以上のRGBの値を計算し、元の配列に追加をして
        /// 返却します。
        /// </summary>
        /// <param name="dlsMatrix">DLSの取得結果値。</param>
        /// <param name="targetMax">対象のMax値(0.0-1.0)。</param>
        /// <param name="appendNum">追加する数。</param>
        /// <param name="referenceRGB">参照モニターのRGB値。</param>
        /// <param name="targetRGB">比較モニターのRGB値。</param>
        /// <returns>指定した数だけ追加したRGBの配列。</returns>
        public (RGBColorSpace[] Reference, RGBColorSpace[] Target) AppendRGBPoint(
            DLSCalculationMatrix dlsMatrix,
            double targetMax,
            int appendNum,
            RGBColorSpace[] referenceRGB,
            RGBColorSpace[] targetRGB)
        {
            if (dlsMatrix == null)
            {
                throw new ArgumentNullException(nameof(dlsMatrix));
            }

            // targetMax arrives on the 16-bit scale and is divided by 65535 below; it must be
            // positive.
            if (targetMax <= 0.0d)
            {
                throw new ArgumentOutOfRangeException(nameof(targetMax));
            }

            // A non-positive count returns the caller's own arrays, not copies. This happens
            // before the null checks, so null arrays pass straight through in that case.
            if (appendNum <= 0)
            {
                return (referenceRGB, targetRGB);
            }

            if (referenceRGB == null)
            {
                throw new ArgumentNullException(nameof(referenceRGB));
            }

            if (targetRGB == null)
            {
                throw new ArgumentNullException(nameof(targetRGB));
            }

            var dataMax = Math.Pow(2.0d, 16) - 1.0d;
            // Normalised so it can be compared with the 0..1 gray levels used by CalcExtraX and
            // CalcPointRGB.
            targetMax /= dataMax;

            // Gray level between targetMax and 1.0 at which the extended slope line reaches
            // saturation; the synthetic points are spread just below it.
            var extraX = this.CalcExtraX(dlsMatrix, targetMax);
            // New arrays with room for appendNum extra entries. The caller's arrays are not
            // modified, and the originals come first in the same order.
            var plusRGB = new RGBColorSpace[referenceRGB.Length + appendNum];
            var minusRGB = new RGBColorSpace[targetRGB.Length + appendNum];
            Array.Copy(referenceRGB, plusRGB, referenceRGB.Length);
            Array.Copy(targetRGB, minusRGB, targetRGB.Length);

            var input = new double[appendNum];
            // Places the points from extraX downward over half the gap to targetMax; the two lines
            // reduce to x = extraX − index·(extraX − targetMax)/(2·appendNum). With extraX = 0.9,
            // targetMax = 0.5 and appendNum = 4 this gives 0.9, 0.85, 0.8 and 0.75. The cap keeps
            // each value at most 1.0.
            for (int index = 0; index < appendNum; index++)
            {
                var x = extraX - (index * (extraX - targetMax) / appendNum);
                x = ((x - extraX) / 2.0d) + extraX;
                input[index] = Math.Min(x, 1.0d);
            }

            // Reference side of each synthetic pair: the colour the slope line predicts at each
            // level, already scaled to 16 bits by CalcPointRGB.
            var outputAry = this.CalcPointRGB(dlsMatrix, targetMax, input);

            for (int index = 0; index < appendNum; index++)
            {
                plusRGB[referenceRGB.Length + index] = outputAry[index];

                // Target side is the plain gray at the same level, so each pair asks the next fit
                // to send that gray to the extrapolated reference colour.
                var minus = new RGBColorSpace()
                {
                    Red = input[index] * dataMax,
                    Green = input[index] * dataMax,
                    Blue = input[index] * dataMax,
                };

                minusRGB[targetRGB.Length + index] = minus;
            }

            return (plusRGB, minusRGB);
        }

        /// <summary>
        /// <paramref name="deltaE"/>が<paramref name="deltaELimit"/>を超えている色の<paramref name="weight"/>を倍にして
        /// 返します。
        /// </summary>
        /// <param name="deltaE">色差の値。</param>
        /// <param name="deltaELimit">色差の閾値。</param>
        /// <param name="weight">重み。</param>
        /// <param name="emphasizedColorID">強調する色のID。</param>
        /// <returns>色差が閾値を越えている場合、倍になった<paramref name="weight"/>。</returns>
        /// <exception cref="ArgumentNullException">nullエラー。</exception>
        /// <exception cref="ArgumentOutOfRangeException">透けエラー。</exception>
        /// <exception cref="IndexOutOfRangeException">インデックスエラー。</exception>
        /// <exception cref="FormatException">lengthエラー。</exception>
        private double[] RemakeWeight(
            double[] deltaE,
            double deltaELimit,
            double[] weight,
            int[] emphasizedColorID)
        {
            if (deltaE == null)
            {
                throw new ArgumentNullException(nameof(deltaE));
            }

            if (weight == null)
            {
                throw new ArgumentNullException(nameof(weight));
            }

            // deltaE and weight must be index-aligned, one entry per sample; a length mismatch is
            // reported as FormatException.
            if (deltaE.Length != weight.Length)
            {
                throw new FormatException(nameof(deltaE.Length));
            }

            if (emphasizedColorID == null)
            {
                throw new ArgumentNullException(nameof(emphasizedColorID));
            }

            // All weights are validated before anything is changed, so a negative weight leaves no
            // partial result behind.
            foreach (var unitWeight in weight)
            {
                if (unitWeight < 0.0d)
                {
                    throw new ArgumentOutOfRangeException(nameof(unitWeight));
                }
            }

            // Works on a copy, so the caller's weight array is left unchanged.
            var returnAry = (double[])weight.Clone();

            // Each occurrence of an ID is handled separately, so an ID listed twice whose deltaE
            // exceeds the limit is doubled twice, from 1.0 to 4.0. A deltaE exactly equal to the
            // limit is not doubled.
            foreach (var unitID in emphasizedColorID)
            {
                if (unitID >= deltaE.Length)
                {
                    throw new IndexOutOfRangeException(nameof(unitID));
                }

                if (deltaE[unitID] > deltaELimit)
                {
                    returnAry[unitID] *= 2.0d;
                }
            }

            return returnAry;
        }

        /// <summary>
        /// 強調する色が閾値を超えているかを確認します。
        /// </summary>
        /// <param name="deltaE">色差。</param>
        /// <param name="deltaELimit">閾値。</param>
        /// <param name="emphasizedColorID">強調する色のID。</param>
        /// <returns>強調する色が閾値を超えていない場合、<see langword="true"/>。超えている場合、<see langword="false"/>。</returns>
        /// <exception cref="ArgumentNullException">nullエラー。</exception>
        /// <exception cref="IndexOutOfRangeException">インデックスエラー。</exception>
        private bool IsSmallerDeltaE(
            double[] deltaE,
            double deltaELimit,
            int[] emphasizedColorID)
        {
            if (deltaE == null)
            {
                throw new ArgumentNullException(nameof(deltaE));
            }

            if (emphasizedColorID == null)
            {
                throw new ArgumentNullException(nameof(emphasizedColorID));
            }

            // All IDs are bounds-checked before any comparison, so an out-of-range ID throws even
            // when an earlier ID already exceeds the limit.
            foreach (var unitEmphasizedColorID in emphasizedColorID)
            {
                if (unitEmphasizedColorID >= deltaE.Length)
                {
                    throw new IndexOutOfRangeException(nameof(unitEmphasizedColorID));
                }
            }

            // Stays true unless some emphasized colour's deltaE is strictly above the limit. An
            // empty ID list therefore returns true, and a value equal to the limit counts as
            // within it.
            var selector = true;

            foreach (var unitID in emphasizedColorID)
            {
                if (deltaE[unitID] > deltaELimit)
                {
                    selector = false;
                }
            }

            return selector;
        }

        /// <summary>
        /// <paramref name="lut"/>を使って、<paramref name="targetRGB"/>を変換します。
        /// </summary>
        /// <param name="lut">LUT配列。</param>
        /// <param name="targetRGB">比較モニターのRGB値。</param>
        /// <returns><paramref name="targetRGB"/>に<paramref name="lut"/>を当てた値。</returns>
        /// <exception cref="ArgumentNullException">nullエラー。</exception>
        /// <exception cref="FormatException">フォーマットエラー。</exception>
        private RGBColorSpace[] ConvertRGBData(string[] lut, RGBColorSpace[] targetRGB)
        {
            // en-US culture fixes '.' as the decimal separator for parsing, matching the format
            // the LUT writers produce.
            var culture = new CultureInfo("en-US");

            if (lut == null)
            {
                throw new ArgumentNullException(nameof(lut));
            }

            // Lines starting with '#' are dropped. The first remaining line must be the size
            // header and every later one a data row.
            var dataValue = lut.Where(value
                => value[0] != '#').ToArray();

            var snedDataValue = dataValue
                .Where((value, index)
                    => index != 0)
                .ToArray();

            Regex reg = new Regex(@"LUT_3D_SIZE ([0-9]{1,})");
            var match = reg.Match(dataValue[0]);

            if (match.Groups.Count != 2)
            {
                throw new FormatException(nameof(match.Groups));
            }

            // Reads the grid size from the header, e.g. "LUT_3D_SIZE 17" gives 17, and stores it
            // in _gridNum, where CalcLUTEditedColor reads it.
            _gridNum = int.Parse(match.Groups[1].Value);

            // Exactly n³ data rows are required; for n = 17 that is 4913.
            if ((int)Math.Pow(_gridNum, 3) != snedDataValue.Length)
            {
                throw new FormatException(nameof(snedDataValue.Length));
            }

            // Each row must be exactly three numbers separated by single spaces; a double space
            // yields an empty token that fails parsing.
            foreach (var unitLUTValueData in snedDataValue)
            {
                if (unitLUTValueData.Split(' ').All(value => double.TryParse(value, culture, out _)) == false)
                {
                    throw new FormatException(nameof(unitLUTValueData));
                }

                if (unitLUTValueData.Split(' ').Length != 3)
                {
                    throw new FormatException(nameof(unitLUTValueData));
                }
            }

            // targetRGB is checked only after the LUT text, so a malformed table is reported
            // before a null target array.
            if (targetRGB == null)
            {
                throw new ArgumentNullException(nameof(targetRGB));
            }

            for (int index = 0; index < targetRGB.Length; index++)
            {
                if (targetRGB[index] == null)
                {
                    throw new ArgumentNullException(nameof(targetRGB));
                }
            }

            // Rows are kept in file order with red varying fastest, the order CalcLUTEditedColor
            // indexes and the LUT writers emit.
            var lutARegister = new RGBColorSpace[(int)Math.Pow(_gridNum, 3)];

            for (int lutIndex = 0; lutIndex < lutARegister.Length; lutIndex++)
            {
                var color = snedDataValue[lutIndex]
                        .Split(' ')
                        .Select(value => double.Parse(value, culture))
                        .ToArray();

                lutARegister[lutIndex] = new RGBColorSpace()
                {
                    Red = color[0],
                    Green = color[1],
                    Blue = color[2]
                };
            }

            var returnAry = new RGBColorSpace[targetRGB.Length];

            // Maps a 16-bit value to a grid coordinate. Dividing by 65536 rather than 65535 keeps
            // the floor at most n − 2, so the upper cell corner exists. For n = 17, 65535 gives
            // 15.99976, which is cell 15 with fraction ≈ 0.9998, while 32768 gives exactly 8.0.
            var division = (this._gridNum - 1) / Math.Pow(2.0d, 16);

            for (int targetIndex = 0; targetIndex < targetRGB.Length; targetIndex++)
            {
                var target = new RGBColorSpace()
                {
                    Red = targetRGB[targetIndex].Red * division,
                    Green = targetRGB[targetIndex].Green * division,
                    Blue = targetRGB[targetIndex].Blue * division,
                };

                // The integer part selects the cube cell and the fractional part the position
                // within it, per channel.
                var colorFloor = new RGBColorSpace()
                {
                    Red = Math.Floor(target.Red),
                    Green = Math.Floor(target.Green),
                    Blue = Math.Floor(target.Blue),
                };

                var colorValue = new RGBColorSpace()
                {
                    Red = target.Red - colorFloor.Red,
                    Green = target.Green - colorFloor.Green,
                    Blue = target.Blue - colorFloor.Blue,
                };

                // Tetrahedral interpolation returns a 0..1 colour, which is scaled back to 16
                // bits.
                var temp = this.CalcLUTEditedColor(
                    lutARegister,
                    colorFloor,
                    colorValue);

                returnAry[targetIndex] = new RGBColorSpace()
                {
                    Red = temp.Red * (Math.Pow(2.0d, 16) - 1),
                    Green = temp.Green * (Math.Pow(2.0d, 16) - 1),
                    Blue = temp.Blue * (Math.Pow(2.0d, 16) - 1)
                };
            }

            return returnAry;
        }

        /// <summary>
        /// 変換後のRGBの値を計算します。
        /// </summary>
        /// <param name="lutValue">ルックアップテーブル値。</param>
        /// <param name="gridIndex">参照する格子番号。</param>
        /// <param name="gridValue">格子内の座標値。</param>
        /// <returns>ルックアップテーブルの編集後の色。</returns>
        private RGBColorSpace CalcLUTEditedColor(
            RGBColorSpace[] lutValue,
            RGBColorSpace gridIndex,
            RGBColorSpace gridValue)
        {
            // Flat index of the cell's lower corner, in the file order r + g·n + b·n²; pixel7
            // below is the opposite corner, with all three indices one higher.
            var targetPos = (int)(gridIndex.Red
                + (gridIndex.Green * this._gridNum)
                + (gridIndex.Blue * this._gridNum * this._gridNum));

            var pixel1 = new RGBColorSpace()
            {
                Red = lutValue[targetPos].Red,
                Green = lutValue[targetPos].Green,
                Blue = lutValue[targetPos].Blue
            };

            var pixelPos7 = (int)(gridIndex.Red + 1
                + ((gridIndex.Green + 1) * this._gridNum)
                + ((gridIndex.Blue + 1) * this._gridNum * this._gridNum));

            var pixel7 = new RGBColorSpace()
            {
                Red = lutValue[pixelPos7].Red,
                Green = lutValue[pixelPos7].Green,
                Blue = lutValue[pixelPos7].Blue,
            };

            // These locals hold interpolation weights, not colour channels. Each branch assigns
            // them as 1 − largest fraction, largest − middle, middle − smallest, and smallest,
            // which always sum to 1.
            double red;
            double green;
            double blue;
            double diagonal;

            int pixelPos_mid1;
            int pixelPos_mid2;

            // The ordering of the three fractions picks one of six tetrahedra that share the
            // cube's main diagonal. The two middle corners are reached by stepping first along the
            // largest fraction's axis, then also along the middle one's. Ties go to the first
            // matching branch, where the corresponding weight is 0.
            if (gridValue.Green >= gridValue.Blue)
            {
                // Red ≥ green ≥ blue: corners (r+1, g, b) and (r+1, g+1, b). For fractions (0.5,
                // 0.3, 0.1) the weights are 0.5, 0.2, 0.2 and 0.1.
                if (gridValue.Red >= gridValue.Green)
                {
                    pixelPos_mid1 = (int)(gridIndex.Red + 1
                        + (gridIndex.Green * this._gridNum)
                        + (gridIndex.Blue * this._gridNum * this._gridNum));

                    pixelPos_mid2 = (int)(gridIndex.Red + 1
                        + ((gridIndex.Green + 1) * this._gridNum)
                        + (gridIndex.Blue * this._gridNum * this._gridNum));

                    red = 1.0d - gridValue.Red;
                    green = gridValue.Red - gridValue.Green;
                    blue = gridValue.Green - gridValue.Blue;
                    diagonal = gridValue.Blue;
                }
                else if (gridValue.Blue >= gridValue.Red)
                {
                    // Green ≥ blue ≥ red: step along green to (r, g+1, b), then along blue to (r,
                    // g+1, b+1).
                    pixelPos_mid1 = (int)(gridIndex.Red
                        + ((gridIndex.Green + 1) * this._gridNum)
                        + (gridIndex.Blue * this._gridNum * this._gridNum));

                    pixelPos_mid2 = (int)(gridIndex.Red
                        + ((gridIndex.Green + 1) * this._gridNum)
                        + ((gridIndex.Blue + 1) * this._gridNum * this._gridNum));

                    red = 1.0d - gridValue.Green;
                    green = gridValue.Green - gridValue.Blue;
                    blue = gridValue.Blue - gridValue.Red;
                    diagonal = gridValue.Red;
                }
                else
                {
                    // Green > red > blue: step along green to (r, g+1, b), then along red to (r+1,
                    // g+1, b).
                    pixelPos_mid1 = (int)(gridIndex.Red
                        + ((gridIndex.Green + 1) * this._gridNum)
                        + (gridIndex.Blue * this._gridNum * this._gridNum));

                    pixelPos_mid2 = (int)(gridIndex.Red + 1
                        + ((gridIndex.Green + 1) * this._gridNum)
                        + (gridIndex.Blue * this._gridNum * this._gridNum));

                    red = 1.0d - gridValue.Green;
                    green = gridValue.Green - gridValue.Red;
                    blue = gridValue.Red - gridValue.Blue;
                    diagonal = gridValue.Blue;
                }
            }
            else if (gridValue.Green >= gridValue.Red)
            {
                // Blue > green ≥ red: step along blue to (r, g, b+1), then along green to (r, g+1,
                // b+1).
                pixelPos_mid1 = (int)(gridIndex.Red
                    + (gridIndex.Green * this._gridNum)
                    + ((gridIndex.Blue + 1) * this._gridNum * this._gridNum));

                pixelPos_mid2 = (int)(gridIndex.Red
                    + ((gridIndex.Green + 1) * this._gridNum)
                    + ((gridIndex.Blue + 1) * this._gridNum * this._gridNum));

                red = 1.0d - gridValue.Blue;
                green = gridValue.Blue - gridValue.Green;
                blue = gridValue.Green - gridValue.Red;
                diagonal = gridValue.Red;
            }
            else if (gridValue.Red >= gridValue.Blue)
            {
                // Red ≥ blue > green: step along red to (r+1, g, b), then along blue to (r+1, g,
                // b+1).
                pixelPos_mid1 = (int)(gridIndex.Red + 1
                    + (gridIndex.Green * this._gridNum)
                    + (gridIndex.Blue * this._gridNum * this._gridNum));

                pixelPos_mid2 = (int)(gridIndex.Red + 1
                    + (gridIndex.Green * this._gridNum)
                    + ((gridIndex.Blue + 1) * this._gridNum * this._gridNum));

                red = 1.0d - gridValue.Red;
                green = gridValue.Red - gridValue.Blue;
                blue = gridValue.Blue - gridValue.Green;
                diagonal = gridValue.Green;
            }
            else
            {
                // Blue > red > green: step along blue to (r, g, b+1), then along red to (r+1, g,
                // b+1).
                pixelPos_mid1 = (int)(gridIndex.Red
                    + (gridIndex.Green * this._gridNum)
                    + ((gridIndex.Blue + 1) * this._gridNum * this._gridNum));

                pixelPos_mid2 = (int)(gridIndex.Red + 1
                    + (gridIndex.Green * this._gridNum)
                    + ((gridIndex.Blue + 1) * this._gridNum * this._gridNum));

                red = 1.0d - gridValue.Blue;
                green = gridValue.Blue - gridValue.Red;
                blue = gridValue.Red - gridValue.Green;
                diagonal = gridValue.Green;
            }

            var pixel4 = new RGBColorSpace()
            {
                Red = lutValue[pixelPos_mid1].Red,
                Green = lutValue[pixelPos_mid1].Green,
                Blue = lutValue[pixelPos_mid1].Blue
            };

            var pixel5 = new RGBColorSpace()
            {
                Red = lutValue[pixelPos_mid2].Red,
                Green = lutValue[pixelPos_mid2].Green,
                Blue = lutValue[pixelPos_mid2].Blue
            };

            // Weighted sum of the four tetrahedron corners, computed separately for each output
            // channel. With all fractions 0 the result equals pixel1; with all fractions 1 it
            // equals pixel7.
            return new RGBColorSpace()
            {
                Red = (pixel1.Red * red) + (pixel4.Red * green) + (pixel5.Red * blue) + (pixel7.Red * diagonal),
                Green = (pixel1.Green * red) + (pixel4.Green * green) + (pixel5.Green * blue) + (pixel7.Green * diagonal),
                Blue = (pixel1.Blue * red) + (pixel4.Blue * green) + (pixel5.Blue * blue) + (pixel7.Blue * diagonal),
            };
        }

        /// <summary>
        /// Meta5用のDLS計算をします(精度500度程テーブル生成)。
        /// </summary>
        /// <param name="referenceRGB">参照するRGB値(0-(2^16-1))。</param>
        /// <param name="targetRGB">比較するRGB値(0-(2^16-1))。</param>
        /// <param name="weight">抑制色の重み。</param>
        /// <returns>DLS変換行列。</returns>
        /// <exception cref="ArgumentOutOfRangeException">DLS前のRGB値が規定外の場合、エラー。</exception>
        /// <exception cref="FormatException">DLS前のRGB配列の長さが不一致の場合、エラー。</exception>
        private DLSCalculationMatrix DoDLS(
            RGBColorSpace[] referenceRGB,
            RGBColorSpace[] targetRGB,
            double[] weight)
        {
            // One reference sample per target sample, matched by index.
            if (referenceRGB.Length != targetRGB.Length)
            {
                throw new FormatException(nameof(targetRGB.Length));
            }

            var maxValue = Math.Pow(2.0d, 16) - 1.0d;

            // Each channel of both sets must lie in 0..65535; the first offending value throws
            // ArgumentOutOfRangeException.
            for (int index = 0; index < referenceRGB.Length; index++)
            {
                if (referenceRGB[index].Red < 0.0d || referenceRGB[index].Red > maxValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(referenceRGB));
                }

                if (referenceRGB[index].Green < 0.0d || referenceRGB[index].Green > maxValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(referenceRGB));
                }

                if (referenceRGB[index].Blue < 0.0d || referenceRGB[index].Blue > maxValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(referenceRGB));
                }

                if (targetRGB[index].Red < 0.0d || targetRGB[index].Red > maxValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(referenceRGB));
                }

                if (targetRGB[index].Green < 0.0d || targetRGB[index].Green > maxValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(referenceRGB));
                }

                if (targetRGB[index].Blue < 0.0d || targetRGB[index].Blue > maxValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(referenceRGB));
                }
            }

            // Both sets are normalised to 0..1, the scale the polynomial operates on.
            var refRGBDiv = new RGBColorSpace[referenceRGB.Length];
            var tarRGBDiv = new RGBColorSpace[targetRGB.Length];

            for (int rgbIndex = 0; rgbIndex < referenceRGB.Length; rgbIndex++)
            {
                refRGBDiv[rgbIndex] = new RGBColorSpace()
                {
                    Red = referenceRGB[rgbIndex].Red / maxValue,
                    Green = referenceRGB[rgbIndex].Green / maxValue,
                    Blue = referenceRGB[rgbIndex].Blue / maxValue,
                };

                tarRGBDiv[rgbIndex] = new RGBColorSpace()
                {
                    Red = targetRGB[rgbIndex].Red / maxValue,
                    Green = targetRGB[rgbIndex].Green / maxValue,
                    Blue = targetRGB[rgbIndex].Blue / maxValue,
                };
            }

            // Reference colours are converted to ICtCp once here, since only the target side
            // changes while the coefficients are fitted.
            var refICtCp = new ICtCpColorSpace[refRGBDiv.Length];
            for (int refRGBIndex = 0; refRGBIndex < refICtCp.Length; refRGBIndex++)
            {
                refICtCp[refRGBIndex] = CalcPrecision.RGBtoICtCp(refRGBDiv[refRGBIndex]);
            }

            // The starting point is the identity mapping, in which each output channel takes its
            // own linear term at 1.0, so the first iteration measures the unfitted error.
            this._rgbGradientMatrix = new DLSCalculationMatrix(0.0)
            {
                RMatrix =
                {
                    R = 1.0d,
                },
                GMatrix =
                {
                    G = 1.0d,
                },
                BMatrix =
                {
                    B = 1.0d,
                },
            };

            // A null weight means every sample counts 1.0; AlgorithmBody always passes a non-null
            // array.
            if (weight == null)
            {
                weight = new double[refICtCp.Length];
                for (int index = 0; index < weight.Length; index++)
                {
                    weight[index] = 1.0d;
                }
            }

            // First attempt uses damping 200.
            var dumpFactor = 200.0d;
            var meta4Param = this.DLSSub(dumpFactor, weight, refICtCp, tarRGBDiv);

            // Uses the comparison operators DLSCalculationMatrix defines against a double. When
            // the first result falls outside −2..2 by them, the fit is repeated from the identity
            // with damping 1000, which takes smaller steps.
            if (meta4Param < -2.0d || meta4Param > 2.0d)
            {
                dumpFactor = 1000.0d;
                // The reset is required because DLSSub leaves its best result in
                // _rgbGradientMatrix and starts its next run from that field.
                this._rgbGradientMatrix = new DLSCalculationMatrix(0.0)
                {
                    RMatrix =
                    {
                        R = 1.0d,
                    },
                    GMatrix =
                    {
                        G = 1.0d,
                    },
                    BMatrix =
                    {
                        B = 1.0d,
                    },
                };

                meta4Param = this.DLSSub(dumpFactor, weight, refICtCp, tarRGBDiv);
            }

            return meta4Param;
        }

        /// <summary>
        /// DLSの最適なダンピング係数を累積追加して最適な<see cref="DLSCalculationMatrix"/>を算出します。
        /// </summary>
        /// <param name="dumpFactor">ダンピング係数。</param>
        /// <param name="weight">抑制色の重み。</param>
        /// <param name="referenceICtCp">参照モニターのICtCp値。</param>
        /// <param name="targetRGB">比較モニターのRGB値。</param>
        /// <returns>DLS変換行列。</returns>
        private DLSCalculationMatrix DLSSub(
            double dumpFactor,
            double[] weight,
            ICtCpColorSpace[] referenceICtCp,
            RGBColorSpace[] targetRGB)
        {
            // Placeholder that is always overwritten on the first iteration, since index 0 records
            // its candidate unconditionally.
            var minYParam = this._rgbGradientMatrix.Clone();
            var dlsMatrix = new DLSCalculationMatrix(0.0d);
            var beforeDumpFactor = 0.0d;
            var beforeMean = 0.0d;

            // Runs up to 50 damped Gauss–Newton steps. Only a negative mean error ends the loop
            // early, so normally all 50 run.
            for (int index = 0; index < 50; index++)
            {
                // DLSCal copies the current coefficients into dlsMatrix, stores their mean ΔE in
                // _dumpFactorMean and returns the step. The error therefore belongs to dlsMatrix,
                // not to the coefficients after the step.
                var differentialMatrix = this.DLSCal(
                    ref dlsMatrix,
                    dumpFactor,
                    weight,
                    referenceICtCp,
                    targetRGB);
                // If the mean error rose since the previous iteration, the damping doubles for the
                // next call. It is never lowered, so once raised it stays high for the rest of the
                // run.
                if (index != 0 && this._dumpFactorMean > beforeDumpFactor)
                {
                    dumpFactor *= 2.0d;
                }

                beforeDumpFactor = this._dumpFactorMean;

                // Moves the coefficients by the step; the next DLSCal call evaluates this new
                // point.
                this._rgbGradientMatrix.Add(differentialMatrix);

                // Keeps the candidate with the lowest mean error seen so far; with <=, a later
                // equal value replaces an earlier one. The step from the last iteration is applied
                // but never evaluated, so it can never be chosen.
                if (index == 0 || this._dumpFactorMean <= beforeMean)
                {
                    beforeMean = this._dumpFactorMean;
                    minYParam = dlsMatrix.Clone();
                }

                if (this._dumpFactorMean < 0.0d)
                {
                    break;
                }
            }

            // Leaves the field at the best candidate, which is where a following DLSSub call
            // starts unless DoDLS resets it first.
            this._rgbGradientMatrix = minYParam.Clone();

            return minYParam;
        }

        /// <summary>
        /// DLSの微分行列の逆行列を累積する行列を返却します。
        /// </summary>
        /// <param name="dlsMatrix">DLSの微分行列の逆行列を累積する行列格納先。</param>
        /// <param name="dumpFactor">ダンピング係数。</param>
        /// <param name="weight">抑制色の重み。</param>
        /// <param name="referenceICtCp">参照モニターのICtCp値。</param>
        /// <param name="targetRGB">比較モニターのRGB値。</param>
        /// <returns>DLSの微分行列の逆行列を累積する行列。</returns>
        private DLSCalculationMatrix DLSCal(
            ref DLSCalculationMatrix dlsMatrix,
            double dumpFactor,
            double[] weight,
            ICtCpColorSpace[] referenceICtCp,
            RGBColorSpace[] targetRGB)
        {
            if (weight == null)
            {
                throw new ArgumentNullException(nameof(weight));
            }

            if (targetRGB == null)
            {
                throw new ArgumentNullException(nameof(targetRGB));
            }

            // Each coefficient is perturbed by 1.0e-3 when the Jacobian is taken by forward
            // differences.
            var differentialMatrix = new DLSCalculationMatrix(1.0e-3);
            // The coefficients are flattened across every DLSCalculationMatrix property times
            // every WeightMatrix property. Flat index i maps to outer property i / b and term i %
            // b, where b is the number of WeightMatrix properties, and every loop below uses this
            // same mapping.
            var dlsPropertyInfo = typeof(DLSCalculationMatrix).GetProperties();

            var weightMatrixPropertyInfo = typeof(WeightMatrix).GetProperties();
            var hessianMatrixLength = dlsPropertyInfo.Length * weightMatrixPropertyInfo.Length;
            var hessianMatrix = new double[hessianMatrixLength, hessianMatrixLength];
            var deltaEITP = new double[referenceICtCp.Length];

            // The caller receives the coefficients this call starts from; the error measured below
            // belongs to them.
            dlsMatrix = this._rgbGradientMatrix.Clone();

            // Residual of each sample: ΔE ITP between the reference ICtCp colour and the target
            // after the current polynomial. Their mean is stored in _dumpFactorMean for DLSSub.
            for (int index = 0; index < targetRGB.Length; index++)
            {
                var calK = CalcPrecision.RGBtoICtCp(this.CalcWeightRGB(
                    targetRGB[index],
                    dlsMatrix));
                deltaEITP[index] = CalcPrecision.DeltaEitp(
                    referenceICtCp[index],
                    calK,
                    100.0d,
                    1.0d);
            }

            // One DLSCalculationMatrix per sample, holding the partial derivative of that sample's
            // ΔE with respect to each coefficient.
            var jacobianMatrix = this.CalculateJacobianMatrix(
                differentialMatrix,
                referenceICtCp,
                targetRGB,
                deltaEITP);

            //// ICtCp用のコード
            this._dumpFactorMean = deltaEITP.Sum()
                / deltaEITP.Length;

            var dlsAccessors = dlsPropertyInfo
                .Select(
                    value
                        => value.ToAccessor())
                .ToArray();

            var weightAccessors = weightMatrixPropertyInfo
                .Select(
                    value
                        => value.ToAccessor())
                .ToArray();

            // Builds the damped normal matrix H = JᵀW²J + λI, with λ = dumpFactor on the diagonal
            // and W the sample weights. Up to four rows run in parallel. Row i computes only the
            // entries with j ≥ i and mirrors them, so each cell is written by exactly one
            // iteration.
            var options = new ParallelOptions() { MaxDegreeOfParallelism = 4, };
            Parallel.For(0, hessianMatrixLength, options, i =>
            {
                var dAccessor = dlsAccessors[i / weightAccessors.Length];
                var wAccessor = weightAccessors[i % weightAccessors.Length];

                for (int j = i; j < hessianMatrixLength; j++)
                {
                    double value;
                    if (i == j)
                    {
                        value = dumpFactor;
                    }
                    else
                    {
                        value = 0.0d;
                    }

                    var dAccessorJ = dlsAccessors[j / weightAccessors.Length];
                    var wAccessorJ = weightAccessors[j % weightAccessors.Length];

                    for (int index2 = 0; index2 < deltaEITP.Length; index2++)
                    {
                        var dParamI = (WeightMatrix)dAccessor.GetValue(jacobianMatrix[index2]);
                        var dParamJ = (WeightMatrix)dAccessorJ.GetValue(jacobianMatrix[index2]);
                        var paramI = (double)wAccessor.GetValue(dParamI);
                        var paramJ = (double)wAccessorJ.GetValue(dParamJ);
                        // Weights enter squared, so weight 2.0 multiplies a sample's contribution
                        // by 4.
                        value += Math.Pow(weight[index2], 2) * paramI * paramJ;
                    }

                    hessianMatrix[i, j] = value;
                    hessianMatrix[j, i] = value;
                }
            });

            // Negative weighted gradient −JᵀW²r, stored in the same coefficient layout as the
            // matrices.
            var dJ = new DLSCalculationMatrix(0.0d);

            for (int index2 = 0; index2 < hessianMatrixLength; index2++)
            {
                var hessianElementValue = 0.0d;
                var dAccessor = dlsAccessors[index2 / weightAccessors.Length];
                var wAccessor = weightAccessors[index2 % weightAccessors.Length];

                for (int index3 = 0; index3 < deltaEITP.Length; index3++)
                {
                    var param = (WeightMatrix)dAccessor.GetValue(jacobianMatrix[index3]);
                    var paramValue = (double)wAccessor.GetValue(param);
                    hessianElementValue += weight[index3] * weight[index3]
                        * paramValue
                        * deltaEITP[index3];
                }

                // The term is set on the WeightMatrix read from dJ, which is then assigned back to
                // dJ through the outer property.
                var jPM = (WeightMatrix)dAccessor.GetValue(dJ);
                wAccessor.SetValue(jPM, -hessianElementValue);
                dAccessor.SetValue(dJ, jPM);
            }

            double[,] hessianInversedMatrix;

            // A FormatException from the inversion is rethrown with the name
            // hessianInversedMatrix; other exceptions pass through unchanged.
            try
            {
                hessianInversedMatrix
                     = CalcPrecision.InverseMatrix(hessianMatrix);
            }
            catch (FormatException)
            {
                throw new FormatException(nameof(hessianInversedMatrix));
            }

            var output = new DLSCalculationMatrix(0.0d);

            // Step = H⁻¹ · (−JᵀW²r). The loop reads the inverse by column, which equals reading it
            // by row because H is symmetric.
            for (int index = 0; index < hessianMatrixLength; index++)
            {
                double outputMatrixElement = 0.0d;

                for (int index2 = 0; index2 < hessianMatrixLength; index2++)
                {
                    var dAccessor = dlsAccessors[index2 / weightAccessors.Length];
                    var wAccessor = weightAccessors[index2 % weightAccessors.Length];
                    var wParamRef = (WeightMatrix)dAccessor.GetValue(dJ);
                    var code = (double)wAccessor.GetValue(wParamRef);
                    outputMatrixElement += hessianInversedMatrix[index2, index]
                        * code;
                }

                var outputAccessor = dlsAccessors[index / weightAccessors.Length];
                var outputWAccessor = weightAccessors[index % weightAccessors.Length];
                var tempW = (WeightMatrix)outputAccessor.GetValue(output);
                outputWAccessor.SetValue(tempW, outputMatrixElement);
                outputAccessor.SetValue(output, tempW);
            }

            // Returns the step only; DLSSub adds it to _rgbGradientMatrix.
            return output;
        }

        /// <summary>
        /// ヤコビ行列を算出して、係数を微分した変数格納先の配列を返却します。
        /// </summary>
        /// <param name="differentialMatrix">微分変数格納先。</param>
        /// <param name="referenceICtCp">参照モニターのICtCp値。</param>
        /// <param name="targetRGB">比較モニターのRGB値。</param>
        /// <param name="beforeDEITP">微分係数を適用しない場合の計算値。</param>
        /// <returns>微分変数格納先。</returns>
        /// <exception cref="ArgumentNullException">differentialMatrixがnullの場合発生。</exception>
        private DLSCalculationMatrix[] CalculateJacobianMatrix(
            DLSCalculationMatrix differentialMatrix,
            ICtCpColorSpace[] referenceICtCp,
            RGBColorSpace[] targetRGB,
            double[] beforeDEITP)
        {
            if (differentialMatrix == null)
            {
                throw new ArgumentNullException(nameof(differentialMatrix));
            }

            // One zeroed derivative matrix per sample, filled in place below.
            var jacobianMatrix = new DLSCalculationMatrix[referenceICtCp.Length];
            for (int index = 0; index < jacobianMatrix.Length; index++)
            {
                jacobianMatrix[index] = new DLSCalculationMatrix(0.0d);
            }

            var dlsAccessors = typeof(DLSCalculationMatrix)
                .GetProperties()
                .Select(value => value.ToAccessor())
                .ToArray();

            var weightPropertyInfo = typeof(WeightMatrix).GetProperties();

            var weightAccessors = weightPropertyInfo
                .Select(value => value.ToAccessor())
                .ToArray();

            // Copy of the coefficients taken before the differencing and reassigned at the end.
            // Each perturbation works on its own clone, so the field itself is only read in
            // between.
            var temp = this._rgbGradientMatrix.Clone();

            // Each task handles one outer DLSCalculationMatrix property and writes only that
            // property of every per-sample matrix.
            System.Threading.Tasks.Parallel.ForEach(dlsAccessors, dAccessor =>
            {
                var d1 = (WeightMatrix)dAccessor.GetValue(differentialMatrix);

                foreach (var wAccessor in weightAccessors)
                {
                    // Step size for this coefficient, read from differentialMatrix, which DLSCal
                    // creates with 1.0e-3.
                    var code = (double)wAccessor.GetValue(d1);
                    // Fresh clone of the current coefficients with only this one coefficient moved
                    // by the step.
                    var jPM2 = this._rgbGradientMatrix.Clone();
                    var wParamRef = (WeightMatrix)dAccessor.GetValue(jPM2);
                    var temp3 = (double)wAccessor.GetValue(wParamRef);
                    wAccessor.SetValue(wParamRef, temp3 + code);
                    dAccessor.SetValue(jPM2, wParamRef);
                    // Forward difference per sample: (ΔE with the perturbed coefficient − ΔE at
                    // the current point) / step. A ΔE going from 2.000 to 2.004 with step 0.001
                    // gives 4.0. beforeDEITP must be measured at the same coefficients, which
                    // DLSCal ensures by computing it from a clone of the field.
                    for (int index2 = 0; index2 < referenceICtCp.Length; index2++)
                    {
                        var wParamRef2 = this.CalcWeightRGB(
                            targetRGB[index2], jPM2);
                        var wParam = CalcPrecision.RGBtoICtCp(wParamRef2);
                        var deltaE = CalcPrecision.DeltaEitp(
                            referenceICtCp[index2],
                            wParam,
                            100.0d,
                            1.0d);
                        var param = (WeightMatrix)dAccessor.GetValue(jacobianMatrix[index2]);
                        wAccessor.SetValue(param, (deltaE - beforeDEITP[index2]) / code);
                        dAccessor.SetValue(jacobianMatrix[index2], param);
                    }
                }
            });

            this._rgbGradientMatrix = temp.Clone();

            return jacobianMatrix;
        }

        /// <summary>
        /// <paramref name="rgb"/>と<paramref name="dlsMatrix"/>を使って補正し、0.0以下の値を0.0にして返す。
        /// </summary>
        /// <param name="rgb">RGB値。</param>
        /// <param name="dlsMatrix">DLS変換行列。</param>
        /// <returns>0.0以下の値を0.0にした値。</returns>
        /// <exception cref="ArgumentNullException">nullエラー。</exception>
        private RGBColorSpace CalcWeightRGB(
            RGBColorSpace rgb,
            DLSCalculationMatrix dlsMatrix)
        {
            if (dlsMatrix == null)
            {
                throw new ArgumentNullException(nameof(dlsMatrix));
            }

            // Each output channel is the input's monomials combined with that channel's
            // coefficients through WeightMatrix.Multiply and Sum. Three separate monomial sets are
            // built because Multiply changes the one it is called on.
            var upR = this.CalcWeightMatrix(rgb);
            upR.Multiply(dlsMatrix.RMatrix);
            var upG = this.CalcWeightMatrix(rgb);
            upG.Multiply(dlsMatrix.GMatrix);
            var upB = this.CalcWeightMatrix(rgb);
            upB.Multiply(dlsMatrix.BMatrix);

            var returnValue = new RGBColorSpace()
            {
                Red = upR.Sum(),
                Green = upG.Sum(),
                Blue = upB.Sum()
            };

            // Negative results are raised to 0.0. No upper cap is applied here, so callers cap at
            // 1.0 themselves where needed.
            if (returnValue.Red < 0.0d)
            {
                returnValue.Red = 0.0d;
            }

            if (returnValue.Green < 0.0d)
            {
                returnValue.Green = 0.0d;
            }

            if (returnValue.Blue < 0.0d)
            {
                returnValue.Blue = 0.0d;
            }

            return returnValue;
        }

        /// <summary>
        /// 3次項DLSの重みつき累積微分行列の生成を返却します。
        /// </summary>
        /// <param name="rgb">RGB値。</param>
        /// <returns>3次項DLSの重みつき累積微分行列。</returns>
        /// <exception cref="ArgumentNullException">nullエラー。</exception>
        private WeightMatrix CalcWeightMatrix(RGBColorSpace rgb)
        {
            if (rgb == null)
            {
                throw new ArgumentNullException(nameof(rgb));
            }

            // Builds the 19 monomials of degree 1 to 3 in R, G and B, with no constant term. For
            // (0.5, 0.2, 0.1): RG = 0.1, RRB = 0.025 and RGB = 0.01.
            var weightMatrix = new WeightMatrix(0.0d)
            {
                R = rgb.Red,
                G = rgb.Green,
                B = rgb.Blue,
                RR = rgb.Red * rgb.Red,
                RG = rgb.Red * rgb.Green,
                RB = rgb.Red * rgb.Blue,
                GG = rgb.Green * rgb.Green,
                GB = rgb.Green * rgb.Blue,
                BB = rgb.Blue * rgb.Blue,
                RRR = rgb.Red * rgb.Red * rgb.Red,
                RRG = rgb.Red * rgb.Red * rgb.Green,
                RRB = rgb.Red * rgb.Red * rgb.Blue,
                RGG = rgb.Red * rgb.Green * rgb.Green,
                RGB = rgb.Red * rgb.Green * rgb.Blue,
                RBB = rgb.Red * rgb.Blue * rgb.Blue,
                GGG = rgb.Green * rgb.Green * rgb.Green,
                GGB = rgb.Green * rgb.Green * rgb.Blue,
                GBB = rgb.Green * rgb.Blue * rgb.Blue,
                BBB = rgb.Blue * rgb.Blue * rgb.Blue,
            };

            return weightMatrix;
        }

        /// <summary>
        /// DLS変換行列を格子点に対して処理を実行して、3DLUTで返却します。
        /// </summary>
        /// <param name="param">DLS変換行列。</param>
        /// <returns>3DLUT配列。</returns>
        /// <exception cref="ArgumentOutOfRangeException">格子点の数が1以下のとき。</exception>
        private string[] ConvTMmatTo3dlut(DLSCalculationMatrix param)
        {
            // With a single grid point, the step computation below would divide by zero.
            if (this._gridNum <= 1)
            {
                throw new ArgumentOutOfRangeException(nameof(this._gridNum));
            }

            // Header line plus one line per grid point.
            var lutData
                = new string[(int)Math.Pow(this._gridNum, 3) + 1];
            lutData[0] = "LUT_3D_SIZE " + this._gridNum.ToString();

            // Integer step over 0..65536. For n = 17 it is 4096, producing 0, 4096, …, 65536, and
            // the last value is turned into 65535 so the top grid point is exactly 1.0. After that
            // decrement the next += exceeds 65536 and ends the loop.
            var ratio = 65536 / (this._gridNum - 1);
            var division = 65535.0d;
            var lutIndex = 1;
            var culture = new CultureInfo("en-US");
            // Blue is the outer loop and red the inner, so row k + 1 holds the point k = r + g·n +
            // b·n², the order ConvertRGBData and CalcLUTEditedColor use.
            for (int blue = 0; blue <= 65536; blue += ratio)
            {
                if (blue == 65536)
                {
                    blue--;
                }

                for (int green = 0; green <= 65536; green += ratio)
                {
                    if (green == 65536)
                    {
                        green--;
                    }

                    for (int red = 0; red <= 65536; red += ratio)
                    {
                        if (red == 65536)
                        {
                            red--;
                        }

                        var unitRGB = new RGBColorSpace()
                        {
                            Red = red / division,
                            Green = green / division,
                            Blue = blue / division,
                        };

                        // Applies the polynomial alone. Results are capped at 1.0 and written with
                        // eight decimals in en-US format, e.g. "0.50000000 0.25000000 1.00000000".
                        var upRGB = this.CalcWeightRGB(unitRGB, param);

                        upRGB.Red = Math.Min(upRGB.Red, 1.0d);
                        upRGB.Green = Math.Min(upRGB.Green, 1.0d);
                        upRGB.Blue = Math.Min(upRGB.Blue, 1.0d);
                        lutData[lutIndex++] = upRGB.Red.ToString("f8", culture)
                            + " "
                            + upRGB.Green.ToString("f8", culture)
                            + " "
                            + upRGB.Blue.ToString("f8", culture);
                    }
                }
            }

            return lutData;
        }

        /// <summary>
        /// DLS変換行列を格子点に対して処理を実行して、3DLUTで返却します。
        /// </summary>
        /// <param name="param">DLS変換行列。</param>
        /// <param name="lut1d">1DLUT済み配列。</param>
        /// <returns>3DLUT配列。</returns>
        /// <exception cref="ArgumentOutOfRangeException">格子点の数が1以下のとき。</exception>
        private string[] ConvTMmatLut1dTo3dlut(DLSCalculationMatrix param, RGBColorSpace[] lut1d)
        {
            if (this._gridNum <= 1)
            {
                throw new ArgumentOutOfRangeException(nameof(this._gridNum));
            }

            var lutData = new string[(int)Math.Pow(this._gridNum, 3) + 1];
            lutData[0] = "LUT_3D_SIZE " + this._gridNum.ToString();

            // Same grid stepping as ConvTMmatTo3dlut: for n = 17 the step is 4096, and 65536 is
            // turned into 65535.
            var ratio = 65536 / (this._gridNum - 1);
            var division = 65535.0d;
            var lutIndex = 1;
            var culture = new CultureInfo("en-US");
            // Blue outer and red inner, giving the row order r + g·n + b·n².
            for (int blue = 0; blue <= 65536; blue += ratio)
            {
                if (blue == 65536)
                {
                    blue--;
                }

                for (int green = 0; green <= 65536; green += ratio)
                {
                    if (green == 65536)
                    {
                        green--;
                    }

                    for (int red = 0; red <= 65536; red += ratio)
                    {
                        if (red == 65536)
                        {
                            red--;
                        }

                        var unitRGB = new RGBColorSpace()
                        {
                            Red = red / division,
                            Green = green / division,
                            Blue = blue / division,
                        };

                        // The 1D curve goes first and the polynomial second, the same order in
                        // which Algorithm1 and Algorithm2 prepared the fitting data.
                        var rgb1d = this.ApplyLut1dRGB(lut1d, unitRGB);
                        var upRGB = this.CalcWeightRGB(rgb1d, param);

                        upRGB.Red = Math.Min(upRGB.Red, 1.0d);
                        upRGB.Green = Math.Min(upRGB.Green, 1.0d);
                        upRGB.Blue = Math.Min(upRGB.Blue, 1.0d);
                        lutData[lutIndex++] = upRGB.Red.ToString("f8", culture)
                            + " "
                            + upRGB.Green.ToString("f8", culture)
                            + " "
                            + upRGB.Blue.ToString("f8", culture);
                    }
                }
            }

            return lutData;
        }

        /// <summary>
        /// アルゴリズム共通処理。
        /// </summary>
        /// <param name="referenceRGB">参照モニターRGB値。</param>
        /// <param name="targetRGB">比較モニターRGB値。</param>
        /// <param name="weight">色差とWeightの値。</param>
        /// <returns>DLS変換後の行列値(利用側でLUTとして変換する必要がある)。</returns>
        private DLSCalculationMatrix AlgorithmBody(
            RGBColorSpace[] referenceRGB,
            RGBColorSpace[] targetRGB,
            double[] weight)
        {
            // Samples are paired by index.
            if (referenceRGB.Length != targetRGB.Length)
            {
                throw new FormatException(nameof(targetRGB.Length));
            }

            // Initial fit on the measured samples only.
            var output = this.DoDLS(
                referenceRGB,
                targetRGB,
                weight);
            this.CalcDeltaE(
                output,
                referenceRGB,
                targetRGB);
            // Largest value of RGBColorSpace.Max over the targets, on the 16-bit scale; it marks
            // where the measured data ends. If it stays 0, CalcDeltaEOver throws
            // ArgumentOutOfRangeException.
            var targetMax = 0.0d;

            foreach (var rgb in targetRGB)
            {
                targetMax = Math.Max(targetMax, rgb.Max());
            }

            // If the polynomial differs from the slope-line extrapolation above that level by a
            // mean ΔE over 5, the fit is redone with synthetic highlight points.
            if (this.CalcDeltaEOver(output, targetMax) > 5.0d)
            {
                // Four candidate counts given as fractions of the sample count N; each adds 1 +
                // floor(N·rate) points, so 100 samples give 1, 4, 6 and 11. Even the 0 rate adds
                // one point, and the initial fit is not among the candidates.
                var extraNumRate = new double[]
                    {
                    0.0d,
                    3.0d / 100.0d,
                    5.0d / 100.0d,
                    10.0d / 100.0d
                };
                var matxAns = new DLSCalculationMatrix[extraNumRate.Length];
                var deltaE = new double[extraNumRate.Length];
                var deltaEWeighted = new double[extraNumRate.Length];

                for (int extraNumIndex = 0; extraNumIndex < extraNumRate.Length; extraNumIndex++)
                {
                    var xNum = 1 + (int)(referenceRGB.Length * extraNumRate[extraNumIndex]);

                    // Synthetic points are always derived from the initial fit, not from the
                    // previous candidate.
                    var addRGB = this.AppendRGBPoint(
                        output,
                        targetMax,
                        xNum,
                        referenceRGB,
                        targetRGB);

                    var referenceRGBAdd = addRGB.Reference;
                    var targetRGBAdd = addRGB.Target;
                    // Synthetic points get weight 1.0 and follow the original weights.
                    var weightAdd = new double[weight.Length + xNum];
                    Array.Copy(weight, weightAdd, weight.Length);

                    for (int addIndex = 0; addIndex < xNum; addIndex++)
                    {
                        weightAdd[weight.Length + addIndex] = 1.0d;
                    }

                    // DoDLS starts each candidate from the identity, so the candidates do not
                    // depend on one another.
                    matxAns[extraNumIndex] = this.DoDLS(
                        referenceRGBAdd,
                        targetRGBAdd,
                        weightAdd);
                    // Quality is judged on the original samples only, not on the synthetic ones.
                    deltaE[extraNumIndex] = this.CalcDeltaE(
                        matxAns[extraNumIndex],
                        referenceRGB,
                        targetRGB);
                    deltaEWeighted[extraNumIndex] = this.CalcDeltaEOver(
                        matxAns[extraNumIndex],
                        targetMax);
                }

                // Score = mean ΔE + 0.5 · max(0, highlight ΔE − 5); the lowest wins, and a tie
                // keeps the earlier candidate. For example, mean 2.0 with highlight 7.0 scores 3.0
                // and loses to mean 2.5 with highlight 4.0, which scores 2.5.
                var minIndex = 0;
                var min = deltaE[0] + (0.5d * Math.Max(0.0d, deltaEWeighted[0] - 5.0d));

                for (int errorIndex = 1; errorIndex < deltaEWeighted.Length; errorIndex++)
                {
                    var temp = deltaE[errorIndex] + (0.5d * Math.Max(0.0d, deltaEWeighted[errorIndex] - 5.0d));

                    if (temp < min)
                    {
                        min = temp;
                        minIndex = errorIndex;
                    }
                }

                output = matxAns[minIndex].Clone();
            }

            return output;
        }

        /// <summary>
        /// 補間するメソッドです。
        /// </summary>
        /// <param name="x1">補間する線の傾きを求めるための対象のX座標1。</param>
        /// <param name="y1">補間する線の傾きを求めるための対象のY座標1。</param>
        /// <param name="x2">補間する線の傾きを求めるための対象のX座標2。</param>
        /// <param name="y2">補間する線の傾きを求めるための対象のY座標2。</param>
        /// <param name="x">補間対象の値。</param>
        /// <returns>補間された値のY軸。X軸はinputの引数と同じ。</returns>
        private double InterpPoint2(
            double x1,
            double y1,
            double x2,
            double y2,
            double x)
        {
            // Straight line through (x1, y1) and (x2, y2), evaluated at x, including beyond the
            // two points. When x1 equals x2 the result is y1 whatever x is. Example: (0.5, 0.6)
            // and (0.9, 0.8) at x = 0.7 gives 0.7.
            var answer = y1;

            if (x2 - x1 != 0.0d)
            {
                answer = y1 + ((y2 - y1) * (x - x1) / (x2 - x1));
            }

            return answer;
        }

        /// <summary>
        /// 追加する閾値を算出します。
        /// </summary>
        /// <param name="dlsMatrix">DLSの取得結果値。</param>
        /// <param name="targetMax">対象のMax値(0.0-1.0)。</param>
        /// <returns>追加開始の閾値。</returns>
        private double CalcExtraX(
            DLSCalculationMatrix dlsMatrix,
            double targetMax)
        {
            if (dlsMatrix == null)
            {
                throw new ArgumentNullException(nameof(dlsMatrix));
            }

            if (targetMax <= 0.0d)
            {
                throw new ArgumentOutOfRangeException(nameof(targetMax));
            }

            // Mapped gray at targetMax and its slope, from CalcGrad.
            var (input, grad) = this.CalcGrad(dlsMatrix, targetMax);

            var inputLinear = CalcPrecision.HDRRGBtoLinearRGB(input);
            var maxValue = 1.0d;
            // Green extended along the slope line to gray level 1.0. For targetMax 0.7, input
            // green 0.8 and slope 0.5 this is 0.8 + 0.3·0.5 = 0.95.
            var temp = (maxValue - targetMax) * grad.Green
                + input.Green;
            // The extrapolated point is built as a gray, capped at 1.0 and converted with
            // HDRRGBtoLinearRGB, like the mapped point above.
            var outputLinear = CalcPrecision.HDRRGBtoLinearRGB(
                new RGBColorSpace()
                {
                    Red = Math.Min(temp, 1.0d),
                    Green = Math.Min(temp, 1.0d),
                    Blue = Math.Min(temp, 1.0d),
                });
            // The ratios below divide by the mapped point's converted green, so it must be
            // positive.
            if (inputLinear.Green <= 0)
            {
                throw new ArgumentOutOfRangeException("targetYLinear");
            }

            // Gives the extrapolated colour the mapped point's red/green and blue/green ratios in
            // the converted space, so both share one hue.
            outputLinear.Red *= inputLinear.Red / inputLinear.Green;
            outputLinear.Blue *= inputLinear.Blue / inputLinear.Green;
            // Taken if the line passes 1.0 before gray level 1.0, or if the hue-matched colour
            // exceeds 1.0. The result is then where the green line x = (green − offset) / slope
            // reaches the input colour scaled so its largest converted channel is 1.0 and
            // converted back. With targetMax 0.7, input green 0.8 and slope 1.0, the offset is
            // 0.1; if that colour's green is 0.9, the result is 0.8.
            if (temp > 1.0d || outputLinear.Max() > 1.0d)
            {
                outputLinear.Red = inputLinear.Red / inputLinear.Max();
                outputLinear.Green = inputLinear.Green / inputLinear.Max();
                outputLinear.Blue = inputLinear.Blue / inputLinear.Max();
                var output = CalcPrecision.LinearRGBtoHDRRGB(outputLinear);

                var ofsset = input.Green - grad.Green * targetMax;
                maxValue = (output.Green - ofsset) / grad.Green;
            }

            // Clamped to targetMax..1.0; when the branch above is not taken, the result stays 1.0.
            maxValue = Math.Max(maxValue, targetMax);
            maxValue = Math.Min(maxValue, 1.0d);

            return maxValue;
        }

        /// <summary>
        /// 指定した座標のRGBを算出します。
        /// </summary>
        /// <param name="dlsMatrix">DLSの取得結果値。</param>
        /// <param name="targetMax">対象のMax値(0.0-1.0)。</param>
        /// <param name="inputArray">座標の配列。</param>
        /// <returns>座標のRGB値。</returns>
        /// <exception cref="ArgumentNullException">nullエラー。</exception>
        /// <exception cref="ArgumentOutOfRangeException">範囲外エラー。</exception>
        private RGBColorSpace[] CalcPointRGB(DLSCalculationMatrix dlsMatrix, double targetMax, double[] inputArray)
        {
            if (dlsMatrix == null)
            {
                throw new ArgumentNullException(nameof(dlsMatrix));
            }

            if (targetMax <= 0.0d)
            {
                throw new ArgumentOutOfRangeException(nameof(targetMax));
            }

            if (inputArray == null)
            {
                throw new ArgumentNullException(nameof(inputArray));
            }

            var maxValue = Math.Pow(2.0d, 16) - 1.0d;

            var returnRGB = new RGBColorSpace[inputArray.Length];
            // Same mapped point and slope that CalcExtraX uses, taken at targetMax.
            var (input, grad) = this.CalcGrad(dlsMatrix, targetMax);

            var inputLinear = CalcPrecision.HDRRGBtoLinearRGB(
                input);

            // offset is the green value on the slope line at thresh3, so interpolating between
            // (targetMax, input green) and (thresh3, offset) follows that same line. If thresh3
            // equals targetMax, InterpPoint2 returns the input green for every level.
            var thresh3 = this.CalcExtraX(dlsMatrix, targetMax);
            var offset = (thresh3 - targetMax) * grad.Green
                + input.Green;
            // An empty inputArray returns an empty array. The positive-green check sits inside the
            // loop, so in that case it is skipped.
            for (int index = 0; index < inputArray.Length; index++)
            {
                // Green comes from the slope line and is not capped; red and blue are placeholders
                // that are replaced after the conversion.
                var outputCal = CalcPrecision.HDRRGBtoLinearRGB(
                    new RGBColorSpace()
                    {
                        Red = 1,
                        Green = this.InterpPoint2(targetMax, input.Green, thresh3, offset, inputArray[index]),
                        Blue = 1,
                    });
                if (inputLinear.Green <= 0)
                {
                    throw new ArgumentOutOfRangeException("targetYLinear");
                }

                // Red and blue follow green with the mapped point's converted ratios, giving every
                // level the same hue; the colour is then converted back and scaled to 16 bits.
                outputCal.Red = outputCal.Green * inputLinear.Red / inputLinear.Green;
                outputCal.Blue = outputCal.Green * inputLinear.Blue / inputLinear.Green;
                var output = CalcPrecision.LinearRGBtoHDRRGB(outputCal);

                output.Red *= maxValue;
                output.Green *= maxValue;
                output.Blue *= maxValue;

                returnRGB[index] = output;
            }

            return returnRGB;
        }

        /// <summary>
        /// DLS後のRGB行列から色差を算出します。
        /// </summary>
        /// <param name="dlsMatrix">DLSのRGB変換行列。</param>
        /// <param name="referenceRGB">参照モニターのRGB値(BitSize16bit)。</param>
        /// <param name="targetRGB">比較モニターのRGB値(BitSize16bit)。</param>
        /// <returns>算出後の色差。</returns>
        /// <exception cref="ArgumentNullException">nullエラー。</exception>
        private double CalcDeltaE(
            DLSCalculationMatrix dlsMatrix,
            RGBColorSpace[] referenceRGB,
            RGBColorSpace[] targetRGB)
        {
            if (dlsMatrix == null)
            {
                throw new ArgumentNullException(nameof(dlsMatrix));
            }

            if (referenceRGB == null)
            {
                throw new ArgumentNullException(nameof(referenceRGB));
            }

            if (targetRGB == null)
            {
                throw new ArgumentNullException(nameof(targetRGB));
            }

            // Targets are normalised, mapped, capped at 1.0 and rescaled to 16 bits before
            // comparison with the unscaled references.
            var maxValue = Math.Pow(2.0d, 16) - 1.0d;

            var deltaE = 0.0d;

            // Loops over referenceRGB, so targetRGB must be at least as long.
            for (int index = 0; index < referenceRGB.Length; index++)
            {
                var unitBeforeRGB = new RGBColorSpace()
                {
                    Red = targetRGB[index].Red / maxValue,
                    Green = targetRGB[index].Green / maxValue,
                    Blue = targetRGB[index].Blue / maxValue,
                };

                var unitAfterRGB = this.CalcWeightRGB(
                    unitBeforeRGB,
                    dlsMatrix);
                unitAfterRGB.Red = Math.Min(unitAfterRGB.Red, 1.0d)
                    * maxValue;
                unitAfterRGB.Green = Math.Min(unitAfterRGB.Green, 1.0d)
                    * maxValue;
                unitAfterRGB.Blue = Math.Min(unitAfterRGB.Blue, 1.0d)
                    * maxValue;

                deltaE += CalcPrecision.DeltaEitp(
                    referenceRGB[index], unitAfterRGB, 100.0d, 1.0d);
            }

            // Mean over all samples; an empty referenceRGB gives 0/0, which is NaN.
            return deltaE / referenceRGB.Length;
        }

        /// <summary>
        /// ターゲットMax値を超えるdeltaEを算出します。
        /// </summary>
        /// <param name="dlsMatrix">DLS変換行列。</param>
        /// <param name="targetMax">ターゲットMax値。</param>
        /// <returns>ターゲットMax値を超えるdeltaE。</returns>
        /// <exception cref="ArgumentNullException"><paramref name="dlsMatrix"/>がnull。</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="targetMax"/>が0以下。</exception>
        private double CalcDeltaEOver(DLSCalculationMatrix dlsMatrix, double targetMax)
        {
            if (dlsMatrix == null)
            {
                throw new ArgumentNullException(nameof(dlsMatrix));
            }

            if (targetMax <= 0.0d)
            {
                throw new ArgumentOutOfRangeException(nameof(targetMax));
            }

            var maxValue = Math.Pow(2.0d, 16) - 1.0d;
            // targetMax arrives on the 16-bit scale and is normalised here.
            targetMax /= maxValue;

            // 33 gray levels: 0, 1/32, …, 1.0.
            var valueNum = 33;
            var input = new double[valueNum];
            for (int index = 0; index < valueNum; index++)
            {
                input[index] = (double)index / (valueNum - 1);
            }

            // Extrapolated colours from the slope line for every level, on the 16-bit scale.
            var convertValue = this.CalcPointRGB(dlsMatrix, targetMax, input);
            var deltaE = 0.0d;
            var deltaEHighNum = 0;

            for (int index = 0; index < input.Length; index++)
            {
                // Only levels more than 1/32 above targetMax count. With targetMax 0.8 the cutoff
                // is 0.83125, which leaves levels 27/32 through 32/32, six in all.
                if (input[index] > targetMax + (1.0d / 32.0d))
                {
                    var target = new RGBColorSpace()
                    {
                        Red = input[index],
                        Green = input[index],
                        Blue = input[index],
                    };

                    var targetConvert = this.CalcWeightRGB(target, dlsMatrix);
                    targetConvert.Red = Math.Min(targetConvert.Red, 1.0d)
                        * maxValue;
                    targetConvert.Green = Math.Min(targetConvert.Green, 1.0d)
                        *
                        maxValue;
                    targetConvert.Blue = Math.Min(targetConvert.Blue, 1.0d)
                        *
                        maxValue;

                    // A level is skipped only when the Max of both colours reaches full scale;
                    // otherwise the ΔE between the extrapolated colour and the polynomial output
                    // is added.
                    if (targetConvert.Max() < maxValue || convertValue[index].Max()
                        < maxValue)
                    {
                        deltaE += CalcPrecision.DeltaEitp(
                            convertValue[index], targetConvert, 100.0d, 1.0d);
                        deltaEHighNum++;
                    }
                }
            }

            // Mean over the counted levels; with none counted the result is 0.
            if (deltaEHighNum >= 1)
            {
                deltaE /= deltaEHighNum;
            }

            return deltaE;
        }

        /// <summary>
        /// 1DLUTを作成するメソッドです。
        /// </summary>
        /// <param name="referenceRGB">参照モニターのRGB値。</param>
        /// <param name="targetRGB">比較モニターのRGB値。</param>
        /// <returns>1DLUT。</returns>
        /// <exception cref="ArgumentNullException">引数がnullの場合のエラー。</exception>
        /// <exception cref="ArgumentOutOfRangeException">引数の値が有効でない場合のエラー。</exception>
        private RGBColorSpace[] GenerateLut1d(RGBColorSpace[] referenceRGB, RGBColorSpace[] targetRGB)
        {
            if (referenceRGB == null)
            {
                throw new ArgumentNullException(nameof(referenceRGB));
            }

            if (targetRGB == null)
            {
                throw new ArgumentNullException(nameof(targetRGB));
            }

            var maxValue = Math.Pow(2.0d, 16) - 1.0d;
            // 4096-entry curve. Any exception inside the try below turns it into the identity
            // ramp.
            var lut1dRegister = new double[4096];

            try
            {
                // Each sample is reduced to the average of its three channels, normalised to 0..1.
                var referenceVK = new double[referenceRGB.Length];
                var targetVK = new double[targetRGB.Length];
                for (int rgbIndex = 0; rgbIndex < referenceRGB.Length; rgbIndex++)

                {
                    referenceVK[rgbIndex]
                        = (0.3333333333333333d * referenceRGB[rgbIndex].Red
                        + 0.3333333333333333d * referenceRGB[rgbIndex].Green
                        + 0.3333333333333333d * referenceRGB[rgbIndex].Blue)
                        / maxValue;

                    targetVK[rgbIndex]
                        = (0.3333333333333333d * targetRGB[rgbIndex].Red
                        + 0.3333333333333333d * targetRGB[rgbIndex].Green
                        + 0.3333333333333333d * targetRGB[rgbIndex].Blue)
                        / maxValue;
                }

                // Both series are shifted to start at 0, so a model without a constant term can
                // fit them; the minima are added back below.
                var referenceMin = referenceVK.Min();
                var targetMin = targetVK.Min();
                var targetMax = targetVK.Max();

                for (int rgbIndex = 0; rgbIndex < referenceVK.Length; rgbIndex++)
                {
                    referenceVK[rgbIndex] = referenceVK[rgbIndex] - referenceMin;
                    targetVK[rgbIndex] = targetVK[rgbIndex] - targetMin;
                }

                // Least-squares fit of reference ≈ a3·t³ + a2·t² + a1·t on the shifted values,
                // with t the shifted target.
                var coef = this.LeastSq(targetVK, referenceVK);

                var lut1dyk = new double[4096];
                for (int lutIndex = 0; lutIndex < lut1dyk.Length; lutIndex++)
                {
                    // Entry k has input level k / 4095 and falls into one of three regions
                    // relative to the target range.
                    var lut1dxk = lutIndex / (double)(4096 - 1);
                    if (lut1dxk < targetMin)
                    {
                        // Below the darkest target: a line through (targetMin, referenceMin) whose
                        // slope is the model's average slope over the first 20% of the target
                        // range.
                        var mdlThresh = 0.2 * (targetMax - targetMin);
                        var grad0 = this.ModelFunc(coef, 0);
                        var grad1 = this.ModelFunc(coef, mdlThresh);
                        var grad = (grad1 - grad0) / (mdlThresh - 0);
                        var offset = referenceMin - grad * targetMin;
                        double xCP;
                        // xCP is where the line gives way to a curve toward black. It is half of
                        // targetMin if the line's value at 0 is non-negative; otherwise it is the
                        // level where the line equals half of referenceMin.
                        if (offset >= 0)
                        {
                            xCP = targetMin / 2;
                        }
                        else
                        {
                            xCP = (referenceMin / 2.0 - offset) / grad;
                        }

                        // Below xCP: the quadratic a·x² + b·x through (xCP, yCP) and (targetMin,
                        // referenceMin), which is 0 at 0, so the curve starts at black. Between
                        // xCP and targetMin the line is used.
                        if (lut1dxk < xCP)
                        {
                            var yCP = grad * xCP + offset;
                            var spline = this.InterpSpline2(xCP, yCP,
                              targetMin, referenceMin);
                            lut1dyk[lutIndex] = spline[0] * lut1dxk * lut1dxk + spline[1] * lut1dxk;
                        }
                        else
                        {
                            lut1dyk[lutIndex] = grad * lut1dxk + offset;
                        }
                    }
                    else if (lut1dxk > targetMax)
                    {
                        // Above the brightest target: a straight extension that continues from the
                        // model's value at targetMax, with the model's average slope over the last
                        // 20% of the range.
                        var extW = 0.20 * (targetMax - targetMin);
                        var extX1 = targetMax - targetMin;
                        var extX0 = extX1 - extW;
                        var extY0 = this.ModelFunc(coef, extX0);
                        var extY1 = this.ModelFunc(coef, extX1);
                        var extGrad = (extY1 - extY0) / (extX1 - extX0);
                        lut1dyk[lutIndex] = extY1 + ((lut1dxk - targetMax) * extGrad) + referenceMin;
                    }
                    else
                    {
                        // Inside the measured range the model is applied directly to the shifted
                        // input.
                        lut1dyk[lutIndex] = this.ModelFunc(coef, lut1dxk - targetMin) + referenceMin;
                    }
                }

                // Centred moving average over 1023 entries. Near each end the window shrinks
                // symmetrically: entry 0 keeps its own value, entry 10 averages 0..20, and entry
                // 1000 averages 489..1511.
                var windowSize = 1023;
                var avgWindowHalf = (int)(windowSize / 2.0);

                var lut1dOut = new double[lut1dyk.Length];
                for (int lutIndex = 0; lutIndex < lut1dyk.Length; lutIndex++)
                {
                    int lower;
                    int upper;
                    if (lutIndex - avgWindowHalf < 0)
                    {
                        lower = 0;
                        upper = lutIndex + lutIndex;
                    }
                    else if (lutIndex + avgWindowHalf > lut1dyk.Length - 1)
                    {
                        upper = lut1dyk.Length - 1;
                        lower = lutIndex - ((lut1dyk.Length - 1) - lutIndex);
                    }
                    else
                    {
                        lower = lutIndex - avgWindowHalf;
                        upper = lower + windowSize - 1;
                    }

                    double[] window = new double[upper - lower + 1];
                    Array.Copy(lut1dyk, lower, window, 0, upper - lower + 1);
                    lut1dOut[lutIndex] = window.Average();
                }

                // Divided by the largest entry so the curve peaks at 1.0.
                var max = lut1dOut.Max();
                for (int rgbIndex = 0; rgbIndex < lut1dOut.Length; rgbIndex++)
                {
                    lut1dRegister[rgbIndex] = lut1dOut[rgbIndex] / max;
                }

                // A decrease between neighbours throws, and the catch below turns that into the
                // identity ramp.
                for (int lutIndex = 1; lutIndex < lut1dRegister.Length; lutIndex++)
                {
                    if (lut1dRegister[lutIndex] < lut1dRegister[lutIndex - 1])
                    {
                        throw new ArithmeticException(nameof(lut1dOut));
                    }
                }
            }
            catch
            {
                // Identity ramp k / 4095, used for any exception in the block above, such as a
                // decreasing curve or empty inputs whose Min throws.
                for (int rgbIndex = 0; rgbIndex < lut1dRegister.Length; rgbIndex++)
                {
                    lut1dRegister[rgbIndex] = (double)rgbIndex / (4096 - 1);
                }
            }

            // The same value goes on all three channels, so ApplyLut1dRGB applies one curve to
            // every channel alike.
            var returnValue = new RGBColorSpace[lut1dRegister.Length];
            for (int rgbIndex = 0; rgbIndex < lut1dRegister.Length; rgbIndex++)
            {
                var unitRGB = new RGBColorSpace()
                {
                    Red = lut1dRegister[rgbIndex],
                    Green = lut1dRegister[rgbIndex],
                    Blue = lut1dRegister[rgbIndex],
                };
                returnValue[rgbIndex] = unitRGB;
            }

            return returnValue;
        }

        /// <summary>
        /// 1DLUTを適用したRGBを返却します。
        /// </summary>
        /// <param name="lut1d">1DLUT。index:入力値、value:出力値。</param>
        /// <param name="rgbRatio">入力RGB(value:0.0-1.0)。</param>
        /// <returns>lut1d適用後のRGB。</returns>
        /// <exception cref="ArgumentOutOfRangeException">引数が規程外の場合、エラー。</exception>
        private RGBColorSpace ApplyLut1dRGB(
            RGBColorSpace[] lut1d,
            RGBColorSpace rgbRatio)
        {
            if (lut1d == null)
            {
                throw new ArgumentOutOfRangeException(nameof(lut1d));
            }

            // Each channel must lie in 0..1; anything else throws ArgumentOutOfRangeException.
            if (rgbRatio.Red < 0.0d || rgbRatio.Red > 1.0d)
            {
                throw new ArgumentOutOfRangeException(nameof(rgbRatio));
            }

            if (rgbRatio.Green < 0.0d || rgbRatio.Green > 1.0d)
            {
                throw new ArgumentOutOfRangeException(nameof(rgbRatio));
            }

            if (rgbRatio.Blue < 0.0d || rgbRatio.Blue > 1.0d)
            {
                throw new ArgumentOutOfRangeException(nameof(rgbRatio));
            }

            // Linear interpolation per channel at position value · (length − 1). With 4096
            // entries, 0.5 sits at 2047.5 and takes the midpoint of entries 2047 and 2048. 1.0
            // lands on 4095, where the upper index is clamped and the fraction is 0.
            var rFloor = rgbRatio.Red * (lut1d.Length - 1);
            var rMin = (int)Math.Floor(rFloor);
            var rMax = Math.Min(rMin + 1, lut1d.Length - 1);

            var gFloor = rgbRatio.Green * (lut1d.Length - 1);
            var gMin = (int)Math.Floor(gFloor);
            var gMax = Math.Min(gMin + 1, lut1d.Length - 1);

            var bFloor = rgbRatio.Blue * (lut1d.Length - 1);
            var bMin = (int)Math.Floor(bFloor);
            var bMax = Math.Min(bMin + 1, lut1d.Length - 1);

            // Each output channel reads the same channel of the LUT entries.
            return new RGBColorSpace()
            {
                Red = ((lut1d[rMax].Red - lut1d[rMin].Red) * (rFloor - rMin)) + lut1d[rMin].Red,
                Green = ((lut1d[gMax].Green - lut1d[gMin].Green) * (gFloor - gMin)) + lut1d[gMin].Green,
                Blue = ((lut1d[bMax].Blue - lut1d[bMin].Blue) * (bFloor - bMin)) + lut1d[bMin].Blue,
            };
        }

        /// <summary>
        /// 2次スプラインの直線の係数を算出します。
        /// </summary>
        /// <param name="x1">係数算出対象座標1のX軸。</param>
        /// <param name="y1">係数算出対象座標1のY軸。</param>
        /// <param name="x2">係数算出対象座標2のX軸。</param>
        /// <param name="y2">係数算出対象座標2のY軸。</param>
        /// <returns>2次関数の係数。</returns>
        private double[] InterpSpline2(double x1, double y1, double x2, double y2)
        {
            // Solves for a and b in y = a·x² + b·x through both points; with no constant term the
            // curve also passes through the origin. For (1, 2) and (2, 6) the result is a = 1, b =
            // 1.
            double[,] xxDif =
            {
                { (x1 * x1) + (x1 * 0), x1 + 0 },
                { (x2 * x2) + (x2 * 0), x2 + 0 }
            };

            double[,] invMatx;
            // A FormatException from the inversion is rethrown with the name invMatx.
            try
            {
                invMatx = CalcPrecision.InverseMatrix(xxDif);
            }
            catch (FormatException)
            {
                throw new FormatException(nameof(invMatx));
            }

            return new double[]
            {
                (invMatx[0, 0] * y1) + (invMatx[0, 1] * y2),
                (invMatx[1, 0] * y1) + (invMatx[1, 1] * y2)
            };
        }

        /// <summary>
        /// 係数を3分割し、近似した直線の関数を返却します。
        /// </summary>
        /// <param name="coef">係数。</param>
        /// <param name="x">ターゲットX軸。</param>
        /// <returns>ターゲットX軸と近似関数の値が含まれる配列。</returns>
        private double ModelFunc(double[] coef, double x)
        {
            // Coefficients are ordered highest power first, and there is no constant term, so
            // ModelFunc(coef, 0) is 0. With coef [1, 0, 0.5] and x = 0.5 the value is 0.125 + 0.25
            // = 0.375.
            var a3 = coef[0];
            var a2 = coef[1];
            var a1 = coef[2];
            return (a3 * Math.Pow(x, 3))
                + (a2 * Math.Pow(x, 2))
                + (a1 * x);
        }

        /// <summary>
        /// 最小二乗法計算をします。
        /// </summary>
        /// <param name="x">対象のX座標の配列。</param>
        /// <param name="y">対象のY座標の配列。</param>
        /// <returns>計算された係数。</returns>
        private double[] LeastSq(double[] x, double[] y)
        {
            double[,] xx = new double[3, 3];
            for (int i = 0; i < xx.GetLength(0); i++)
            {
                for (int j = 0; j < xx.GetLength(1); j++)
                {
                    xx[i, j] = 0.0d;
                }
            }

            double[,] xy = new double[3, 1];
            for (int i = 0; i < xy.GetLength(0); i++)
            {
                for (int j = 0; j < xy.GetLength(1); j++)
                {
                    xy[i, j] = 0.0d;
                }
            }

            // Accumulates the normal equations for the basis (x³, x², x): xx[i, j] sums x^(6 − i −
            // j), and xy[i] sums x^(3 − i)·y. y must be at least as long as x.
            for (int i = 0; i < x.Length; i++)
            {
                // A[j] holds x to the power j, for j from 0 to 6.
                double[] A = new double[7];

                for (int j = 0; j < A.Length; j++)
                {
                    A[j] = Math.Pow(x[i], j);
                }

                xx[0, 0] += A[6];
                xx[0, 1] += A[5];
                xx[0, 2] += A[4];

                xx[1, 0] += A[5];
                xx[1, 1] += A[4];
                xx[1, 2] += A[3];

                xx[2, 0] += A[4];
                xx[2, 1] += A[3];
                xx[2, 2] += A[2];

                xy[0, 0] += A[3] * y[i];
                xy[1, 0] += A[2] * y[i];
                xy[2, 0] += A[1] * y[i];
            }

            double[,] xxInv;

            // Solving gives the coefficients in the order [a3, a2, a1] that ModelFunc expects. A
            // FormatException from the inversion is rethrown with the name xxInv.
            try
            {
                xxInv = CalcPrecision.InverseMatrix(xx);
            }
            catch (FormatException)
            {
                throw new FormatException(nameof(xxInv));
            }

            return new double[]
            {
                (xxInv[0, 0] * xy[0, 0]) + (xxInv[0, 1] * xy[1, 0]) + (xxInv[0, 2] * xy[2, 0]),
                (xxInv[1, 0] * xy[0, 0]) + (xxInv[1, 1] * xy[1, 0]) + (xxInv[1, 2] * xy[2, 0]),
                (xxInv[2, 0] * xy[0, 0]) + (xxInv[2, 1] * xy[1, 0]) + (xxInv[2, 2] * xy[2, 0])
            };
        }
    }
}
