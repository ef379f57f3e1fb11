/*
 * Redux middleware that intercepts the LUT-related actions of the color-matching store, does the
 * image work for them and dispatches the results as new actions. ExecuteCommand reads one state
 * snapshot per action and routes it to LUT generation from chart RGB lists, loading and editing of
 * 3D LUT grids, applying a grid to the target image by tetrahedral interpolation, or drawing
 * waveform monitor, vectorscope and Lab color patch images. Grids are flat GridRGBData arrays of
 * gridNum³ entries with channel values treated as 0–1, indexed red + green·gridNum +
 * blue·gridNum², and gridNum is recovered from the array length by a rounded cube root. Pixel
 * buffers are BGRA byte arrays throughout. Handled actions are answered only through the follow-up
 * actions sent to next and are not passed on themselves, while every other action goes straight to
 * next.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using Redux;
using OpenCvSharp;
using OpenCvSharp.WpfExtensions;
using NLog;
using ImTools;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using MultiCameraController.Views;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// Holds no state of its own: every method works only from its arguments, the store snapshot
    /// and the actions it sends through next.
    /// </summary>
    public class LutMiddleware
    {
        /// <summary>
        /// Builds the middleware: given the store, it returns a function that wraps the next
        /// dispatcher. The store is read once per action before the switch, so every case in one
        /// dispatch works from the same snapshot even though it sends several actions in between.
        /// </summary>
        public Func<Dispatcher, Dispatcher> ExecuteCommand( IStore<ColorMatchingState> store)
        {
            return next => action =>
            {
                var state = store.GetState();

                switch (action)
                {
                    case LutGenClickedAction lc:
                        // Generation publishes its own results and failures through next; the
                        // clicked action itself is returned without ever reaching the reducers.
                        LutGenCommandExecute(
                                next,
                                state.RGBList.Entity.Reference,     // リファレンスのRGBList
                                state.RGBList.Entity.BeforeTarget,  // ターゲットのRGBList
                                lc.AlgorithmMode,                   // リニアか非線形か
                                lc.GenerateLUTSize,                 // LUTファイル作成時の格子サイズ
                                state.RectanglesCount.Entity.AllCount,  //　チャート枚数
                                lc.NowRectanglesCount,              // 現在のRGBリストからカウント
                                lc.NowImportantColorsCount,         // 重点色の数
                                state.ImportantColorData.Entity.ColorIndex, // 重点色のカラーインデックス
                                state.LogDirectory.Entity,
                                lc.Weight                           // 2次補色の重要度
                            );

                        return action;

                    // LUTシミュレート中に出るLUT適用画像を作成してDeltaEを算出する
                    // * TargetImageState:処理対象の画像
                    // ** Before:リニア補正等が適用されておらず元々のターゲット画像
                    // ** After:補正適用後
                    // ** Edited:適用後画像に対してユーザーが編集したLUT適用後
                    case LUTSimulateWindowCreatedAction ltw:
                        // Builds the LUT-applied target, stores its per-chart averages and shows
                        // ΔE. Null comes back when the action carries no chart rectangles, and
                        // then no vectorscope data is sent.
                        var LUTConvertedImage = LUTSimulateWindowExecute(
                                next,
                                state.RGBList.Entity.Reference,
                                ltw.SimulateTargetRGB,
                                state.ColorMatchingData.Entity.Target.Image,
                                ltw.RectanglesInfo,
                                state.SourceRectanglesData.Entity.Rectangles,
                                ltw.LutGridData,
                                ltw.TargetImageState,
                                state.LogDirectory.Entity
                            );

                        // The overlap scope compares the stored reference image with the new
                        // LUT-applied target at gain 1, and it is sent as VecScopeDataEdited,
                        // separately from the main VecScopeData.
                        if (LUTConvertedImage != null)
                        {
                            next(new VecScopeDataEditedFetchedAction
                            {

                                VecScopeDataEdited = new InformationData
                                {
                                    Source = MakeVecScopeImage(
                                            (BitmapSource)state.ColorMatchingData.Entity.Source.Image,  // 元画像はColorMatchingStateから取れるようになったので再計算せずそれを使いましょう
                                            LUTConvertedImage,
                                            ltw.RectanglesInfo,    // ターゲット画像とリファレンス画像ではチャートの生成できる位置に差があるのでそれぞれのチャート位置情報が必要になる
                                            state.SourceRectanglesData.Entity.Rectangles,   // チャートを全て含んだ画像を作るにはリファレンス画像のサイズを使う必要があるのリファレンス画像の情報も必要になる
                                            VecScopeMode.Overlap,
                                            1
                                        )
                                }
                            });   // フェッチされる内容はActionが決めるので、使用フィールドだけ拾って作ってfetchする
                        }

                        return action;

                    case PixelPickedAction pp:
                        // Picks the grid point whose stored output is nearest the picked
                        // after-color and sends it, with its value, as a GridFetchedAction.
                        next(SelectLUTGridExecute(
                            state.ReadLUTFileData.Entity.EditedGridData,
                            pp
                        ));

                        // Then rebases the grid: Original and Edited are both set to the current
                        // edited grid, so the edits made so far become the baseline that
                        // ApplyingGridClickedAction and ShowEditedLUTVariationAction read as
                        // OriginalGridData. Both fields come from the snapshot taken before
                        // GridFetchedAction was sent.
                        next(new LUTFileDataFetchedAction
                        {
                            Comment = null,
                            OriginalGridData = state.ReadLUTFileData.Entity.EditedGridData,
                            EditedGridData = state.ReadLUTFileData.Entity.EditedGridData
                        });
                        return action;

                    case WaveMonitorUpdateAction wu:
                        // Source and target images are read from the store, while the LUT and the
                        // target pixels it transforms come from the action.
                        WaveMonitorUpdateExecute(
                                next,
                                (BitmapSource)state.ColorMatchingData.Entity.Source.Image,
                                (BitmapSource)state.ColorMatchingData.Entity.Target.Image,
                                wu.SimulateTargetRGB,
                                wu.LutGridData,
                                state.ColorMatchingData.Entity.Target.Image,
                                wu.WaveMonitorMode
                            );

                        return action;

                    case VecScopeUpdateAction vu:
                        // VecScopeの更新（リファレンスポイントとターゲットポイントで共通の処理）

                        ImageSource lutApplidTargetImages = state.ColorMatchingData.Entity.Target.Image;
                        // The LUT is applied to the pixels held in the action's RGBElement.
                        // CreateLUTImage replaces both locals through ref, so from here on
                        // lutApplidTargetImages is the LUT-applied bitmap and no longer the stored
                        // target.
                        RGBElement simulateTargetRGBs = vu.SimulateTargetRGB;
                        // Grid size from the entry count: 35937 entries give a cube root of 33.0.
                        // Rounding keeps a result such as 32.999999 from truncating to 32.
                        int targetGridNums = (int)Math.Round(Math.Pow(vu.LutGridData.Length, 1.0 / 3.0));
                        CreateLUTImage(targetGridNums, vu.LutGridData, ref simulateTargetRGBs, ref lutApplidTargetImages);

                        // Gain multiplies Cb and Cr before plotting, so the same colors spread
                        // further from the scope center at X3 and X5.
                        double vecScopeGainSetting = MakeVecScopeGain(vu.VecScopeScale);

                        // Wraps the LUT-applied image so the averaging helper samples the After
                        // point from the same pixels that the After scope plots.
                        var targetImageData = new ColorMatchingImage
                        {
                            Image = lutApplidTargetImages,
                            RGBElement = simulateTargetRGBs,
                            FileName = vu.OriginalTargetImage.FileName
                        };

                        // Averages around each click point: Source from the reference image at the
                        // reference click, Before and After from the original and the LUT-applied
                        // target at the same target click.
                        var pointValueData = new ClickValueData
                        {
                            Source = ConvPointColorValue(
                                vu.OriginalImage,
                                vu.ReferenceClickPoint
                            ),

                            Before = ConvPointColorValue(
                                vu.OriginalTargetImage,
                                vu.TargetClickPoint
                            ),

                            After = ConvPointColorValue(
                                targetImageData,
                                vu.TargetClickPoint
                            ),
                        };

                        // System.Drawing.Point.IsEmpty is true for (0, 0), so a click at the image
                        // origin counts as no click and its marker is not drawn.
                        var vecScopeInformation = VecScopeUpdateExecute(
                                state.ColorMatchingData.Entity,       // VecScopeの再描画はColorMatchingState.ColorMatchingStateから取れるURIを使えそう
                                (BitmapSource)lutApplidTargetImages,    // DeltaEの算出->LUTシミュレータの操作->VecScopeの更新の順番なのでLUTファイルを読み込んだ時点で計算可能
                                vu.RectanglesInfo,
                                state.SourceRectanglesData.Entity.Rectangles,
                                vu.VecScopeMode,
                                vecScopeGainSetting,
                                pointValueData,
                                vu.ReferenceClickPoint.IsEmpty == false,
                                vu.TargetClickPoint.IsEmpty == false
                            );

                        // Replaces the whole vectorscope data in one action, with all three panels
                        // rebuilt.
                        next(new VecScopeDataFetchedAction
                        {
                            VecScopeData = vecScopeInformation
                        });

                        return action;

                    case VecScopeUpdateClickAction vc:
                        // Same LUT-applied image preparation as in the update case above; this
                        // case then rebuilds only the panel that was clicked.
                        ImageSource lutApplidTargetImages1 = state.ColorMatchingData.Entity.Target.Image;
                        RGBElement simulateTargetRGBs1 = vc.SimulateTargetRGB;
                        int targetGridNums1 = (int)Math.Round(Math.Pow(vc.LutGridData.Length, 1.0 / 3.0));
                        CreateLUTImage(targetGridNums1, vc.LutGridData, ref simulateTargetRGBs1, ref lutApplidTargetImages1);

                        double vecScopeGainSetting1 = MakeVecScopeGain(vc.SelectVecScopeScaleValue);

                        var targetImageData1 = new ColorMatchingImage
                        {
                            Image = lutApplidTargetImages1,
                            RGBElement = simulateTargetRGBs1,
                            FileName = vc.OriginalTargetImage.FileName
                        };

                        // Starts with no values; only the fields of the clicked panel are filled
                        // below, and the others keep their defaults.
                        var pointValueData1 = new ClickValueData();

                        if (vc.VecScopeMode == VecScopeMode.PointReference)
                        {
                            pointValueData1.Source = ConvPointColorValue(
                                vc.OriginalImage,
                                vc.PickUpPoint
                            );
                        }
                        else
                        {
                            // Before and After are sampled at the same pick point, from the target
                            // without and with the LUT.
                            pointValueData1.Before = ConvPointColorValue(
                                vc.OriginalTargetImage,
                                vc.PickUpPoint
                            );

                            pointValueData1.After = ConvPointColorValue(
                                targetImageData1,
                                vc.PickUpPoint
                            );

                        }

                        // Combo-box index to drawing style: 0 Normal, 1 ColorChart, 2 Overlap,
                        // anything else Normal. vc.VecScopeMode instead names the panel that was
                        // clicked.
                        var selectVectorScopeMode = DecVecScopeMode(vc.SelectVecScopeModeIndex);

                        // Panels that were not clicked are copied from state.VecScopeData, so a
                        // click on the reference panel leaves both target scopes exactly as last
                        // drawn.
                        var vecScopeInformation1 = VecScopeUpdateClickExecute(
                                state.ColorMatchingData.Entity,       // VecScopeの再描画はColorMatchingState.ColorMatchingStateから取れるURIを使えそう
                                (BitmapSource)lutApplidTargetImages1,    // DeltaEの算出->LUTシミュレータの操作->VecScopeの更新の順番なのでLUTファイルを読み込んだ時点で計算可能
                                vc.VecScopeMode,
                                selectVectorScopeMode,
                                vecScopeGainSetting1,
                                vc.RectanglesInfo,
                                state.SourceRectanglesData.Entity.Rectangles,
                                state.VecScopeData.Entity,
                                pointValueData1,
                                vc.IsPointChecked
                            );

                        next(new VecScopeDataFetchedAction
                        {
                            VecScopeData = vecScopeInformation1
                        });

                        return action;

                    case ApplyingGridClickedAction ac:

                        // Moves the selected grid point (RGBIndex, whose current value is RGBData)
                        // to the action's value and spreads the move to nearby points, always
                        // starting from OriginalGridData rather than the edited grid.
                        next(ApplyingGridCommandExecute(
                          state.GridInfo.Entity.RGBIndex,
                          state.GridInfo.Entity.RGBData,
                          state.ReadLUTFileData.Entity.OriginalGridData,
                          ac
                          ));

                        return action;

                    case ShowEditedLUTVariationAction sev:
                        // Builds a gray map of the target pixels that the selected grid point
                        // influences at the given radius level, measured against OriginalGridData.
                        next(ShowEditedLUTVariationCommandExecute(
                            sev.TargetImage,
                            state.GridInfo.Entity.RGBIndex,
                            state.ReadLUTFileData.Entity.OriginalGridData,
                            sev.AroundParamLevel
                            ));
                        return action;

                    case CreateLabColorCircleAction cl:
                        // Builds a small Lab a*b* patch at the action's lightness.
                        next(CreateLabColorCircleExecute(cl.Luminance));
                        return action;

                    case LUTFileNameReadAction lr:
                        // File errors such as a missing path throw from inside the reader before
                        // any action is sent.
                        var lutLoadResult = ReadLUTFileExecute(lr.LUTFileName);
                        next(lutLoadResult);

                        // The failure message has already been dispatched at this point, and the
                        // exception still propagates to whoever called dispatch.
                        if (lutLoadResult is OnFailureAction)
                        {
                            throw new FormatException();
                        }
                        return action;

                    default:
                        // Actions not handled here pass through unchanged, and their result is
                        // returned.
                        return next(action);
                }
            };
        }


        /// <summary>
        /// Generates a LUT from the reference and target chart lists and then publishes the trimmed
        /// lists, the chart counts, the important-color indices and the parsed grid, in that order,
        /// followed by a confirmation. A generator exception or a non-numeric output row sends an
        /// error and returns before anything is published.
        /// </summary>
        private void LutGenCommandExecute(
            Dispatcher next, IEnumerable<RGBColorSpace> referenceColorValue, IEnumerable<RGBColorSpace> targetColorValue,
            AlgorithmMode mode, int lutGenSize, int allRectanglesCount, int nowRectanglesCount, int importantColorsCount, IEnumerable<int> importantColorIndex,
            string logDirectory,
            double weight = double.NaN)
        {
            // Chart positions in the RGB lists; this list is later logged, passed to Algorithm2
            // and published as ImportantColorIndex.
            List<int> ICindex = new List<int>();    // 重点色のリスト
            ICindex.AddRange(importantColorIndex);  // 重点色のチャート番号が入っている

            // Colors expected in the lists: charts already counted plus those in the current list,
            // e.g. 24 + 24 = 48.
            int preparedRectanglesCount = allRectanglesCount + nowRectanglesCount;  // RGBリストに含まれているであろう色数（以下RGBリストに含まれているであろう色数引数と呼ぶ）

            // Above 648 colors the new charts are left out: the count falls back to
            // allRectanglesCount, PrevCount will be published as 0, and an error is shown. The
            // method does not return here, so generation continues from the earlier charts with
            // the stored important-color indices unchanged, and the normal results and
            // confirmation follow if it succeeds.
            if (preparedRectanglesCount > 648)
            {
                preparedRectanglesCount = allRectanglesCount; // RGBリストに含まれているであろう色数の個数をチャート枚数にする
                nowRectanglesCount = 0; // 現在のRGBリストの数を0に
                next(new OnFailureAction { Message = new Message { Sentence = Resources.maximumElementsError, MessageType = MessageType.Error } });
            }
            else
            {
                // チャートの枚数の内、今のところ重点色に指定が入っている項目をリストで保持しておく
                ICindex = ICindex.Where(value => value < preparedRectanglesCount).ToList();

                // RGBリストに含まれているであろう色数の末尾から重点色の数だけ重点色に加える
                for (int i = 0; i < importantColorsCount; i++)
                {
                    // 現在重点色に入っていない色だけ追加する
                    if (!ICindex.Any(value => value == preparedRectanglesCount - ( i + 1)))
                    {
                        // Marks the last importantColorsCount entries as important after stored
                        // indices at or beyond the count have been dropped: with 48 colors and 3
                        // important colors, indices 47, 46 and 45 are added unless already
                        // present, so repeating the call adds no duplicates.
                        ICindex.Add(preparedRectanglesCount - (i + 1));
                    }
                }
            }


            // リファレンスのRGBリストから必要な個数だけ抜き出す
            List<RGBColorSpace> viewRef = new List<RGBColorSpace>(referenceColorValue.Take(preparedRectanglesCount));
            // ターゲットのRGBリストから必要な個数だけ抜き出す
            List<RGBColorSpace> viewBor = new List<RGBColorSpace>(targetColorValue.Take(preparedRectanglesCount));


            // en-US fixes '.' as the decimal separator, so the number checks and parsing below
            // behave the same on every machine culture.
            var culture = new System.Globalization.CultureInfo("en-US"); // 数値判定用のカルチャ情報


            // Stays empty when the mode is neither G1 nor G2; parsing then yields no grid entries
            // and an empty grid is still published with a confirmation.
            string[] lut = new string[] { };


            // リファレンスの各要素をまとめたRGBListを作る
            string refList = "";
            // Both lists are logged as flat comma-separated R,G,B triples, each followed by a
            // comma, including the last.
            foreach (RGBColorSpace item in viewRef)
            {
                refList = refList + item.Red.ToString() + "," + item.Green.ToString() + "," + item.Blue.ToString() + ",";
            }

            // テキストファイルに書き出し
            LogManager.GetCurrentClassLogger().Info("Reference: " + refList);


            // ターゲットの各要素をまとめたRGBListを作る
            string borList = "";
            foreach (RGBColorSpace item in viewBor)
            {
                borList = borList + item.Red.ToString() + "," + item.Green.ToString() + "," + item.Blue.ToString() + ",";
            }

            // テキストファイルに書き出し
            LogManager.GetCurrentClassLogger().Info("BeforeTarget: " + borList);


            // 重点色のインデックス番号の要素をまとめたICListを作る
            string iclist = "";
            // Indices are logged in list order: kept stored indices first, then any added from the
            // end of the list.
            for (int i = 0; i < ICindex.ToArray().Length; i++)
            {
                iclist = iclist + "" + ICindex[i] + ",";
            }

            // テキストファイルに書き出し
            LogManager.GetCurrentClassLogger().Info("ImportantColorIndex: " + iclist);


            // テキストファイルに書き出し
            LogManager.GetCurrentClassLogger().Info("Weight: " + weight.ToString());


            // G1 and G2 differ only in the generator call: G2 also receives the important-color
            // indices and the weight, which is NaN when the caller gives none.
            switch (mode)
            {
                case AlgorithmMode.G1:
                    try
                    {
                        // The first line of the generator's output is skipped as a header; every
                        // later line must split on single spaces into numbers under en-US rules,
                        // otherwise colorDifferenceError is shown and nothing is published.
                        lut = new LUTGenerator().Algorithm1(viewRef.ToArray(), viewBor.ToArray(), lutGenSize);

                        foreach (var line in ArrayTools.RemoveAt(lut, 0))
                        {
                            // ヘッダー行以外が全て数値になっているかを確認する
                            if (line.Split(' ').All(value => double.TryParse(value, culture, out var _)) == false)
                            {
                                next(new OnFailureAction { Message = new Message { Sentence = Resources.colorDifferenceError, MessageType = MessageType.Error } });
                                return;
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // Any exception from the generator or the check is logged by its message
                        // only and reported to the user as lutGenerateError.
                        LogManager.GetCurrentClassLogger().Error(e.Message);
                        next(new OnFailureAction { Message = new Message { Sentence = Resources.lutGenerateError, MessageType = MessageType.Error } }); // error:9
                        return;
                    }
                    break;

                case AlgorithmMode.G2:
                    try
                    {

                        // こちら補正を加えたアルゴリズムによるLUTの生成
                        lut = new LUTGenerator().Algorithm2(viewRef.ToArray(), viewBor.ToArray(), lutGenSize, ICindex.ToArray(), weight);

                        // Same header-skipping number check as for G1.
                        foreach (var line in ArrayTools.RemoveAt(lut, 0))
                        {
                            // ヘッダー行以外が全て数値になっているかを確認する
                            if (line.Split(' ').All(value => double.TryParse(value, culture, out var _)) == false)
                            {
                                next(new OnFailureAction { Message = new Message { Sentence = Resources.colorDifferenceError, MessageType = MessageType.Error } });
                                return;
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        LogManager.GetCurrentClassLogger().Error(e.Message);
                        next(new OnFailureAction { Message = new Message { Sentence = Resources.lutGenerateError, MessageType = MessageType.Error } }); // error:9
                        return;
                    }
                    break;

                default:
                    break;
            }


            // Lines are sorted by content rather than position: any line with a non-numeric token,
            // including an empty line, goes to the header, and all-numeric lines become grid
            // entries in their output order.
            string[] headerArray = lut.Where(value => value.Split(' ').Any(a => double.TryParse(a, culture, out var _) == false)).ToArray();
            string[] valuesArray = lut.Where(value => value.Split(' ').All(a => double.TryParse(a, culture, out var _))).ToArray();


            // LUTform型にして返す
            GridRGBData[] resultData = new GridRGBData[valuesArray.Length];

            // One grid entry per numeric line, so the grid length is whatever count of rows the
            // generator produced.
            for (int i = 0; i < resultData.Length; i++)
            {
                // Only the first three numbers of each row are used, as red, green and blue.
                var red = valuesArray[i].Split(' ').Select(value => double.Parse(value, culture)).ToArray()[0];
                var green = valuesArray[i].Split(' ').Select(value => double.Parse(value, culture)).ToArray()[1];
                var blue = valuesArray[i].Split(' ').Select(value => double.Parse(value, culture)).ToArray()[2];

                resultData[i] = new GridRGBData
                {
                    Red = red,
                    Green = green,
                    Blue = blue
                };
            }


            // Publishing starts only after a LUT has passed the checks; the lists sent are the
            // Take()-trimmed copies, not the inputs.
            next(new RGBListFetchedAction
            {
                Reference = viewRef,
                BeforeTarget = viewBor
            });
            // PrevCount is 0 when the 648 limit was exceeded, otherwise the current list's chart
            // count.
            next(new RectanglesCountFetchedAction
            {
                RectanglesCount = new RectanglesCount
                {
                    AllCount = allRectanglesCount,
                    PrevCount = nowRectanglesCount
                }
            });
            // Sends the final index list, including the entries added for the last colors.
            next(new ImportantColorsFetchedAction
            {
                ImportantColorIndex = ICindex
            });
            // Original and Edited receive the same array instance, so editing starts from the
            // generated grid.
            next(new LUTFileDataFetchedAction
            {
                Comment = headerArray,
                OriginalGridData = resultData,
                EditedGridData = resultData,
            });

            // Sent last as the success signal; it carries a message type but no Sentence.
            next(new OnConfirmedResultAction
            {
                Message = new Message
                {
                    MessageType = MessageType.Info
                }
            });
        }


        /// <summary>
        /// Applies the LUT to the pixels in simulateTargetRGB.OriginalPixels and hands back,
        /// through both ref parameters, a new Pbgra32 bitmap at 96 dpi with the old bitmap's pixel
        /// size and the RGBElement's stride. gridNum must be the cube root of lutGridData.Length,
        /// and image must be a BitmapSource on entry because only its size is read.
        /// </summary>
        private void CreateLUTImage(
            int gridNum,
            GridRGBData[] lutGridData, ref RGBElement simulateTargetRGB, ref ImageSource image)
        {
            // 好きなタイミングでルックアップテーブルをかませた時にデータが消えないように
            // 一度隔離するのも兼ねてBGRAのフォーマットでバイト配列に収めてる
            var lutBmp = CalcLutSim(
                simulateTargetRGB.OriginalPixels,
                gridNum,
                lutGridData,
                simulateTargetRGB.Element
            );

            // 適用後の画像とRGB配列を作成
            image = BitmapSource.Create(
                ((BitmapSource)image).PixelWidth,
                ((BitmapSource)image).PixelHeight,
                96, 96,
                PixelFormats.Pbgra32,
                null,
                lutBmp,
                simulateTargetRGB.Stride
            );


            // TakeRGBElement runs before OriginalPixels is replaced with the LUT output; the
            // channel arrays are then overwritten from that same output, so OriginalPixels and the
            // channel arrays all describe the converted image.
            simulateTargetRGB.TakeRGBElement();
            simulateTargetRGB.OriginalPixels = lutBmp;

            // RGBElementの各要素は元のビットマップデータの構成を変えないために正しい形式のまま返却する
            for (int i = 0; i < simulateTargetRGB.OriginalPixels.Length; i += 4)
            {
                // Channel arrays keep the BGRA layout: red sits at byte i + 2, green at i + 1 and
                // blue at i of each four-byte group, and the other bytes of each array are left
                // untouched.
                simulateTargetRGB.Red[i + 2] = lutBmp[i + 2]; // 保存して返す
                simulateTargetRGB.Green[i + 1] = lutBmp[i + 1];
                simulateTargetRGB.Blue[i] = lutBmp[i];
            }
        }


        /// <summary>
        /// Returns a new BGRA buffer of element bytes. Each parallel iteration converts one pixel
        /// starting at byte 4·i and writes only its own four bytes, so iterations never overlap.
        /// </summary>
        private byte[] CalcLutSim(
            byte[] originalPixels,
            int gridNum,
            GridRGBData[] lutGridData,
            int element)
        {
            // 返却用の領域
            byte[] lutBmp = new byte[element];

            // 1ピクセル毎の処理
            Parallel.For(0, (originalPixels.Length / 4), i => ApplyLUTtoTargetImage(lutBmp, originalPixels, gridNum, lutGridData, i * 4));

            return lutBmp;
        }


        /// <summary>
        /// Applies the LUT to the action's target pixels, averages each common chart rectangle of
        /// the result, stores those averages as the After or Edited target list according to
        /// targetState, and then runs ColorMatchingMiddleware.ShowDeltaE against the reference
        /// list. Returns the LUT-applied bitmap, or null when there are no rectangles.
        /// </summary>
        private BitmapSource LUTSimulateWindowExecute(
            Dispatcher next,
            List<RGBColorSpace> referenceRGBList,
            RGBElement simulateTargetRGB, ImageSource lutImage, RectangleControl[] commonRectanglesInfo, RectangleControl[] referenceRectanglesInfo,
            GridRGBData[] lutGridData,
            TargetImageState targetState,
            string logDirectory
            )
        {
            int gridNums;

            // 渡されたLUTファイルからグリッド数を計算する
            gridNums = (int)Math.Round(Math.Pow(lutGridData.Length, 1.0 / 3.0));

            // LUTファイルの適用画像を生成
            CreateLUTImage(gridNums, lutGridData, ref simulateTargetRGB, ref lutImage);


            // Checked after the conversion: with no rectangles there is nothing to average, so no
            // list and no ΔE are sent.
            if (commonRectanglesInfo == null || commonRectanglesInfo.Length == 0)
            {
                return null;
            }

            // RGBリストを保存しておく(リファレンス画像のチャート描画結果が後で必要になりそうだったので保存場所を分けておいた)
            List<RGBColorSpace> RGBDataList = SaveRGBList(lutImage, commonRectanglesInfo);

            // LUTシムレートが入る段階でAfterの実行か、EditedTargetの実行かで処理を分ける
            if (targetState == TargetImageState.After)
            {
                // Only the field matching targetState is set; with Before neither branch runs, and
                // ΔE below still receives the new averages.
                next(new RGBListFetchedAction
                {
                    AfterTarget = RGBDataList
                });
            }
            else if (targetState == TargetImageState.Edited)
            {
                next(new RGBListFetchedAction
                {
                    EditedTarget = RGBDataList
                });
            }

            // delta e 算出
            ColorMatchingMiddleware.ShowDeltaE(next, referenceRGBList, RGBDataList, targetState, logDirectory);

            return (BitmapSource)lutImage;
        }


        /// <summary>
        /// Redraws the three waveform panels from the stored source, the LUT-applied target and the
        /// stored target before the LUT; only the After panel depends on the action's LUT and
        /// pixels.
        /// </summary>
        private void WaveMonitorUpdateExecute(
          Dispatcher next,
          BitmapSource sourceImage,
          BitmapSource targetImage,
          RGBElement simulateTargetRGB,
          GridRGBData[] lutGridData,
          ImageSource lutApplidTargetImage,
          WaveMonitorMode waveMonitorMode)
        {
            int gridNums = (int)Math.Round(Math.Pow(lutGridData.Length, 1.0 / 3.0));


            // lutApplidTargetImage enters as the stored target, used only for its size, and leaves
            // as the LUT result.
            CreateLUTImage(gridNums, lutGridData, ref simulateTargetRGB, ref lutApplidTargetImage);


            // LUTファイルを適用した画像の情報を取る
            next(new WaveMonitorDataFetchedAction
            {
                WaveMonitorData = new InformationData
                {
                    Source = MakeWaveMonitorImage(sourceImage, waveMonitorMode),
                    After = MakeWaveMonitorImage((BitmapSource)lutApplidTargetImage, waveMonitorMode),
                    Before = MakeWaveMonitorImage(targetImage, waveMonitorMode),
                }
            });
        }


        /// <summary>
        /// Draws all three vectorscope panels. Overlap mode plots the chart-only pixels of the
        /// reference in green over those of the compared image in red; the other modes plot one
        /// image per panel and add a click marker when the matching flag is set.
        /// </summary>
        private InformationData VecScopeUpdateExecute(
            ColorMatchingData imageData,
            BitmapSource lutAppliedTargetImage,
            RectangleControl[] commonRectanglesInfo, RectangleControl[] referenceRectanglesInfo,
            VecScopeMode vecScopeMode,
            double vecScopeGain,
            ClickValueData clickValue,
            bool isReferencePointChecked,
            bool isTargetPointChecked
            )
        {
            InformationData vectorScopeData;

            if (vecScopeMode == VecScopeMode.Overlap)
            {
                // The Source panel passes the reference as both layers with its own rectangles, so
                // it shows the reference against itself.
                vectorScopeData = new InformationData
                {
                    Source = MakeVecScopeImage(
                        (BitmapSource)imageData.Source.Image,       // #49　ストアにある画像をキャストして持ってくるだけでは動作が期待したものにならない
                        (BitmapSource)imageData.Source.Image,       // #49　ソースをoverlapに渡すと意図した動作をする
                        referenceRectanglesInfo,
                        referenceRectanglesInfo,
                        vecScopeMode,
                        vecScopeGain
                    ),
                    Before = MakeVecScopeImage(
                        (BitmapSource)imageData.Source.Image,
                        (BitmapSource)imageData.Target.Image,
                        commonRectanglesInfo,
                        referenceRectanglesInfo,
                        vecScopeMode,
                        vecScopeGain),
                    After = MakeVecScopeImage(
                        (BitmapSource)imageData.Source.Image,
                        lutAppliedTargetImage,
                        commonRectanglesInfo,
                        referenceRectanglesInfo,
                        vecScopeMode,
                        vecScopeGain
                    )
                };
            }
            else
            {
                // Point modes: each panel plots one image with its own rectangles, and its marker
                // uses the color averaged at that panel's click point.
                vectorScopeData = new InformationData
                {
                    Source = MakeVecScopeImage(
                        (BitmapSource)imageData.Source.Image,
                        referenceRectanglesInfo,
                        clickValue.Source,
                        vecScopeMode,
                        vecScopeGain,
                        isReferencePointChecked
                    ),
                    Before = MakeVecScopeImage(
                        (BitmapSource)imageData.Target.Image,
                        commonRectanglesInfo,
                        clickValue.Before,
                        vecScopeMode,
                        vecScopeGain,
                        isTargetPointChecked
                    ),
                    After = MakeVecScopeImage(
                        lutAppliedTargetImage,
                        commonRectanglesInfo,
                        clickValue.After,
                        vecScopeMode,
                        vecScopeGain,
                        isTargetPointChecked
                    ),
                };
            }

            return vectorScopeData;
        }


        /// <summary>
        /// Rebuilds only the panel named by vecScopeMode, in the drawing style selectVecScopeMode,
        /// and copies the others from vecScopeData. An Overlap panel rebuilds all three overlap
        /// scopes and any other panel mode rebuilds all three point scopes.
        /// </summary>
        private InformationData VecScopeUpdateClickExecute(
            ColorMatchingData imageData,
            BitmapSource lutAppliedTargetImage,
            VecScopeMode vecScopeMode,
            VecScopeMode selectVecScopeMode,
            double vecScopeGain,
            RectangleControl[] commonRectanglesInfo, RectangleControl[] referenceRectanglesInfo,
            InformationData vecScopeData,
            ClickValueData clickValue,
            bool isPointChecked
            )
        {
            InformationData vectorScopeData;

            switch (vecScopeMode)
            {
                case VecScopeMode.PointReference:
                    // A reference click redraws only Source; Before and After keep the images
                    // already stored.
                    vectorScopeData = new InformationData
                    {
                        Source = MakeVecScopeImage(
                            (BitmapSource)imageData.Source.Image,
                            referenceRectanglesInfo,
                            clickValue.Source,
                            selectVecScopeMode,
                            vecScopeGain,
                            isPointChecked
                        ),
                        Before = vecScopeData.Before,
                        After = vecScopeData.After
                    };
                    break;

                case VecScopeMode.PointTarget:
                case VecScopeMode.PointOriginalTarget:
                    // Both target modes redraw Before and After together, since the two panels
                    // share one pick point.
                    vectorScopeData = new InformationData
                    {
                        Source = vecScopeData.Source,
                        Before = MakeVecScopeImage(
                            (BitmapSource)imageData.Target.Image,
                            commonRectanglesInfo,
                            clickValue.Before,
                            selectVecScopeMode,
                            vecScopeGain,
                            isPointChecked
                        ),
                        After = MakeVecScopeImage(
                            lutAppliedTargetImage,
                            commonRectanglesInfo,
                            clickValue.After,
                            selectVecScopeMode,
                            vecScopeGain,
                            isPointChecked
                        ),
                    };
                    break;

                case VecScopeMode.Overlap:
                    // Overlap rebuilds all three scopes in the selected style; only the Overlap
                    // style colors the two layers red and green, any other style draws both in
                    // white.
                    vectorScopeData = new InformationData
                    {
                        Source = MakeVecScopeImage(
                            (BitmapSource)imageData.Source.Image,
                            (BitmapSource)imageData.Source.Image,
                            referenceRectanglesInfo,
                            referenceRectanglesInfo,
                            selectVecScopeMode,
                            vecScopeGain
                        ),
                        Before = MakeVecScopeImage(
                            (BitmapSource)imageData.Source.Image,
                            (BitmapSource)imageData.Target.Image,
                            commonRectanglesInfo,
                            referenceRectanglesInfo,
                            selectVecScopeMode,
                            vecScopeGain
                        ),
                        After = MakeVecScopeImage(
                            (BitmapSource)imageData.Source.Image,
                            lutAppliedTargetImage,
                            commonRectanglesInfo,
                            referenceRectanglesInfo,
                            selectVecScopeMode,
                            vecScopeGain
                        )
                    };
                    break;

                default:
                    // Any other panel mode rebuilds all three point-style scopes with the selected
                    // style.
                    vectorScopeData = new InformationData
                    {
                        Source = MakeVecScopeImage(
                            (BitmapSource)imageData.Source.Image,
                            referenceRectanglesInfo,
                            clickValue.Source,
                            selectVecScopeMode,
                            vecScopeGain,
                            isPointChecked
                        ),
                        Before = MakeVecScopeImage(
                            (BitmapSource)imageData.Target.Image,
                            commonRectanglesInfo,
                            clickValue.Source,
                            selectVecScopeMode,
                            vecScopeGain,
                            isPointChecked
                        ),
                        After = MakeVecScopeImage(
                            lutAppliedTargetImage,
                            commonRectanglesInfo,
                            clickValue.Source,
                            selectVecScopeMode,
                            vecScopeGain,
                            isPointChecked
                        )
                    };
                    break;
            }

            return vectorScopeData;
        }



        /// <summary>
        /// WaveMonitorの元画像を生成
        /// </summary>
        private InformationImage MakeWaveMonitorImage(
            BitmapSource image,
            WaveMonitorMode waveMonitorMode)
        {
            //各画像をWPFからOpenCVのデータに変換
            var inputBitmapImage = new FormatConvertedBitmap(image, PixelFormats.Pbgra32, null, 0.0);
            // Converted to Pbgra32 first so the pixels fit an 8-bit four-channel Mat, in B, G, R,
            // A order.
            var inputImageConv = new OpenCvSharp.Mat(inputBitmapImage.PixelHeight, inputBitmapImage.PixelWidth, MatType.CV_8UC4);
            // ToMat copies the converted pixels into the preallocated Mat of the same height and
            // width.
            inputBitmapImage.ToMat(inputImageConv);


            //変換した画像とサイズ information
            var resizeSize = new OpenCvSharp.Size(640, 360);
            Mat inputImageResize = new OpenCvSharp.Mat(640, 360, MatType.CV_8UC4); //input
            // Resized to 640 wide and 360 high (OpenCvSharp.Size takes width first), so the graph
            // gets one column per resized column whatever the source resolution.
            OpenCvSharp.Cv2.Resize(inputImageConv, inputImageResize, resizeSize);


            //各画像を描くグラフ用の黒背景用紙を作る
            OpenCvSharp.Mat<OpenCvSharp.Vec3b> imageBackGround = new Mat<Vec3b>(256, 640, Scalar.Black);
            // The graph is 256 rows by 640 columns: one row per 8-bit level, with level 0 on row
            // 255, and one column per resized input column.
            DrawSignalLevel(inputImageResize, imageBackGround, waveMonitorMode);
            // Grid lines and labels are drawn after the trace, so they sit on top of it.
            DrawLineAndText(imageBackGround);


            //出力用
            Mat outImageBGR = new Mat(360, 640, MatType.CV_8UC3);
            // Stretched to 360 rows for display, so each level spans about 1.4 pixel rows.
            OpenCvSharp.Cv2.Resize(imageBackGround, outImageBGR, resizeSize);
            // ToBitmapSource converts the three-channel BGR graph for WPF before it is wrapped.
            BitmapSource outputImage = outImageBGR.ToBitmapSource();


            //出力用の画像を作る
            return CreateInformationImage(outputImage);
        }


        /// <summary>
        /// モードに応じて画像処理する関数
        /// </summary>
        private void DrawSignalLevel(Mat inputImageResize, Mat imageBackGround, WaveMonitorMode waveMonitorMode)
        {
            //配列の作成
            var additionLevelY = new int[imageBackGround.Height, imageBackGround.Width];
            // One hit counter per graph cell and per channel, so the three parade traces and the
            // luma trace keep separate densities.
            var additionLevelR = new int[imageBackGround.Height, imageBackGround.Width];
            var additionLevelG = new int[imageBackGround.Height, imageBackGround.Width];
            var additionLevelB = new int[imageBackGround.Height, imageBackGround.Width];


            //各ピクセルの光度をRGBに変換して各ピクセルに点を打つ
            Parallel.For(0, inputImageResize.Height, y =>
            {
                Parallel.For(0, inputImageResize.Width, x =>
                {
                    // Vec4b from the Pbgra32 Mat is B, G, R, A, so index 2 is red and index 0 is
                    // blue.
                    var pixel = inputImageResize.Get<Vec4b>(y, x);


                    // Y系
                    // 人間の目への反応を理論的に算出して画素値の実数を求める
                    double yLevel = 0.2126 * pixel[2] + 0.7152 * pixel[1] + 0.0722 * pixel[0];



                    // 実際に配列に画素値を代入して、変数内に変換後の光度情報を持たせている
                    if (waveMonitorMode == WaveMonitorMode.Y)
                    {
                        // Luma uses the BT.709 weights: R 200, G 100, B 50 gives 42.52 + 71.52 +
                        // 3.61 = 117.65, plotted at level 118.
                        DrawSignalLevelCore(imageBackGround, x, (int)Math.Round(yLevel), additionLevelY, WaveMonitorDrawColor.Y);
                    }

                    if (waveMonitorMode == WaveMonitorMode.RGB)
                    {
                        // RGB mode draws a parade: each channel is squeezed into its own third of
                        // the width by DrawSignalLevelCore.
                        DrawSignalLevelCore(imageBackGround, x, pixel[2], additionLevelR, WaveMonitorDrawColor.Red);
                        DrawSignalLevelCore(imageBackGround, x, pixel[1], additionLevelG, WaveMonitorDrawColor.Green);
                        DrawSignalLevelCore(imageBackGround, x, pixel[0], additionLevelB, WaveMonitorDrawColor.Blue);
                    }
                });
            });
        }


        /// <summary>
        /// 各要素に光度情報を持たせる
        /// </summary>
        private void DrawSignalLevelCore(Mat image, int xPosi, int pxTone, int[,] additionLevel, WaveMonitorDrawColor colorSelect)
        {
            int left;
            int posi;

            // Picks the horizontal band: Y spans the full width at column x, while red, green and
            // blue each take a third starting at 0, Width/3 and 2·Width/3, with x divided by 3. On
            // the 640-wide graph x = 300 lands at column 100 for red, 313 for green and 526 for
            // blue.
            switch (colorSelect)
            {
                case WaveMonitorDrawColor.Red:
                    left = 0;
                    posi = xPosi / 3;
                    break;

                case WaveMonitorDrawColor.Green:
                    left = image.Width / 3;
                    posi = xPosi / 3;
                    break;

                case WaveMonitorDrawColor.Blue:
                    left = image.Width * 2 / 3;
                    posi = xPosi / 3;
                    break;

                case WaveMonitorDrawColor.Y:
                    left = 0;
                    posi = xPosi;
                    break;
                default:
                    left = 0;
                    posi = xPosi;
                    break;
            }


            // 各ピクセルに画素値を設定
            var point = new OpenCvSharp.Point(left + posi, image.Height - pxTone - 1);

            // 各ピクセル上（heightの中で、上から探索）の光度情報を足す
            additionLevel[image.Height - 1 - pxTone, posi] = additionLevel[image.Height - 1 - pxTone, posi] + 20;

            // 算出した光度情報を参照
            int addieveLevel = additionLevel[image.Height - 1 - pxTone, posi];

            // 光度情報通りに色を付ける
            Scalar scalarBlueEntity = new Scalar(0, 0, addieveLevel);
            Scalar scalarGreenEntity = new Scalar(0, addieveLevel, 0);
            Scalar scalarRedEntity = new Scalar(addieveLevel, 0, 0);
            Scalar scalarWhiteEntity = new Scalar(addieveLevel, addieveLevel, addieveLevel);


            Scalar scalarWaveMonitor;
            // Brightness grows by 20 for each pixel landing on the same cell, counted per band
            // column (posi) and level row: one hit gives 20 and thirteen give 260, which the 8-bit
            // graph saturates at 255. OpenCV scalars are B, G, R, so Scalar(0, 0, v) lights red
            // for the Red band and Scalar(v, 0, 0) lights blue for the Blue band.
            switch (colorSelect)
            {
                case WaveMonitorDrawColor.Red:
                    scalarWaveMonitor = scalarBlueEntity;
                    break;

                case WaveMonitorDrawColor.Green:
                    scalarWaveMonitor = scalarGreenEntity;
                    break;

                case WaveMonitorDrawColor.Blue:
                    scalarWaveMonitor = scalarRedEntity;
                    break;

                case WaveMonitorDrawColor.Y:
                    scalarWaveMonitor = scalarWhiteEntity;
                    break;

                default:
                    scalarWaveMonitor = scalarWhiteEntity;
                    break;
            }


            // A rectangle from a point to itself sets just that pixel, at row Height − 1 − level.
            OpenCvSharp.Cv2.Rectangle(image, point, point, scalarWaveMonitor);
        }


        /// <summary>
        /// グラフに罫線と補助テキストを記述する関数
        /// </summary>
        private void DrawLineAndText(Mat imageBackGround)
        {
            // 変数初期化
            int[] startPointX = new int[11];
            int[] startPointY = new int[11];
            int[] finPointX = new int[11];
            int[] finPointY = new int[11];
            // Grid lines are mid-gray, labels below are white.
            Scalar scalerWhiteLine = new Scalar(128, 128, 128);


            // 線の分割数を通知する
            for (int i = 0; i < 11; i++)
            {
                startPointX[i] = 0;                           //最初の点X座標
                // Eleven lines at y = (int)(25.5·i): 0, 25, 51, 76, 102, 127, 153, 178, 204, 229
                // and 255, splitting the 256 levels into ten steps.
                startPointY[i] = (int)(25.5 * i);             //最初の点Y座標
                finPointX[i] = imageBackGround.Width - 1;     //終わりの点X座標
                finPointY[i] = (int)(25.5 * i);               //終わりの点Y座標
            }


            // 罫線の描画
            for (int i = 0; i < 11; i++)
            {
                //線の始点と終点を通知する
                OpenCvSharp.Point pointStart = new OpenCvSharp.Point(startPointX[i], startPointY[i]);
                OpenCvSharp.Point pointFin = new OpenCvSharp.Point(finPointX[i], finPointY[i]);


                //row11分割で線を描く
                OpenCvSharp.Cv2.Line(imageBackGround, pointStart, pointFin, scalerWhiteLine);
            }


            // テキストと出現位置を作る
            string[] signalLevelCharacter = { "100", "90", "80", "70", "60", "50", "40", "30", "20", "10", "0" };
            // Labels run from 100 at the top to 0 at the bottom, so each grid line marks a tenth
            // of the 0–255 range.
            int[] characterYPosition = new int[signalLevelCharacter.Length];

            for (int i = 0; i < signalLevelCharacter.Length; i++)
            {
                // 一番上と一番下だけは細かい調整をしてる(誤差が出るため)
                if (i == 0)
                {
                    // PutText places text above its origin, so the top label moves down to y = 10
                    // to stay inside the image and the bottom one sits at 252 instead of 255.
                    characterYPosition[i] = 10;
                }
                else if (i == 10)
                {
                    characterYPosition[i] = 252;
                }
                else
                {
                    characterYPosition[i] = (int)(25.5 * i);
                }
            }

            // テキストに色を付ける
            Scalar strColor = new Scalar(255, 255, 255);


            // RGBに出現位置に従ってテキストを記述
            Parallel.For(0, signalLevelCharacter.Length, i =>
            {
                // Each label starts at x = 0, at the height of its grid line, drawn at scale 0.3.
                OpenCvSharp.Point pointCharactor = new OpenCvSharp.Point(0, characterYPosition[i]);
                OpenCvSharp.Cv2.PutText(imageBackGround, signalLevelCharacter[i], pointCharactor, HersheyFonts.HersheySimplex, 0.3, strColor, 1, LineTypes.Link8);
            });
        }


        /// <summary>
        /// 白い罫線を描くときに使う
        /// </summary>
        private void DrawLine(Mat imageBackGround)
        {
            // 変数初期化
            int[] startPointX = new int[11];
            // Draws the same eleven gray lines as DrawLineAndText, without labels.
            int[] startPointY = new int[11];
            int[] finPointX = new int[11];
            int[] finPointY = new int[11];
            Scalar scalerWhiteLine = new Scalar(128, 128, 128);


            // 線の分割数を通知する
            for (int i = 0; i < 11; i++)
            {
                startPointX[i] = 0;                           //最初の点X座標
                startPointY[i] = (int)(25.5 * i);             //最初の点Y座標
                finPointX[i] = imageBackGround.Width - 1;     //終わりの点X座標
                finPointY[i] = (int)(25.5 * i);               //終わりの点Y座標
            }


            // 罫線の描画
            for (int i = 0; i < 11; i++)
            {
                //線の始点と終点を通知する
                OpenCvSharp.Point pointStart = new OpenCvSharp.Point(startPointX[i], startPointY[i]);
                OpenCvSharp.Point pointFin = new OpenCvSharp.Point(finPointX[i], finPointY[i]);


                //row11分割で線を描く
                OpenCvSharp.Cv2.Line(imageBackGround, pointStart, pointFin, scalerWhiteLine);
            }
        }


        /// <summary>
        /// グラフに補助テキストを記述する関数
        /// </summary>
        private void DrawText(Mat imageBackGround)
        {
            // テキストと出現位置を作る
            string[] signalLevelCharacter = { "100", "90", "80", "70", "60", "50", "40", "30", "20", "10", "0" };
            // Same labels and positions as in DrawLineAndText, drawn without grid lines.
            int[] characterYPosition = new int[signalLevelCharacter.Length];

            for (int i = 0; i < signalLevelCharacter.Length; i++)
            {
                // 一番上と一番下だけは細かい調整をしてる(誤差が出るため)
                if (i == 0)
                {
                    characterYPosition[i] = 10;
                }
                else if (i == 10)
                {
                    characterYPosition[i] = 252;
                }
                else
                {
                    characterYPosition[i] = (int)(25.5 * i);
                }
            }

            // テキストに色を付ける
            Scalar strColor = new Scalar(255, 255, 255);


            // RGBに出現位置に従ってテキストを記述
            Parallel.For(0, signalLevelCharacter.Length, i =>
            {
                OpenCvSharp.Point pointCharactor = new OpenCvSharp.Point(0, characterYPosition[i]);
                OpenCvSharp.Cv2.PutText(imageBackGround, signalLevelCharacter[i], pointCharactor, HersheyFonts.HersheySimplex, 0.3, strColor, 1, LineTypes.Link8);
            });
        }


        /// <summary>
        /// Maps the scale setting to the factor multiplied into Cb and Cr: X1 gives 1, X3 gives 3,
        /// X5 gives 5, anything else 1. A higher gain pushes every point outward, spreading weak
        /// colors while strong ones leave the 360-pixel scope.
        /// </summary>
        double MakeVecScopeGain(VecScopeScale vecScopeScale)
        {
            double vecScopeGain;

            switch (vecScopeScale)
            {
                case VecScopeScale.X1:
                    vecScopeGain = 1;
                    break;

                case VecScopeScale.X3:
                    vecScopeGain = 3;
                    break;

                case VecScopeScale.X5:
                    vecScopeGain = 5;
                    break;

                default:
                    vecScopeGain = 1;
                    break;
            }

            return vecScopeGain;
        }


        /// <summary>
        /// Averages the image around the point with ColorMatchingMiddleware.CalcAveragePixelValue
        /// and copies the channels unchanged into a GridRGBData for the vectorscope marker.
        /// </summary>
        private GridRGBData ConvPointColorValue(
            ColorMatchingImage image, System.Drawing.Point point)
        {
            var data = ColorMatchingMiddleware
                .CalcAveragePixelValue(image, point);

            return ConvPointData(data);
        }


        VecScopeMode DecVecScopeMode(int selectVecScopeModeIndex)
        {
            VecScopeMode selectVecScopeMode;

            switch (selectVecScopeModeIndex)
            {
                case 0:
                    selectVecScopeMode = VecScopeMode.Normal;
                    break;

                case 1:
                    selectVecScopeMode = VecScopeMode.ColorChart;
                    break;

                case 2:
                    selectVecScopeMode = VecScopeMode.Overlap;
                    break;

                default:
                    selectVecScopeMode = VecScopeMode.Normal;
                    break;
            }

            return selectVecScopeMode;
        }


        /// <summary>
        /// VecScopeの元画像を生成
        /// </summary>
        private InformationImage MakeVecScopeImage(
            BitmapSource image, RectangleControl[] rectanglesInfo,
            GridRGBData gridRGB, VecScopeMode vecScopeMode, double vecScopeGain, bool pointCheckFlg)
        {
            // 各画像をWPFからOpenCVのデータに変換
            var inputBitmapImage = new FormatConvertedBitmap(image, PixelFormats.Pbgra32, null, 0.0);
            var inputImageConv = new Mat(inputBitmapImage.PixelHeight, inputBitmapImage.PixelWidth, MatType.CV_8UC4);
            inputBitmapImage.ToMat(inputImageConv);

            // チャートオンリーの画像の生成
            var chartOnlyImage = new Mat(inputBitmapImage.PixelHeight, inputBitmapImage.PixelWidth, MatType.CV_8UC4);
            // Only ColorChart mode fills this with the chart-only copy, in which pixels outside
            // the rectangles carry alpha 128 so DrawVecScope skips them; every other mode plots
            // all pixels of the resized image.
            if (vecScopeMode == VecScopeMode.ColorChart) // ColorChartの時だけ生成処理実行
            {
                // MakeChartOnlyImage receives the Pbgra32 conversion, matching its four-channel
                // buffer.
                chartOnlyImage = MakeChartOnlyImage(inputBitmapImage, rectanglesInfo);
            }

            // 変換した画像とサイズ information
            var inputImageResize = new Mat(360, 640, MatType.CV_8UC4);
            // Every mode plots a fixed 640×360 copy, so the number of plotted points, and with it
            // the brightness, does not depend on the source resolution.
            var resizeSize = new OpenCvSharp.Size(640, 360);

            // ColorChartOnlyのときにサイズ変更
            Cv2.Resize((vecScopeMode == VecScopeMode.ColorChart ? chartOnlyImage : inputImageConv), inputImageResize, resizeSize);


            // 描画する場所横幅
            int centerXWidth = 180;
            // 描画する場所縦幅
            int centerYHeight = 180;
            // 半径
            int radius = centerYHeight - 10;

            // 背景
            var background = new Mat<Vec3b>(360, 360, Scalar.Black);

            //描画物
            DrawBackgroudLine(background, centerXWidth, centerYHeight, radius, vecScopeGain);

            // 重ね合わせ
            var imageBackGround = background.Clone();

            // 画像
            DrawVecScope(inputImageResize, centerXWidth, centerYHeight, radius, imageBackGround, vecScopeMode, vecScopeGain, false);

            // 描画物と画像の重ね合わせ
            Cv2.AddWeighted(imageBackGround, 1.0, background, 0.4, 0.0, imageBackGround); //(背景1.0の描画物0.4で加算しreturn)

            // ポイントの描画
            if (pointCheckFlg)
            {
                // The graticule was already in the clone, so the AddWeighted above adds it again
                // at 0.4, brightening the lines to 1.4× with saturation at 255, while points
                // plotted on black keep their value. The red cross is drawn after that blend and
                // is not changed by it.
                imageBackGround = DrawVecPosition(imageBackGround, gridRGB, centerXWidth, centerYHeight, radius, vecScopeGain);
            }

            // WPFで使える画像に変換
            BitmapSource outputImage = imageBackGround.ToBitmapSource();

            // 出力用の画像を作る
            return CreateInformationImage(outputImage);
        }


        /// <summary>
        /// overlap時にリファレンスのチャートとターゲットのチャートを重ねた画像を生成
        /// </summary>
        private InformationImage MakeVecScopeImage(
            BitmapSource image, BitmapSource overlapImage,
            RectangleControl[] commonRectanglesInfo, RectangleControl[] referenceRectanglesInfo,
            VecScopeMode vecScopeMode, double vecScopeGain
        )
        {
            // 各画像をWPFからOpenCVのデータに変換
            var inputBitmapImage = new FormatConvertedBitmap(image, PixelFormats.Pbgra32, null, 0.0);
            var inputImageConv = new Mat(inputBitmapImage.PixelHeight, inputBitmapImage.PixelWidth, MatType.CV_8UC4);
            inputBitmapImage.ToMat(inputImageConv);
            // Both layers are cut down to chart pixels: the first image with
            // referenceRectanglesInfo and the second with commonRectanglesInfo, since chart
            // positions differ between the two images.
            var inputImageChartOnly = MakeChartOnlyImage(inputBitmapImage, referenceRectanglesInfo);

            // beforeとafter用の画像変換
            var overlapBitmapImage = new FormatConvertedBitmap(overlapImage, PixelFormats.Pbgra32, null, 0.0);
            var overlapImageChartOnly = MakeChartOnlyImage(overlapBitmapImage, commonRectanglesInfo);

            // 変換した画像とサイズ information
            var inputImageResize = new Mat(360, 640, MatType.CV_8UC4);
            var overlapImageResize = new Mat(360, 640, MatType.CV_8UC4);
            var resizeSize = new OpenCvSharp.Size(640, 360);

            // Both are resized to 640×360 regardless of their original sizes, so cut-outs from
            // images of different sizes are plotted at the same point count.
            Cv2.Resize(inputImageChartOnly, inputImageResize, resizeSize);
            Cv2.Resize(overlapImageChartOnly, overlapImageResize, resizeSize); // beforeとafter用


            // 描画する場所横幅
            int centerXWidth = 180;
            // 描画する場所縦幅
            int centerYHeight = 180;
            // 半径
            int radius = centerYHeight - 10;

            // 背景
            var background = new Mat<Vec3b>(360, 360, Scalar.Black);

            //描画物
            DrawBackgroudLine(background, centerXWidth, centerYHeight, radius, vecScopeGain);

            // 重ね合わせ
            var imageBackGround = background.Clone();

            // 画像
            DrawVecScope(overlapImageResize, centerXWidth, centerYHeight, radius, imageBackGround, vecScopeMode, vecScopeGain, true);
            // The second image is plotted first in red and the first image after it in green, so
            // where both land on one spot the green dot is drawn last. Each call has its own level
            // array, so the two densities never add up.
            DrawVecScope(inputImageResize, centerXWidth, centerYHeight, radius, imageBackGround, vecScopeMode, vecScopeGain, false);

            // 描画物と画像の重ね合わせ
            Cv2.AddWeighted(imageBackGround, 1.0, background, 0.4, 0.0, imageBackGround); //(背景1.0の描画物0.4で加算しreturn)


            // WPFで使える画像に変換
            BitmapSource outputImage = imageBackGround.ToBitmapSource();


            // 出力用の画像を作る
            return CreateInformationImage(outputImage);
        }


        /// <summary>
        /// チャートだけの画像を作って返す(矩形以外は透明化した状態)
        /// </summary>
        private Mat MakeChartOnlyImage(BitmapSource image, RectangleControl[] rectanglesInfo)
        {
            // 各チャートの四隅の座標を数値へ
            int[] rectLeftTopPointX = rectanglesInfo.Select(a => a.CenterPoint.X - a.RectangleWidth / 2).ToArray(); //左上
            // Rectangle bounds from center and size with integer halving, inclusive at both ends:
            // center X 100 with width 21 gives columns 90 to 110, and width 20 gives the same 90
            // to 110.
            int[] rectRightTopPointX = rectanglesInfo.Select(a => a.CenterPoint.X + a.RectangleWidth / 2).ToArray();  //右上

            int[] rectLeftTopPointY = rectanglesInfo.Select(a => a.CenterPoint.Y - a.RectangleHeight / 2).ToArray();     //左上
            int[] rectLeftBottomPointY = rectanglesInfo.Select(a => a.CenterPoint.Y + a.RectangleHeight / 2).ToArray();  //左下


            // 各画像をWPFからOpenCVのデータに変換
            var inputImageConvToMat = new Mat(image.PixelHeight, image.PixelWidth, MatType.CV_8UC4);
            // image must already be four-channel, as the Pbgra32 FormatConvertedBitmap that
            // callers pass is, to fit the CV_8UC4 Mat.
            image.ToMat(inputImageConvToMat);


            // チャートオンリーの画像を生成
            var chartOnlyMatImage = new Mat(image.PixelHeight, image.PixelWidth, MatType.CV_8UC4);

            int imageWidth = image.PixelWidth;
            int imageHeight = image.PixelHeight;

            Parallel.For(0, imageHeight, y =>
            {
                // Nested parallel loops over rows and columns; each iteration writes only its own
                // pixel of chartOnlyMatImage.
                Parallel.For(0, imageWidth, x =>
                {
                    // 画素値を透過に書き込む
                    Vec4b chartOnlyPixelValue = new Vec4b { Item0 = 0, Item1 = 0, Item2 = 0, Item3 = 128 };

                    // チャートの矩形内にあるピクセルだけ元画像の画素値を使う
                    for (int i = 0; i < rectanglesInfo.Length; i++)
                    {
                        // The first rectangle containing the pixel wins and the search stops.
                        // Pixels outside every rectangle keep (0, 0, 0, 128), where alpha 128 is
                        // the mark DrawVecScope uses to skip them.
                        if ((x >= rectLeftTopPointX[i] && x <= rectRightTopPointX[i]) && (y >= rectLeftTopPointY[i] && y <= rectLeftBottomPointY[i]))
                        {
                            // そのピクセルに対応したRGB
                            chartOnlyPixelValue = inputImageConvToMat.Get<Vec4b>(y, x);
                            break;
                        }
                    }
                    chartOnlyMatImage.Set(y, x, chartOnlyPixelValue);
                });
            });


            return chartOnlyMatImage;
        }


        /// <summary>
        /// 背景の罫線を引く
        /// </summary>
        void DrawBackgroudLine(
            Mat image,                  //　背景の画像
            int centerXWidth,           //　中央座標X
            int centerYHeight,          //　中央座標Y
            int radius,                 //　線の長さ
            double vecScopeGain         //　倍率
        )
        {
            // 背景の線（太）
            Parallel.ForEach(Enumerable.Range(0, 4).Select(n => n * 360 / 4), i =>
            {
                // 半径内の座標を取得
                OpenCvSharp.Point backgroundBolderPoint = CalcBackGroudLinePoint(centerXWidth, centerYHeight, i * Math.PI / 180, radius);
                // 背景線を引く
                OpenCvSharp.Cv2.Line(
                    image,
                    centerXWidth, centerYHeight,
                    backgroundBolderPoint.X, backgroundBolderPoint.Y,
                    Scalar.DimGray,
                    1,
                    LineTypes.AntiAlias
                );


                // 半径内の座標を取得( + 33度することで中央の線の間に入る)
                backgroundBolderPoint = CalcBackGroudLinePoint(centerXWidth, centerYHeight, (i + 33) * Math.PI / 180, radius * 1.1);
                // 背景線を引く
                OpenCvSharp.Cv2.Line(
                    image,
                    centerXWidth, centerYHeight,
                    backgroundBolderPoint.X, backgroundBolderPoint.Y,
                    Scalar.DimGray,
                    1,
                    LineTypes.AntiAlias
                );
            });

            // ターゲットポイントの描画
            //色の初期化
            RGBColorSpace[] bgr = new RGBColorSpace[]{
                    new RGBColorSpace(){ Red = 1, Green = 0, Blue = 1 },
                    new RGBColorSpace(){ Red = 1, Green = 0, Blue = 0 },
                    new RGBColorSpace(){ Red = 1, Green = 1, Blue = 0 },
                    new RGBColorSpace(){ Red = 0, Green = 1, Blue = 0 },
                    new RGBColorSpace(){ Red = 0, Green = 1, Blue = 1 },
                    new RGBColorSpace(){ Red = 0, Green = 0, Blue = 1 }
                };
            // The graticule above has axes at 0°, 90°, 180° and 270° to radius 170 and four more
            // at 33°, 123°, 213° and 303° to radius 187 (1.1 × 170). These hue angles equal
            // atan2(Cr, Cb) of each unit color in degrees, e.g. red gives atan2(0.5, −0.114572) ≈
            // 102.90°, and they follow the order of bgr and element, magenta first.
            double[] angle = { 49.68, 102.90, 174.76, 229.68, 282.91, 354.76 };                    //色相
            // The names double as keys in DecVectorColor and in DrawTargetPoint's label offsets,
            // so renaming one means changing all three places.
            string[] element = new string[] { "MG", "R", "YL", "G", "CY", "B" };                   //色名


            //円周方向に各色の方位線を引いている
            Parallel.For(0, element.Length, i =>
            {
                // Target boxes use the same CbCr formula and gain as the plotted pixels, so the
                // box of a primary moves outward with the gain exactly as a pixel of that color
                // does.
                DrawTargetPoint(image, centerXWidth, centerYHeight, radius, bgr[i], angle[i], element[i], vecScopeGain);
            });
        }

        /// <summary>
        /// ベクトルスコープの背景の線の終了座標
        /// </summary>
        OpenCvSharp.Point CalcBackGroudLinePoint(
            int centerXWidth, int centerYHeight, double theta, double radius
        )
        {
            // 中心X座標
            //背景の線をベクトルスコープの形に合わせてうまいこと描くための計算
            double resultX = centerXWidth + radius * Math.Cos(theta);
            // 中心Y座標
            double resultY = centerYHeight - radius * Math.Sin(theta);

            // Angle in radians, counterclockwise from the +x axis; y is subtracted because image
            // rows grow downward. With center (180, 180), θ = 90° and radius 170 the point is
            // (180, 10). Both coordinates are rounded half away from zero.
            return new OpenCvSharp.Point(Math.Round(resultX, MidpointRounding.AwayFromZero), Math.Round(resultY, MidpointRounding.AwayFromZero));
        }


        /// <summary>
        /// ベクトルスコープ計算用 RGBをCbCrに変換する
        /// </summary>
        (double Cb, double Cr, double Norm, double Max) CalcRGBToCbCr(RGBColorSpace bgr, double vecScopeGain)
        {
            // Cb
            double Cb = (-0.114572 * bgr.Red - 0.385428 * bgr.Green + 0.5 * bgr.Blue) * vecScopeGain;
            // Cr
            double Cr = (0.5 * bgr.Red - 0.454153 * bgr.Green - 0.045847 * bgr.Blue) * vecScopeGain;
            // CbCrの平方根
            double Norm = Math.Sqrt(Math.Pow(Cb, 2) + Math.Pow(Cr, 2));
            // 最大値
            // 青 など B => { Cb = 0.5, Cr = -0.045847 }

            // かけるべき倍率の算出に使用
            // RGBをCbCrで表示した時の最大値
            //青→Cb:0.5,Cr:-0.045847、赤→Cb:-0.114572,Cr:0.5、黄→Cb:0.385428,Cr:0.454153
            double Max = Math.Sqrt(Math.Pow(0.5, 2) + Math.Pow(0.5, 2)) / 1.3;

            // Cb and Cr are the BT.709 color-difference weights applied to 0–1 inputs and then
            // multiplied by the gain. Max does not depend on the color: √(0.5² + 0.5²) / 1.3 ≈
            // 0.5439, so a norm of that size maps to the full radius. Pure red at gain 1 gives Cb
            // = −0.114572, Cr = 0.5, Norm ≈ 0.5130 and a ratio of about 0.943, i.e. 160 pixels at
            // radius 170.
            return (Cb, Cr, Norm, Max);
        }


        /// <summary>
        /// ベクトルスコープのポイント追加計算
        /// </summary>
        private void DrawVecScope(
            Mat inputImageResize,
            int centerXWidth, int centerYHeight, int radius,
            Mat<Vec3b> imageBackGround,
            VecScopeMode vecScopeMode, double vecScopeGain, bool isDrawOverlapImage)
        {

            // ベクトルスコープの描画量を管理(入力画像と同一のサイズ)
            double[,] vecScopeDrawLevel = new double[inputImageResize.Height, inputImageResize.Width];
            // Point color: white ("Y") unless the mode is Overlap, where the overlap layer is red
            // ("R") and the other layer green ("G").
            string selColor = "Y";

            if (vecScopeMode == VecScopeMode.Overlap)
            {
                if (isDrawOverlapImage)
                {
                    selColor = "R";
                }
                else
                {
                    selColor = "G";
                }
            }

            // 描画薄くするよ
            double pixelAdd = (vecScopeMode == VecScopeMode.ColorChart || vecScopeMode == VecScopeMode.Overlap) ? 0.3 : 0.08;

            // 各ピクセルを探索
            for (int y = 0; y < inputImageResize.Height; y++)
            {
                // Each plotted pixel adds pixelAdd to the level at its scope position and is drawn
                // at level × 255: in Normal mode 0.08 per hit means 13 hits reach 1.04 and
                // saturate, while ColorChart and Overlap add 0.3, so 4 hits saturate. Pixels whose
                // alpha is exactly 128 are skipped as chart-only padding. The loops run
                // sequentially, so one thread updates the level array.
                for (int x = 0; x < inputImageResize.Width; x++)
                {
                    // 入力画像の各ピクセルのRGB値を取得
                    var pixel = inputImageResize.Get<Vec4b>(y, x);

                    //念のための非表示ピクセル(透過)確認
                    if (pixel[3] != 128)
                    {
                        // RGBのColorSpace型の準備
                        RGBColorSpace bgr = new RGBColorSpace
                        {
                            Blue = pixel[0] / 255d,
                            Green = pixel[1] / 255d,
                            Red = pixel[2] / 255d
                        };


                        // ベクトルスコープの描画座標を算出
                        OpenCvSharp.Point vecScopePoint = Rgb2Point(
                            centerXWidth, centerYHeight, radius,
                            bgr, vecScopeGain
                        );


                        // 実際にベクトルスコープ上にポイントを打つ
                        double addVecScopePixel = pixelAdd;


                        // 描画座標が飛んだ場所に行っている場合、0,0に飛ばし、描画量を0にして影響がないようにする
                        if ((vecScopePoint.X >= 359 || vecScopePoint.X < 0 || vecScopePoint.Y >= 359 || vecScopePoint.Y < 0))
                        {
                            // Points at x or y of 359 or more, or below 0, are sent to (0, 0) with
                            // zero weight, so they add nothing to the level there. Pure red at
                            // gain 3 lands about 481 pixels from the center and is dropped this
                            // way.
                            vecScopePoint.X = 0;
                            vecScopePoint.Y = 0;
                            addVecScopePixel = 0;
                        }


                        // ベクトルスコープのポイントを描画
                        DrawVecScopeCore(vecScopePoint, vecScopeDrawLevel, addVecScopePixel, 255, imageBackGround, selColor);
                    }
                }
            }
        }


        /// <summary>
        /// 描画ポイントの計算部分
        /// </summary>
        private void DrawVecScopeCore(
          OpenCvSharp.Point point, double[,] vecScopeDrawLevel, double addPixelLevel, int signalToneMax, Mat<Vec3b> vecScopeImage, string selColor
        )
        {
            // 座標ごとに集まるポイントの描画量を加算する
            vecScopeDrawLevel[point.Y, point.X] = vecScopeDrawLevel[point.Y, point.X] + addPixelLevel;

            // ポイントを打った密度で描画ポイント光らせるよ
            double addVecScopeLevel = vecScopeDrawLevel[point.Y, point.X] * signalToneMax;


            // 描画ポイントの色
            Scalar scalarWhiteEntity = new Scalar(addVecScopeLevel, addVecScopeLevel, addVecScopeLevel);
            Scalar scalarBlueEntity = new Scalar(0, 0, addVecScopeLevel);
            Scalar scalarGreenEntity = new Scalar(0, addVecScopeLevel, 0);

            Scalar selectPointColor;
            // In OpenCV's B, G, R order Scalar(0, 0, v) is red, so "R" draws red and "G" green;
            // any other key falls back to white. The dot is a filled circle of radius 1, redrawn
            // at the new total each time, so busier positions appear brighter.
            switch (selColor)
            {
                case "Y":
                    selectPointColor = scalarWhiteEntity;
                    break;
                case "R":
                    selectPointColor = scalarBlueEntity;
                    break;
                case "G":
                    selectPointColor = scalarGreenEntity;
                    break;

                default:
                    selectPointColor = scalarWhiteEntity;
                    break;
            }

            // ベクトルスコープにポイントを打つ
            OpenCvSharp.Cv2.Circle(vecScopeImage, point, 1, selectPointColor, -1, LineTypes.AntiAlias);
        }


        /// <summary>
        /// ベクトルスコープ計算用 RGBからベクトルスコープ上の座標を算出する
        /// </summary>
        OpenCvSharp.Point Rgb2Point(
            int centerXWidth, int centerYHeight, double radius,
            RGBColorSpace bgr, double vecScopeGain
        )
        {
            // RGBをCbCrに変換
            var (Cb, Cr, Norm, Max) = CalcRGBToCbCr(bgr, vecScopeGain);

            // atan2(Cr, Cb) puts +Cb to the right and +Cr upward once CalcBackGroudLinePoint flips
            // y. The distance is Norm / Max × radius with no cap, so high gains can carry points
            // past the 360-pixel canvas.
            double angle = Math.Atan2(Cr, Cb); //Radian

            double vecScopeGainRadius = Norm / Max * radius;

            // ベクトルスコープ上の指定位置の座標を算出して返す
            OpenCvSharp.Point vectorScopePosiPoint = CalcBackGroudLinePoint(centerXWidth, centerYHeight, angle, vecScopeGainRadius);

            return vectorScopePosiPoint;
        }


        /// <summary>
        /// ターゲットポイントの描画
        /// </summary>
        private void DrawTargetPoint(Mat image, int centerXWidth, int centerYHeight, int radius, RGBColorSpace bgr, double angle, String element, double vecScopeGain)
        {
            // RGBをCbCrに変換
            var (Cb, Cr, Norm, Max) = CalcRGBToCbCr(bgr, vecScopeGain);

            // 最大値に対する割合
            double someMath = Norm / Max;

            //色の色空間
            Scalar lineColor = DecVectorColor(element);

            //中心の円の割合
            double targetInArea = 0.0357 / Max;
            //ターゲット枠の外側の辺までの長さ
            double lineOutLength = radius * someMath * (1 - targetInArea / 2);
            //ターゲット枠の内側の辺までの長さ
            double lineInLength = radius * someMath * (1 + targetInArea / 2);

            //正方形の対角線を引く角度の調整
            double brefore = Math.Round(angle - 2.5, MidpointRounding.AwayFromZero);
            // The box spans the hue angle ±2.5°, rounded to whole degrees (red's 102.90 gives 100
            // and 105), and radially ±(0.0357 / Max) / 2 ≈ ±3.3% of the color's distance: for red
            // at gain 1, about 155.1 to 165.6 pixels.
            double after = Math.Round(angle + 2.5, MidpointRounding.AwayFromZero);

            //ターゲットで正方形の左側の辺を描く
            OpenCvSharp.Point lineOutPointStart = CalcBackGroudLinePoint(centerXWidth, centerYHeight, brefore * (Math.PI / 180), lineOutLength);
            OpenCvSharp.Point lineInPointStart = CalcBackGroudLinePoint(centerXWidth, centerYHeight, brefore * (Math.PI / 180), lineInLength);
            // Each side joins a near and a far corner at one angle; the other two sides join the
            // corners at equal distance with straight lines.
            Cv2.Line(image, lineOutPointStart, lineInPointStart, lineColor, 1, LineTypes.AntiAlias);

            //ターゲットで正方形の右側の辺を描く
            OpenCvSharp.Point lineOutPointFin = CalcBackGroudLinePoint(centerXWidth, centerYHeight, after * (Math.PI / 180), lineOutLength);
            OpenCvSharp.Point lineInPointFin = CalcBackGroudLinePoint(centerXWidth, centerYHeight, after * (Math.PI / 180), lineInLength);
            Cv2.Line(image, lineOutPointFin, lineInPointFin, lineColor, 1, LineTypes.AntiAlias);

            //ターゲットで正方形の上側の辺を描く
            Cv2.Line(image, lineOutPointStart, lineOutPointFin, lineColor, 1, LineTypes.AntiAlias);

            //ターゲットで正方形の下側の辺を描く
            Cv2.Line(image, lineInPointStart, lineInPointFin, lineColor, 1, LineTypes.AntiAlias);

            //文字位置
            double lineOutLengthLoop = radius * someMath;
            // The label is anchored at the box's center distance along the exact hue angle, before
            // the per-name offsets.
            OpenCvSharp.Point elementStartPoint = CalcBackGroudLinePoint(centerXWidth, centerYHeight, angle * (Math.PI / 180), lineOutLengthLoop);

            //色名ごとの位置調整
            if (element == "R")
            {
                // These offsets are fixed pixel amounts and do not scale with the radius or the
                // gain.
                elementStartPoint.X -= 24;
                elementStartPoint.Y += 27;
            }
            if (element == "MG")
            {
                elementStartPoint.X -= 40;
                elementStartPoint.Y += 14;
            }
            if (element == "B")
            {
                elementStartPoint.X -= 5;
                elementStartPoint.Y += 3;
            }
            if (element == "CY")
            {
                elementStartPoint.X -= 36;
                elementStartPoint.Y += 28;
            }
            if (element == "G")
            {
                elementStartPoint.X -= 21;
                elementStartPoint.Y += 6;
            }
            if (element == "YL")
            {
                elementStartPoint.X -= 10;
                elementStartPoint.Y += 2;
            }
            // The text origin is raised 18 pixels and the label is drawn at scale 0.6 in the box's
            // own color.
            Cv2.PutText(image, element, new OpenCvSharp.Point(elementStartPoint.X, elementStartPoint.Y - 18), HersheyFonts.HersheySimplex, 0.6, lineColor, 1, LineTypes.AntiAlias);
        }


        /// <summary>
        /// ターゲットの描画の色を決める
        /// </summary>
        private Scalar DecVectorColor(string element)
        {
            // Scalar.FromRgb takes R, G, B and stores them in OpenCV's B, G, R order, so these
            // colors draw as written; unknown names get light gray.
            Scalar lineColor;
            switch (element)
            {
                case "MG":
                    lineColor = Scalar.FromRgb(230, 0, 230);
                    break;
                case "R":
                    lineColor = Scalar.FromRgb(255, 37, 37);
                    break;
                case "YL":
                    lineColor = Scalar.FromRgb(204, 204, 0);
                    break;
                case "G":
                    lineColor = Scalar.FromRgb(42, 179, 24);
                    break;
                case "CY":
                    lineColor = Scalar.FromRgb(0, 204, 204);
                    break;

                case "B":
                    lineColor = Scalar.FromRgb(22, 88, 255);
                    break;

                default:
                    lineColor = Scalar.LightGray;
                    break;
            }

            return lineColor;
        }


        /// <summary>
        /// グリッドポイントの描画
        /// </summary>
        private Mat<Vec3b> DrawVecPosition(Mat<Vec3b> image, GridRGBData gridRGB, int centerXWidth, int centerYHeight, int radius, double vecScopeGain)
        {
            // gridRGB is mapped with the same Rgb2Point and gain as the plotted pixels, so the
            // cross marks where dots of that averaged color fall.
            RGBColorSpace colorSpace = new RGBColorSpace
            {
                Red = gridRGB.Red,
                Green = gridRGB.Green,
                Blue = gridRGB.Blue,
            };

            OpenCvSharp.Point plotPoint = Rgb2Point(centerXWidth, centerYHeight, radius, colorSpace, vecScopeGain);

            // ポイント打つ
            Scalar Red = new Scalar(0, 0, 255.0);

            // The cross is 21 pixels wide and 21 high, 3 pixels thick, in BGR red (0, 0, 255).
            OpenCvSharp.Point plotStart = new OpenCvSharp.Point(plotPoint.X - 10, plotPoint.Y);
            OpenCvSharp.Point plotFinish = new OpenCvSharp.Point(plotPoint.X + 10, plotPoint.Y);
            Cv2.Line(image, plotStart, plotFinish, Red, 3, LineTypes.Link8);

            OpenCvSharp.Point plotStart1 = new OpenCvSharp.Point(plotPoint.X, plotPoint.Y + 10);
            OpenCvSharp.Point plotFinish1 = new OpenCvSharp.Point(plotPoint.X, plotPoint.Y - 10);
            Cv2.Line(image, plotStart1, plotFinish1, Red, 3, LineTypes.Link8);

            // The same Mat is returned, so the caller's reassignment keeps the cross.
            return image;
        }


        private InformationImage CreateInformationImage(BitmapSource image)
        {
            // The RGBElement is built from a Pbgra32 conversion, so its bytes are B, G, R, A
            // whatever channel layout the Mat conversion produced.
            var rgbValue = new RGBElement(new FormatConvertedBitmap(image, PixelFormats.Pbgra32, null, 0.0));

            return new InformationImage
            {
                Image = image,
                RGBElement = rgbValue,
            };
        }


        private List<RGBColorSpace> SaveRGBList(ImageSource lutImage, IEnumerable<RectangleControl> rectanglesInfo)
        {
            // Reads the bitmap once into an RGBElement so every rectangle's average comes from the
            // LUT-applied pixels.
            var rgbElement = new RGBElement(
                new FormatConvertedBitmap((BitmapSource)lutImage, PixelFormats.Pbgra32, null, 0)
            );


            // Image and pixels are paired in a ColorMatchingImage, the form CalcAveragePixelValue
            // takes.
            var targetInformation = new ColorMatchingImage
            {
                Image = lutImage,
                RGBElement = rgbElement
            };


            List<RGBColorSpace> RGBAverageList = new List<RGBColorSpace>(); // チャート毎のRGB平均値のリスト

            // 各チャートのRGB平均値をリストにしていく
            foreach (var rectangleInfo in rectanglesInfo)
            {
                var average = ColorMatchingMiddleware
                    .CalcAveragePixelValue(targetInformation, rectangleInfo);

                // Each channel average is multiplied by 65535 before it is stored, one entry per
                // rectangle in the order of rectanglesInfo.
                RGBAverageList.Add(new RGBColorSpace
                {
                    Red = average.Red * 65535,
                    Green = average.Green * 65535,
                    Blue = average.Blue * 65535,
                });
            }


            return RGBAverageList;
        }


        private void ApplyLUTtoTargetImage(
            byte[] lutBmp,
            byte[] originalPixels, int gridNum, GridRGBData[] lutGridData,
            int index
        )
        {
            // Gain 1 and offset 0 leave the byte values unchanged before scaling.
            var segmentGainParam = 1;
            var offsetGainParam = 0;


            // 値を0-1に ** gridNum
            GridRGBData originalRGB = new GridRGBData
            {
                // BGRA並びなのでRはindex + 2
                Red = ((segmentGainParam * originalPixels[index + 2] + offsetGainParam) / (double)255) * (gridNum - 1),

                // Gはindex + 1
                Green = ((segmentGainParam * originalPixels[index + 1] + offsetGainParam) / (double)255) * (gridNum - 1),

                // Bはindex + 0
                Blue = ((segmentGainParam * originalPixels[index] + offsetGainParam) / (double)255) * (gridNum - 1)
            };


            // Each byte is scaled to grid units and split into a cell index and a fraction: with
            // 33 points, 128 → 128 / 255 × 32 ≈ 16.063, index 16 and fraction 0.063; 255 → 32.0,
            // index 32 and fraction 0, where TetrahedralInterpolation clamps the +1 neighbor back
            // to 32.
            GridRGBData decimalPart = new GridRGBData
            {
                // 小数点下値の計算
                Red = originalRGB.Red - Math.Floor(originalRGB.Red),
                Green = originalRGB.Green - Math.Floor(originalRGB.Green),
                Blue = originalRGB.Blue - Math.Floor(originalRGB.Blue)
            };

            // Convert.ToInt16 of the floored value gives the lower corner of the cell on each
            // axis.
            GridRGBIndex gridIndex = new GridRGBIndex
            {
                // グリッドインデックスの計算
                RedIndex = Convert.ToInt16(Math.Floor(originalRGB.Red)),
                GreenIndex = Convert.ToInt16(Math.Floor(originalRGB.Green)),
                BlueIndex = Convert.ToInt16(Math.Floor(originalRGB.Blue))
            };


            // Interpolation returns grid units, the LUT's 0–1 values times gridNum − 1. Dividing
            // by gridNum − 1 and multiplying by 255 below brings them back to bytes, so an
            // identity LUT maps 128 back to 128.
            GridRGBData result = TetrahedralInterpolation(gridNum, lutGridData, decimalPart, gridIndex);


            // [0-1]を[grid-1]に戻してから、255段階に戻す
            result.Red = (result.Red / (gridNum - 1)) * 255;
            result.Green = (result.Green / (gridNum - 1)) * 255;
            result.Blue = (result.Blue / (gridNum - 1)) * 255;


            // 255段階より大きい値は、255にする
            result.Red = result.Red > 255 ? 255 : result.Red;
            // Only values above 255 are clipped here; Convert.ToByte below rounds each channel to
            // the nearest integer, and alpha is copied from the source pixel.
            result.Green = result.Green > 255 ? 255 : result.Green;
            result.Blue = result.Blue > 255 ? 255 : result.Blue;


            // BGRAの並びで書き込む
            // A
            lutBmp[index + 3] = originalPixels[index + 3];
            // R
            lutBmp[index + 2] = Convert.ToByte(result.Red);
            // G
            lutBmp[index + 1] = Convert.ToByte(result.Green);
            // B
            lutBmp[index] = Convert.ToByte(result.Blue);
        }


        private IAction SelectLUTGridExecute(GridRGBData[] gridData, PixelPickedAction pp)
        {
            // Finds the grid point around the before-color whose stored output is closest to the
            // picked after-color, then reads that point's current value.
            GridRGBIndex movedGridRGBIndex = TakeGridToFenceOfPixel(gridData, pp.BeforeColorValue, pp.AfterColorValue);



            // round()は丸め処理 floatで誤差で4.99999とかになりかねないから四捨五入に含ませてる
            int gridNum = (int)Math.Round(Math.Pow(gridData.Length, (1.0 / 3.0)));

            // gridIndex[0] + gridIndex[1] * gridSize + gridIndex[2] * gridSize * gridSize -> だから各軸毎に何番目か分かるのな
            int gridCalcResult = movedGridRGBIndex.RedIndex + movedGridRGBIndex.GreenIndex * gridNum + movedGridRGBIndex.BlueIndex * gridNum * gridNum;

            // Flat index R + G·n + B·n²: with n = 33 the point (1, 2, 3) is entry 1 + 66 + 3267 =
            // 3334.
            double Rdata = gridData[gridCalcResult].Red;
            double Gdata = gridData[gridCalcResult].Green;
            double Bdata = gridData[gridCalcResult].Blue;



            return new GridFetchedAction
            {
                RGBIndex = movedGridRGBIndex,
                RGBData = new GridRGBData
                {
                    Red = Rdata,
                    Green = Gdata,
                    Blue = Bdata,
                }
            };
        }


        /// <summary>
        /// Treats both colors as 0–1 values. The before-color fixes the grid cell; among its eight
        /// corners the one whose LUT output is nearest, by Euclidean distance, to the after-color
        /// is returned, and on a tie the earlier corner in the list stays because the comparison is
        /// strict.
        /// </summary>
        private GridRGBIndex TakeGridToFenceOfPixel(GridRGBData[] lutGridData, GridRGBData originalPixel, GridRGBData lutSimulatedPixel)
        {
            // 32^3で32768だとリストが収まるので、外部から渡される要素は32768個だと分かる
            // round()は丸め処理 floatで誤差で4.99999とかになりかねないから四捨五入に含ませてる
            int gridNum = (int)Math.Round(Math.Pow(lutGridData.Length, (1.0 / 3.0)));

            // The cell index is clamped to gridNum − 2 so the +1 corners stay inside the grid:
            // with 33 points red 0.5 gives 16, and red 1.0 gives 32, clamped to 31, so its corners
            // are 31 and 32.
            int RIndex = (int)(Math.Floor(originalPixel.Red * (gridNum - 1)));
            if (RIndex >= gridNum - 1) RIndex = gridNum - 2;
            int GIndex = (int)(Math.Floor(originalPixel.Green * (gridNum - 1)));
            if (GIndex >= gridNum - 1) GIndex = gridNum - 2;
            int BIndex = (int)(Math.Floor(originalPixel.Blue * (gridNum - 1)));
            if (BIndex >= gridNum - 1) BIndex = gridNum - 2;

            // 周囲8個のグリッドポイント
            GridRGBIndex[] gridIndex = new GridRGBIndex[]{
                new GridRGBIndex
                {
                    RedIndex = RIndex, GreenIndex = GIndex,  BlueIndex = BIndex
                },

                new GridRGBIndex
                {
                    RedIndex = RIndex,  GreenIndex = GIndex, BlueIndex = BIndex + 1
                },

                new GridRGBIndex
                {
                    RedIndex = RIndex,  GreenIndex = GIndex + 1,  BlueIndex = BIndex + 1
                },

                new GridRGBIndex
                {
                    RedIndex = RIndex, GreenIndex = GIndex + 1, BlueIndex = BIndex
                },



                new GridRGBIndex
                {
                    RedIndex = RIndex + 1, GreenIndex = GIndex, BlueIndex = BIndex
                },

                new GridRGBIndex
                {
                    RedIndex = RIndex + 1, GreenIndex = GIndex, BlueIndex = BIndex + 1
                },

                new GridRGBIndex
                {
                    RedIndex = RIndex + 1, GreenIndex = GIndex + 1, BlueIndex = BIndex + 1
                },

                new GridRGBIndex
                {
                    RedIndex = RIndex + 1, GreenIndex = GIndex + 1, BlueIndex = BIndex
                }
            };



            // Starts at the first corner with −1 as a marker, so the first computed distance
            // always replaces it.
            GridRGBIndex result = gridIndex[0];
            double euclid = -1;

            foreach (var item in gridIndex)
            {
                // Same flat indexing as everywhere in this class.
                GridRGBData gridItems = lutGridData[item.RedIndex + item.GreenIndex * gridNum + item.BlueIndex * gridNum * gridNum];

                double Rval = gridItems.Red - lutSimulatedPixel.Red;
                double Gval = gridItems.Green - lutSimulatedPixel.Green;
                double Bval = gridItems.Blue - lutSimulatedPixel.Blue;

                // グリッドポイントの1つ1つから引数のLUT適用後のピクセルを引いて、ユークリッド距離を出してる
                double euclidTemp = Math.Sqrt(Math.Pow(Rval, 2.0) + Math.Pow(Gval, 2.0) + Math.Pow(Bval, 2.0));

                // 算出の最初の1回、またはグリッドポイントと引数のLUT適用後のピクセルの距離の方が小さかったら
                if (euclid < 0 || euclidTemp < euclid)
                {
                    //  返却用の最小座標（=引数のLUTグリッドの位置情報）を入れておく
                    result = item;
                    // 比較値を入れた
                    euclid = euclidTemp;
                }
            }


            return result;
        }


        /// <summary>
        /// Marks the target pixels whose interpolation touches any grid point within
        /// effectedAroundParamLevel·√3 of the moved point, in grid index units, and grades them by
        /// distance from it into a gray image where brighter means closer.
        /// </summary>
        private IAction ShowEditedLUTVariationCommandExecute(
            ColorMatchingImage targetImage,
            GridRGBIndex movedGridRGBIndex,
            GridRGBData[] beforeGridData,
            int effectedAroundParamLevel)
        {
            // round()は丸め処理 floatで誤差で4.99999とかになりかねないから四捨五入に含ませてる
            int gridNum = (int)Math.Round(Math.Pow(beforeGridData.Length, (double)1 / 3));


            // The first list holds every point inside the radius; the second holds the farthest of
            // those that do not lie on the grid's outer faces.
            var (affectedGridIndexList, nonAffectedGridIndexList) = CalcAffectedGridIndex(movedGridRGBIndex, gridNum, effectedAroundParamLevel);


            // 最遠半径を算出
            double maxRadiusValue = 0;
            // For each farthest point one more step is taken away from the moved point on every
            // axis (equal indices step −1), and the largest resulting distance is the grading
            // radius. With n = 33, moved point (16, 16, 16) and level 1, the farthest points are
            // the corners of the 15–17 block at √3, stepping gives points such as (18, 18, 18),
            // and the radius is √12 ≈ 3.46. An empty list leaves the radius at 0.
            foreach (var gridIndex in nonAffectedGridIndexList)
            {
                int Rsign = gridIndex.RedIndex > movedGridRGBIndex.RedIndex ? 1 : -1;
                int Gsign = gridIndex.GreenIndex > movedGridRGBIndex.GreenIndex ? 1 : -1;
                int Bsign = gridIndex.BlueIndex > movedGridRGBIndex.BlueIndex ? 1 : -1;

                maxRadiusValue = Math.Max(CalcEuclideanDistance(movedGridRGBIndex, new GridRGBIndex { RedIndex = gridIndex.RedIndex + Rsign, GreenIndex = gridIndex.GreenIndex + Gsign, BlueIndex = gridIndex.BlueIndex + Bsign }), maxRadiusValue);
            }


            // LUTグリッドから必要な範囲を切り出す
            var confirmedRate = new List<double>();
            // Both lists grow together, one entry per marked pixel, and are read by position in
            // CreateEditedLUTVariationImage.
            var AffectedPixelIndexes = new List<int>();
            // Bounding box of the affected points widened by one on each side, used as a quick
            // filter before the tetrahedron test: 14 to 18 on every axis in the example above. The
            // moved point lies at distance 0, so the list is never empty for a level of 0 or more
            // and Min has values to work on.
            int RMin = affectedGridIndexList.Min(value => value.RedIndex) - 1;
            int GMin = affectedGridIndexList.Min(value => value.GreenIndex) - 1;
            int BMin = affectedGridIndexList.Min(value => value.BlueIndex) - 1;

            int RMax = affectedGridIndexList.Max(value => value.RedIndex) + 1;
            int GMax = affectedGridIndexList.Max(value => value.GreenIndex) + 1;
            int BMax = affectedGridIndexList.Max(value => value.BlueIndex) + 1;


            var m = new GridRGBIndexComparer();
            // Sorted with the same comparer that BinarySearch uses below; BinarySearch needs that
            // order.
            affectedGridIndexList.Sort(m);   // 実装したComapreメソッドを使ってList<T>のソート能力を拡張させている


            // Steps through the target's original BGRA bytes four at a time; i is each pixel's
            // byte offset and is what gets stored for the map.
            for (int i = 0; i < targetImage.RGBElement.OriginalPixels.Length; i += 4)
            {
                // Pixel bytes converted to grid units as in ApplyLUTtoTargetImage, but without
                // splitting off the fraction.
                var RpixVal = targetImage.RGBElement.OriginalPixels[i + 2] / (double)255 * (gridNum - 1);
                var GpixVal = targetImage.RGBElement.OriginalPixels[i + 1] / (double)255 * (gridNum - 1);
                var BpixVal = targetImage.RGBElement.OriginalPixels[i] / (double)255 * (gridNum - 1);


                // 探索している画素値が、影響範囲のグリッドポイントの範囲内にあるか
                if (RpixVal < RMin || RpixVal > RMax || GpixVal < GMin || GpixVal > GMax || BpixVal < BMin || BpixVal > BMax)
                {
                    continue;
                }


                bool isMatch = true;
                // If any of the four vertices of the pixel's tetrahedron is an affected point,
                // isMatch turns false and the pixel is recorded.
                var tetrahedronIndexes = CalcTetrahedronVertexes(gridNum, RpixVal, GpixVal, BpixVal); // 画素値に該当する四面体の頂点のリスト
                foreach (var tetIndex in tetrahedronIndexes)
                {
                    // List<T>.BinarySearch が行えるのは実装したComapreメソッドがあるから、出来る事
                    if (affectedGridIndexList.BinarySearch(tetIndex, m) >= 0)
                    {
                        isMatch = false;
                        break;
                    }
                }
                // 影響を受けた率を計算、今回の場合は、最遠から何％グリッドポイントから近い箇所か、で判定してる
                if (!isMatch)
                {
                    // Grade is 1 − distance / radius: in the example, a pixel exactly at the moved
                    // point gets 1 and one at distance √3 ≈ 1.73 gets 1 − 1.73 / 3.46 = 0.5.
                    confirmedRate.Add(1 - (CalcEuclideanDistance(movedGridRGBIndex.RedIndex, movedGridRGBIndex.GreenIndex, movedGridRGBIndex.BlueIndex, RpixVal, GpixVal, BpixVal) / maxRadiusValue));
                    AffectedPixelIndexes.Add(i);
                }
            }


            var variationImage = CreateEditedLUTVariationImage(targetImage, confirmedRate, AffectedPixelIndexes);


            return new EditedLUTVariationImageFetchedAction
            {
                VariationImage = variationImage
            };
        }


        /// <summary>
        /// Renders a 20×20 a*b* patch at the clamped lightness and returns it frozen. Columns run
        /// along a* and rows along b*, each step being a tenth of the a* or b* of a saturated
        /// reference color.
        /// </summary>
        private IAction CreateLabColorCircleExecute(double luminance)
        {
            // Lightness is clamped to the 0–100 range before use.
            if (luminance > 100)
            {
                luminance = 100;
            }
            else if (luminance < 0)
            {
                luminance = 0;
            }


            // 色空間の設定を生成する
            ColorSpaceData setting = new ColorSpaceData();


            // 作る円の大きさを設定
            WriteableBitmap colorCircle = new WriteableBitmap(20, 20, 96, 96, PixelFormats.Rgb24, null);


            // The buffer holds 20 rows at the bitmap's own stride, three bytes per pixel in R, G,
            // B order.
            int stride = colorCircle.BackBufferStride;
            var pixels = new byte[20 * stride];


            // a*の+符号でMaxの時のRGBを設定して、CieLab空間からRGB空間にしたときのオフセット値を生成
            double aPlusOffset = CalcPrecision
                .RGBtoLab(new RGBColorSpace { Red = 65535, Green = 0, Blue = 65535 }, new ColorSpaceData()).A / 10;
            // a*の-符号でMaxの時のRGBを設定して、CieLab空間からRGB空間にしたときのオフセット値を生成
            double aMinusOffset = CalcPrecision
                .RGBtoLab(new RGBColorSpace { Red = 0, Green = 65535, Blue = 0 }, new ColorSpaceData()).A / 10;


            // b*の+符号でMaxの時のRGBを設定して、CieLab空間からRGB空間にしたときのオフセット値を生成
            double bPlusOffset = CalcPrecision
                .RGBtoLab(new RGBColorSpace { Red = 65535, Green = 65535, Blue = 0 }, new ColorSpaceData()).B / 10;
            // b*の-符号でMaxの時のRGBを設定して、CieLab空間からRGB空間にしたときのオフセット値を生成
            double bMinusOffset = CalcPrecision
                .RGBtoLab(new RGBColorSpace { Red = 0, Green = 0, Blue = 65535 }, new ColorSpaceData()).B / 10;


            // 行ごとの処理(20はimage作成時に指定したピクセル数)
            Parallel.For(0, 20, y =>
            {
                // 列ごとの処理(20はimage作成時に指定したピクセル数)
                for (int x = 0; x < 20; x++)
                {
                    double aOffset;
                    double bOffset;


                    // a*の-側と+側で使うオフセットを切り替える
                    if (x <= 10)
                    {
                        // Columns 0 to 10 use the green-derived step times 10 − x, so column 0
                        // reaches green's full a* and column 10 gives 0; columns 11 to 19 use the
                        // magenta-derived step times x − 10, so column 19 reaches 90% of magenta's
                        // a*. Rows do the same for b*: row 0 is yellow's b*, row 10 zero and row
                        // 19 90% of blue's.
                        aOffset = (10 - x) * aMinusOffset;
                    }
                    else
                    {
                        aOffset = (x - 10) * aPlusOffset;
                    }


                    // b*の+側と-側で使うオフセットを切り替える
                    if (y <= 10)
                    {
                        bOffset = (10 - y) * bPlusOffset;
                    }
                    else
                    {
                        bOffset = (y - 10) * bMinusOffset;
                    }


                    // 一次元のバイト配列の中のピクセル位置(RGB24なので1ピクセル3byte)
                    int i = (y * stride) + x * 3;


                    // Lab色空間からRGB色空間に変換して全ピクセルに格納
                    RGBColorSpace ll = CalcPrecision
                        .LabtoRGB(new LabColorSpace { L = luminance, A = aOffset, B = bOffset },
                        setting.ColorGamut, setting.ColorTemperature, setting.Gamma, setting.Luminance);


                    // LabtoRGB's channels are multiplied by 255 and Convert.ToByte rounds them.
                    pixels[i] = Convert.ToByte(ll.Red * 255);
                    pixels[i + 1] = Convert.ToByte(ll.Green * 255);
                    pixels[i + 2] = Convert.ToByte(ll.Blue * 255);
                }
            });
            // Written in one call after the parallel loop, in which each row task filled only its
            // own bytes.
            colorCircle.WritePixels(new Int32Rect(0, 0, 20, 20), pixels, stride, 0);


            // 描画のfreeze
            colorCircle.Freeze();


            // The bitmap was frozen above, so it can be read from threads other than the one that
            // created it.
            return new LabColorCircleFetchedAction
            {
                LabColorCircle = colorCircle
            };
        }


        /// <summary>
        /// Moves one grid point to the clicked value and applies the same shift, scaled down
        /// linearly with index distance, to every point within effectedAroundParamLevel·√3,
        /// clamping the results to 0–1. Works on a clone of beforeGridData and returns both arrays,
        /// with beforeGridData as Original.
        /// </summary>
        private IAction ApplyingGridCommandExecute(
            GridRGBIndex movedGridRGBIndex,
            GridRGBData beforeMovedGridValue,
            GridRGBData[] beforeGridData,
            ApplyingGridClickedAction agc)
        {
            // round()は丸め処理 floatで誤差で4.99999とかになりかねないから四捨五入に含ませてる
            int gridNum = (int)Math.Round(Math.Pow(beforeGridData.GetLength(0), (double)1 / 3));


            // 移動後のグリッドの値
            GridRGBData mouseMove = agc.GridValue;

            // The level is in grid steps; the reach below is level·√3, the diagonal of a cube of
            // that size, so level 1 covers the 3×3×3 block around the point.
            int effectedAroundParamLevel = agc.AroundParamLevel;

            // 移動後の値を0-1の範囲に収める
            mouseMove.Red = mouseMove.Red > 1.0 ? 1.0 : mouseMove.Red;
            mouseMove.Red = mouseMove.Red < 0.0 ? 0.0 : mouseMove.Red;

            mouseMove.Green = mouseMove.Green > 1.0 ? 1.0 : mouseMove.Green;
            mouseMove.Green = mouseMove.Green < 0.0 ? 0.0 : mouseMove.Green;

            mouseMove.Blue = mouseMove.Blue > 1.0 ? 1.0 : mouseMove.Blue;
            mouseMove.Blue = mouseMove.Blue < 0.0 ? 0.0 : mouseMove.Blue;

            // 格子点の移動ベクトルを算出する
            double mouseMoveR = (mouseMove.Red - beforeMovedGridValue.Red);
            // The shift vector is the clamped target minus the moved point's current value: red
            // from 0.40 to 0.50 gives +0.10.
            double mouseMoveG = (mouseMove.Green - beforeMovedGridValue.Green);
            double mouseMoveB = (mouseMove.Blue - beforeMovedGridValue.Blue);


            // 配列の複製
            var result = (GridRGBData[])beforeGridData.Clone();


            // The clone starts with beforeGridData's entries, and only points in range are
            // replaced by new values.
            for (int i = 0; i < beforeGridData.Length; i++)
            {
                // 移動したグリッドポイントから、3次元空間距離として何個分離れてるかを算出する
                double Rmag = movedGridRGBIndex.RedIndex;
                double Gmag = movedGridRGBIndex.GreenIndex;
                double Bmag = movedGridRGBIndex.BlueIndex;

                // Flat index back to axes: with n = 33, entry 3334 gives R = 3334 % 33 = 1, G =
                // (3334 % 1089) / 33 = 2, B = 3334 / 1089 = 3.
                double Ridx = i % gridNum;
                double Gidx = i % (gridNum * gridNum) / gridNum;
                double Bidx = i / (gridNum * gridNum);

                // Scale is 1 − d / (level·√3): at level 2 a neighbor at distance 1 gets 1 − 1 /
                // 3.46 ≈ 0.71, so a +0.10 red move shifts it by about +0.071. At level 0 only the
                // moved point itself is in range and takes the full shift.
                double euclidDistance = CalcEuclideanDistance(Rmag, Gmag, Bmag, Ridx, Gidx, Bidx);


                // ユークリッド距離からどれだけLUTの値に影響を与えるかの影響範囲を算出する部分
                // 三次元の中心から一番遠い地点の三次元空間上の直線距離 * effecctedAroundParamLevelの値
                if (euclidDistance <= effectedAroundParamLevel * Math.Sqrt(3))
                {
                    // 距離に応じた倍率
                    double scale = effectedAroundParamLevel <= 0 ? 1.0 : (1 - (euclidDistance / (effectedAroundParamLevel * Math.Sqrt(3))));


                    // 倍率を掛けた移動ベクトルをLUT値に作用させている
                    GridRGBData convedValue = new GridRGBData
                    {
                        Red = (beforeGridData[i].Red + (scale * mouseMoveR)),
                        Green = (beforeGridData[i].Green + (scale * mouseMoveG)),
                        Blue = (beforeGridData[i].Blue + (scale * mouseMoveB))
                    };


                    // [0, 1] になるように正規化
                    convedValue.Red = convedValue.Red > 1.0 ? 1.0 : convedValue.Red;
                    // Each channel is clamped to 0–1 after the shift, so a point already at 1.0
                    // stays there under a positive move.
                    convedValue.Red = convedValue.Red < 0.0 ? 0.0 : convedValue.Red;

                    convedValue.Green = convedValue.Green > 1.0 ? 1.0 : convedValue.Green;
                    convedValue.Green = convedValue.Green < 0.0 ? 0.0 : convedValue.Green;

                    convedValue.Blue = convedValue.Blue > 1.0 ? 1.0 : convedValue.Blue;
                    convedValue.Blue = convedValue.Blue < 0.0 ? 0.0 : convedValue.Blue;

                    result[i] = convedValue;
                }
            }


            // Original is beforeGridData itself and Edited is the modified clone.
            return new LUTFileDataFetchedAction
            {
                Comment = null,
                OriginalGridData = beforeGridData,
                EditedGridData = result
            };
        }


        /// <summary>
        /// 2点間のユークリッド距離を計算する
        /// <param name="startGridIndex">始点</param>
        /// <param name="endGridIndex">終点</param>
        /// </summary>
        private double CalcEuclideanDistance(GridRGBIndex startGridIndex, GridRGBIndex endGridIndex)
        {
            // Null indices throw ArgumentException carrying the parameter name.
            if (startGridIndex == null) { throw new ArgumentException(nameof(startGridIndex)); }
            if (endGridIndex == null) { throw new ArgumentException(nameof(endGridIndex)); }


            // ユークリッド距離の計算
            return CalcEuclideanDistance(
                startGridIndex.RedIndex,
                startGridIndex.GreenIndex,
                startGridIndex.BlueIndex,

                endGridIndex.RedIndex,
                endGridIndex.GreenIndex,
                endGridIndex.BlueIndex
            );
        }


        /// <summary>
        /// 2点間のユークリッド距離を計算する(overload)
        /// </summary>
        private double CalcEuclideanDistance(
                double startRedIndex, double startGreenIndex, double startBlueIndex,
                double endRedIndex, double endGreenIndex, double endBlueIndex
            )
        {
            // ユークリッド距離の計算
            return Math.Sqrt((Math.Pow(startRedIndex - endRedIndex, 2.0)) + (Math.Pow(startGreenIndex - endGreenIndex, 2.0)) + Math.Pow(startBlueIndex - endBlueIndex, 2.0));
        }


        /// <summary>
        /// LUTグリッドデータから影響を及ぼすの座標と、影響を及ぼすの座標の中で最遠の座標を抽出する
        /// <param name="movedGridRGBIndex">移動先</param>
        /// </summary>
        private (List<GridRGBIndex>, List<GridRGBIndex>) CalcAffectedGridIndex(
            GridRGBIndex movedGridRGBIndex,
            int gridNum,
            int effectedAroundParamLevel
        )
        {
            // 影響があるとみなされるグリッドマップ
            List<GridRGBIndex> affectedGridMaps = new List<GridRGBIndex>();


            // 影響範囲の中で最遠のグリッドマップ
            List<GridRGBIndex> nonAffectedGridMaps = new List<GridRGBIndex>();


            // 対象のElementから最も遠いエレメントの値を記憶しておく
            double maxVariationLevel = 0;


            // 配置されてるグリッド全部分回す
            for (int i = 0; i < Math.Pow(gridNum, 3); i++)
            {
                // 通し番号からRGB各軸のインデックスを算出する
                GridRGBIndex index = new GridRGBIndex
                {
                    RedIndex = (i % gridNum),
                    GreenIndex = (i % ((int)Math.Pow(gridNum, 2)) / gridNum),
                    BlueIndex = (i / (gridNum * gridNum))
                };

                // ユークリッド距離を算出
                double euclidDistance = CalcEuclideanDistance(movedGridRGBIndex, index);

                // 影響範囲内になるかを算出
                if (euclidDistance <= effectedAroundParamLevel * Math.Sqrt(3))
                {
                    // Every point in the index-space ball around the moved point, including points
                    // on the grid's faces.
                    affectedGridMaps.Add(index);


                    // LUTの端に無いグリッドの中で最遠のものを記憶する
                    if (index.RedIndex < gridNum - 1 && index.GreenIndex < gridNum - 1 && index.BlueIndex < gridNum - 1 &&
                        index.RedIndex > 0 && index.GreenIndex > 0 && index.BlueIndex > 0)
                    {
                        // Only points strictly inside the grid, with no index at 0 or gridNum − 1,
                        // compete for farthest; ties at the current maximum are all kept, and a
                        // new maximum clears the list first.
                        if (euclidDistance > maxVariationLevel)
                        {
                            maxVariationLevel = euclidDistance;
                            nonAffectedGridMaps.Clear();
                            nonAffectedGridMaps.Add(index);
                        }
                        else if (euclidDistance == maxVariationLevel)
                        {
                            nonAffectedGridMaps.Add(index);
                        }
                    }
                }
            }


            // The second list can be empty when no inner point lies in range, for example at level
            // 0.
            return (affectedGridMaps, nonAffectedGridMaps);
        }


        /// <summary>
        /// Returns the four grid vertices of the tetrahedron for a point given in grid units: the
        /// floored corner, then three more chosen from the signs of the differences between the
        /// scaled channel values. The three region conditions do not overlap and together cover
        /// every case, so exactly one block runs and the list always holds four entries.
        /// </summary>
        private List<GridRGBIndex> CalcTetrahedronVertexes(int gridNum, double redIndex, double greenIndex, double blueIndex)
        {
            // The same sign tests and tie rules as in TetrahedralInterpolation: blue wins ties
            // with either channel, green wins ties with red.
            double B_G = blueIndex - greenIndex;
            double G_R = greenIndex - redIndex;
            double R_B = redIndex - blueIndex;


            GridRGBIndex a = new GridRGBIndex
            {
                // 切り捨てて手前のグリッドポイントにする
                RedIndex = (int)Math.Floor(redIndex),
                GreenIndex = (int)Math.Floor(greenIndex),
                BlueIndex = (int)Math.Floor(blueIndex)
            };


            // LUTグリッドの最大を超えないように、次のグリッドポイントのインデックスを作る
            int RedIndex1 = a.RedIndex + 1 > gridNum - 1 ? gridNum - 1 : a.RedIndex + 1;
            int GreenIndex1 = a.GreenIndex + 1 > gridNum - 1 ? gridNum - 1 : a.GreenIndex + 1;
            int BlueIndex1 = a.BlueIndex + 1 > gridNum - 1 ? gridNum - 1 : a.BlueIndex + 1;


            // 四面体の頂点のリスト
            List<GridRGBIndex> tetrahedronMaps = new List<GridRGBIndex>();

            // The floored corner comes first in the list.
            tetrahedronMaps.Add(a);


            // 青緑で作った三角形領域に入ったか判定する
            if (B_G >= 0 && R_B <= 0)
            {
                // 接続点のリストで四面体を完成するために必要な座標を展開
                tetrahedronMaps.Add(new GridRGBIndex
                {
                    RedIndex = a.RedIndex,
                    GreenIndex = a.GreenIndex,
                    BlueIndex = BlueIndex1
                });


                // G-Rの符号で判定し、接続点を追加
                if (G_R <= 0)
                {
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = GreenIndex1,
                        BlueIndex = BlueIndex1
                    });
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = a.GreenIndex,
                        BlueIndex = BlueIndex1
                    });

                }
                else
                {
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = a.RedIndex,
                        GreenIndex = GreenIndex1,
                        BlueIndex = BlueIndex1
                    });
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = GreenIndex1,
                        BlueIndex = BlueIndex1
                    });
                }
            }


            // 緑赤で作った三角形領域に入ったか判定する
            if (G_R >= 0 && B_G < 0)
            {
                // Green-largest region: the +G corner is added, then the far corner and one corner
                // decided by red against blue.
                tetrahedronMaps.Add(new GridRGBIndex
                {
                    RedIndex = a.RedIndex,
                    GreenIndex = GreenIndex1,
                    BlueIndex = a.BlueIndex
                });
                if (R_B >= 0)
                {
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = GreenIndex1,
                        BlueIndex = BlueIndex1
                    });
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = GreenIndex1,
                        BlueIndex = a.BlueIndex
                    });
                }
                else
                {
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = GreenIndex1,
                        BlueIndex = BlueIndex1
                    });
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = a.RedIndex,
                        GreenIndex = GreenIndex1,
                        BlueIndex = BlueIndex1
                    });
                }
            }


            // 赤青で作った三角形領域に入ったか判定する
            if (G_R < 0 && R_B > 0)
            {
                // Red-largest region: the +R corner is added, then the far corner and one corner
                // decided by blue against green.
                tetrahedronMaps.Add(new GridRGBIndex
                {
                    RedIndex = RedIndex1,
                    GreenIndex = a.GreenIndex,
                    BlueIndex = a.BlueIndex
                });
                if (B_G >= 0)
                {
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = GreenIndex1,
                        BlueIndex = BlueIndex1
                    });
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = a.GreenIndex,
                        BlueIndex = BlueIndex1
                    });
                }
                else
                {
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = GreenIndex1,
                        BlueIndex = BlueIndex1
                    });
                    tetrahedronMaps.Add(new GridRGBIndex
                    {
                        RedIndex = RedIndex1,
                        GreenIndex = GreenIndex1,
                        BlueIndex = a.BlueIndex
                    });
                }
            }


            return tetrahedronMaps;
        }


        /// <summary>
        /// グリッドポイント範囲を可視化した画像を作成
        /// </summary>
        private BitmapSource CreateEditedLUTVariationImage(
            ColorMatchingImage targetImage,
            List<double> affectedRate,
            List<int> affectedPixelIndex)
        {
            var targetImageSource = (BitmapSource)targetImage.Image;

            // The buffer matches the target's byte count. Every pixel starts black with alpha 255,
            // and marked pixels get gray rate × 255 in B, G and R, e.g. 0.5 → 127.5 → 128.
            var variationPixel = new byte[targetImage.RGBElement.OriginalPixels.Length];


            // アルファチャンネルだけ255を設定
            for (int i = 0; i < (targetImage.RGBElement.OriginalPixels.Length) / 4; i++)
            {
                variationPixel[i * 4 + 3] = 255;
            }


            // 影響度をBGRA = 4byteごとに書き込む
            for (int i = 0; i < affectedPixelIndex.Count; i++)
            {
                byte setValue = (byte)(int)Math.Round(affectedRate[i] * 255);
                // affectedPixelIndex holds byte offsets, so B, G and R of that pixel get the same
                // value while alpha stays 255.
                variationPixel[affectedPixelIndex[i]] = setValue;
                variationPixel[affectedPixelIndex[i] + 1] = setValue;
                variationPixel[affectedPixelIndex[i] + 2] = setValue;
            }


            // 準備した情報からマーキング情報を作る
            WriteableBitmap variationImage = new WriteableBitmap(targetImageSource);
            // The WriteableBitmap starts as a copy of the target, and WritePixels then overwrites
            // its full rectangle with the map using the RGBElement's stride.
            variationImage.WritePixels(
                                    new Int32Rect(0, 0, targetImageSource.PixelWidth, targetImageSource.PixelHeight),
                                    variationPixel,
                                    targetImage.RGBElement.Stride,
                                    0,
                                    0
            );


            return variationImage;
        }


        /// <summary>
        /// 指定した格子点の四面体補間を行う
        /// </summary>
        private GridRGBData TetrahedralInterpolation(int gridNum, GridRGBData[] lutGridData, GridRGBData decimalPart, GridRGBIndex gridIndex)
        {
            // 各軸毎に、+1 で次のグリッドポイントを参照し、最大値を超えたら最大値にする
            int RedIndex1 = gridIndex.RedIndex + 1 > gridNum - 1 ? gridNum - 1 : gridIndex.RedIndex + 1;
            // +1 neighbors are clamped to gridNum − 1, so a channel at the top of the range reuses
            // its last point; its fraction there is 0, so the clamped step carries no weight.
            int GreenIndex1 = gridIndex.GreenIndex + 1 > gridNum - 1 ? gridNum - 1 : gridIndex.GreenIndex + 1;
            int BlueIndex1 = gridIndex.BlueIndex + 1 > gridNum - 1 ? gridNum - 1 : gridIndex.BlueIndex + 1;


            // RedIndex + GreenIndex x gridNum + BlueIndex x gridNum x gridNum

            // [R, G, B]
            int RGB = gridIndex.RedIndex + gridIndex.GreenIndex * gridNum + gridIndex.BlueIndex * gridNum * gridNum;
            // Corner values are scaled from 0–1 to grid units so they share units with the
            // fractional position. Corners: 0 base, 1 +R, 2 +G, 3 +B, 4 +R+G, 5 +G+B, 6 +R+G+B, 7
            // +R+B.
            GridRGBData RGBdata = new GridRGBData { Red = lutGridData[RGB].Red * (gridNum - 1), Green = lutGridData[RGB].Green * (gridNum - 1), Blue = lutGridData[RGB].Blue * (gridNum - 1) };  //0-grid-1正規化

            // [R+1, G, B]
            int RGB1 = RedIndex1 + gridIndex.GreenIndex * gridNum + gridIndex.BlueIndex * gridNum * gridNum;
            GridRGBData RGBdata1 = new GridRGBData { Red = lutGridData[RGB1].Red * (gridNum - 1), Green = lutGridData[RGB1].Green * (gridNum - 1), Blue = lutGridData[RGB1].Blue * (gridNum - 1) }; //0-grid-1正規化


            // [R, G+1, B]
            int RGB2 = gridIndex.RedIndex + GreenIndex1 * gridNum + gridIndex.BlueIndex * gridNum * gridNum;
            GridRGBData RGBdata2 = new GridRGBData { Red = lutGridData[RGB2].Red * (gridNum - 1), Green = lutGridData[RGB2].Green * (gridNum - 1), Blue = lutGridData[RGB2].Blue * (gridNum - 1) };


            // [R, G, B+1]
            int RGB3 = gridIndex.RedIndex + gridIndex.GreenIndex * gridNum + BlueIndex1 * gridNum * gridNum;
            GridRGBData RGBdata3 = new GridRGBData { Red = lutGridData[RGB3].Red * (gridNum - 1), Green = lutGridData[RGB3].Green * (gridNum - 1), Blue = lutGridData[RGB3].Blue * (gridNum - 1) };


            // [R+1, G+1, B]
            int RGB4 = RedIndex1 + GreenIndex1 * gridNum + gridIndex.BlueIndex * gridNum * gridNum;
            GridRGBData RGBdata4 = new GridRGBData { Red = lutGridData[RGB4].Red * (gridNum - 1), Green = lutGridData[RGB4].Green * (gridNum - 1), Blue = lutGridData[RGB4].Blue * (gridNum - 1) };


            // [R, G+1, B+1]
            int RGB5 = gridIndex.RedIndex + GreenIndex1 * gridNum + BlueIndex1 * gridNum * gridNum;
            GridRGBData RGBdata5 = new GridRGBData { Red = lutGridData[RGB5].Red * (gridNum - 1), Green = lutGridData[RGB5].Green * (gridNum - 1), Blue = lutGridData[RGB5].Blue * (gridNum - 1) };


            // [R+1, G+1, B+1]
            int RGB6 = RedIndex1 + GreenIndex1 * gridNum + BlueIndex1 * gridNum * gridNum;
            GridRGBData RGBdata6 = new GridRGBData { Red = lutGridData[RGB6].Red * (gridNum - 1), Green = lutGridData[RGB6].Green * (gridNum - 1), Blue = lutGridData[RGB6].Blue * (gridNum - 1) };


            // [R+1, G, B+1]
            int RGB7 = RedIndex1 + gridIndex.GreenIndex * gridNum + BlueIndex1 * gridNum * gridNum;
            GridRGBData RGBdata7 = new GridRGBData { Red = lutGridData[RGB7].Red * (gridNum - 1), Green = lutGridData[RGB7].Green * (gridNum - 1), Blue = lutGridData[RGB7].Blue * (gridNum - 1) };


            // The fractions select one of six tetrahedra by which channel fraction is largest;
            // exactly one of the three blocks below runs, with blue winning ties with either
            // channel and green winning ties with red. Dato1_, Dato2_ and Dato3_ become the
            // changes per unit step along red, green and blue on the path from corner 0 to corner
            // 6.
            double B_G = decimalPart.Blue - decimalPart.Green;
            double G_R = decimalPart.Green - decimalPart.Red;
            double R_B = decimalPart.Red - decimalPart.Blue;


            //各軸方向の差分
            GridRGBData Dato1_ = new GridRGBData();
            GridRGBData Dato2_ = new GridRGBData();
            GridRGBData Dato3_ = new GridRGBData();


            // Bが最大になる領域
            if (B_G >= 0 && R_B <= 0)
            {
                // Blue largest: the path goes 0 → 3 (+B), then → 7 → 6 if red ≥ green, else → 5 →
                // 6.
                Dato3_.Red = RGBdata3.Red - RGBdata.Red;
                Dato3_.Green = RGBdata3.Green - RGBdata.Green;
                Dato3_.Blue = RGBdata3.Blue - RGBdata.Blue;

                if (G_R <= 0)
                {
                    Dato2_.Red = RGBdata6.Red - RGBdata7.Red;
                    Dato2_.Green = RGBdata6.Green - RGBdata7.Green;
                    Dato2_.Blue = RGBdata6.Blue - RGBdata7.Blue;

                    Dato1_.Red = RGBdata7.Red - RGBdata3.Red;
                    Dato1_.Green = RGBdata7.Green - RGBdata3.Green;
                    Dato1_.Blue = RGBdata7.Blue - RGBdata3.Blue;
                }
                else
                {
                    Dato2_.Red = RGBdata5.Red - RGBdata3.Red;
                    Dato2_.Green = RGBdata5.Green - RGBdata3.Green;
                    Dato2_.Blue = RGBdata5.Blue - RGBdata3.Blue;

                    Dato1_.Red = RGBdata6.Red - RGBdata5.Red;
                    Dato1_.Green = RGBdata6.Green - RGBdata5.Green;
                    Dato1_.Blue = RGBdata6.Blue - RGBdata5.Blue;
                }
            }


            // Gが最大になる領域
            if (G_R >= 0 && B_G < 0)
            {
                // Green largest: the path goes 0 → 2 (+G), then → 4 → 6 if red ≥ blue, else → 5 →
                // 6.
                Dato2_.Red = RGBdata2.Red - RGBdata.Red;
                Dato2_.Green = RGBdata2.Green - RGBdata.Green;
                Dato2_.Blue = RGBdata2.Blue - RGBdata.Blue;

                if (R_B >= 0)
                {
                    Dato1_.Red = RGBdata4.Red - RGBdata2.Red;
                    Dato1_.Green = RGBdata4.Green - RGBdata2.Green;
                    Dato1_.Blue = RGBdata4.Blue - RGBdata2.Blue;

                    Dato3_.Red = RGBdata6.Red - RGBdata4.Red;
                    Dato3_.Green = RGBdata6.Green - RGBdata4.Green;
                    Dato3_.Blue = RGBdata6.Blue - RGBdata4.Blue;
                }
                else
                {
                    Dato1_.Red = RGBdata6.Red - RGBdata5.Red;
                    Dato1_.Green = RGBdata6.Green - RGBdata5.Green;
                    Dato1_.Blue = RGBdata6.Blue - RGBdata5.Blue;

                    Dato3_.Red = RGBdata5.Red - RGBdata2.Red;
                    Dato3_.Green = RGBdata5.Green - RGBdata2.Green;
                    Dato3_.Blue = RGBdata5.Blue - RGBdata2.Blue;
                }
            }


            // Rが最大になる領域
            if (G_R < 0 && R_B > 0)
            {
                // Red largest: the path goes 0 → 1 (+R), then → 7 → 6 if blue ≥ green, else → 4 →
                // 6.
                Dato1_.Red = RGBdata1.Red - RGBdata.Red;
                Dato1_.Green = RGBdata1.Green - RGBdata.Green;
                Dato1_.Blue = RGBdata1.Blue - RGBdata.Blue;


                if (B_G >= 0)
                {
                    Dato3_.Red = RGBdata7.Red - RGBdata1.Red;
                    Dato3_.Green = RGBdata7.Green - RGBdata1.Green;
                    Dato3_.Blue = RGBdata7.Blue - RGBdata1.Blue;

                    Dato2_.Red = RGBdata6.Red - RGBdata7.Red;
                    Dato2_.Green = RGBdata6.Green - RGBdata7.Green;
                    Dato2_.Blue = RGBdata6.Blue - RGBdata7.Blue;
                }
                else
                {
                    Dato3_.Red = RGBdata6.Red - RGBdata4.Red;
                    Dato3_.Green = RGBdata6.Green - RGBdata4.Green;
                    Dato3_.Blue = RGBdata6.Blue - RGBdata4.Blue;

                    Dato2_.Red = RGBdata4.Red - RGBdata1.Red;
                    Dato2_.Green = RGBdata4.Green - RGBdata1.Green;
                    Dato2_.Blue = RGBdata4.Blue - RGBdata1.Blue;
                }
            }


            // 補間の結果
            double Rval = RGBdata.Red + (decimalPart.Red * Dato1_.Red) + (decimalPart.Green * Dato2_.Red) + (decimalPart.Blue * Dato3_.Red);
            double Gval = RGBdata.Green + (decimalPart.Red * Dato1_.Green) + (decimalPart.Green * Dato2_.Green) + (decimalPart.Blue * Dato3_.Green);
            double Bval = RGBdata.Blue + (decimalPart.Red * Dato1_.Blue) + (decimalPart.Green * Dato2_.Blue) + (decimalPart.Blue * Dato3_.Blue);


            // Result = corner 0 + fR·Dato1_ + fG·Dato2_ + fB·Dato3_. With fractions 0.5, 0.2, 0.1
            // (red largest, green above blue) this is P0 + 0.5(P1 − P0) + 0.2(P4 − P1) + 0.1(P6 −
            // P4); for an identity LUT at cell (i, j, k) that gives (i + 0.5, j + 0.2, k + 0.1).
            GridRGBData Rtn = new GridRGBData
            {
                Red = Rval,
                Green = Gval,
                Blue = Bval
            };


            return Rtn;
        }


        /// <summary>
        /// LUTファイルを読み込んでヘッダーとグリッドデータを返す
        /// </summary>
        private IAction ReadLUTFileExecute(string lutFileName)
        {
            var culture = new CultureInfo("en-US");          // 数値判定用のカルチャ情報

            // ヘッダー行
            string[] Comment = new string[] { };

            // グリッドデータ
            GridRGBData[] lutGrid = new GridRGBData[0];


            // Registering the code-pages provider makes the Shift_JIS encoding available on .NET
            // Core and later, where it is not built in.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
            using (StreamReader targets = new StreamReader(lutFileName, System.Text.Encoding.GetEncoding("Shift_JIS")))
            {
                // 配列の先頭から指定した配列との格納場所を表す
                int arrayIndex = 0;


                // Blank lines are skipped; every other line is either a header, having some token
                // that is not a number under en-US rules, or a data row.
                while (targets.Peek() != -1)
                {
                    string readLines = targets.ReadLine();
                    if (readLines.Length == 0) continue;

                    // ヘッダーのみ処理
                    if (!readLines.Split(' ').All(value => double.TryParse(value, culture, out _)))
                    {
                        // コメント行以外はLUTサイズの行として扱う
                        if (readLines[0] != '#')
                        {
                            // 正規表現で格子サイズを取ってきてる
                            var regex = new Regex(@"LUT_3D_SIZE ([0-9]{1,})");
                            // For a non-comment header line without a LUT_3D_SIZE number, group 1
                            // stays empty, the TryParse below fails and the read ends with
                            // lutSizeReadError, so any other keyword line, such as TITLE, is
                            // rejected. A matching line may carry the keyword anywhere in it.
                            var reResult = regex.Match(readLines);
                            if (reResult.Groups.Count != 2)
                            {
                                return new OnFailureAction
                                {
                                    Message = new Message
                                    {
                                        Sentence = Resources.lutSizeReadError,
                                        MessageType = MessageType.Error,
                                    }
                                };
                            }


                            // 格子点1つにつき1行(32文字以上)が必要なので、ファイルサイズに収まらない格子サイズは不正とする
                            if (!int.TryParse(reResult.Groups[1].Value, NumberStyles.None, culture, out int gridNum) ||
                                Math.Pow(gridNum, 3) > targets.BaseStream.Length / 32)
                            {
                                return new OnFailureAction
                                {
                                    Message = new Message
                                    {
                                        Sentence = Resources.lutSizeReadError,
                                        MessageType = MessageType.Error,
                                    }
                                };
                            }

                            // The size check above: 33 points need 33³ = 35937 rows, so the file
                            // must be at least 35937 × 32 = 1,149,984 bytes long.
                            // NumberStyles.None accepts plain digits only.
                            lutGrid = new GridRGBData[gridNum * gridNum * gridNum];
                        }


                        // ヘッダー行を追加する
                        Array.Resize(ref Comment, Comment.Length + 1);
                        // Comment lines and the size line are both kept in Comment, in file order.
                        Comment[Comment.Length - 1] = readLines;
                    }
                    else
                    {
                        // 格子サイズを超える行数のデータは読み込めない
                        if (arrayIndex >= lutGrid.Length)
                        {
                            // A data row before any size line meets the empty initial grid and
                            // ends the read here, as does any row beyond gridNum³.
                            return new OnFailureAction
                            {
                                Message = new Message
                                {
                                    Sentence = Resources.lutSizeReadError,
                                    MessageType = MessageType.Error,
                                }
                            };
                        }

                        // 各値は空白区切り
                        string[] gridValues = readLines.Split(' ');
                        // Rows are stored in file order, so red must vary fastest, then green,
                        // then blue, matching the R + G·n + B·n² indexing used throughout this
                        // class. A file with fewer rows than gridNum³ is not rejected.
                        double gridData00 = Convert.ToDouble(gridValues[0], culture);
                        double gridData10 = Convert.ToDouble(gridValues[1], culture);
                        double gridData20 = Convert.ToDouble(gridValues[2], culture);


                        lutGrid[arrayIndex] = new GridRGBData
                        {
                            Red = gridData00,
                            Green = gridData10,
                            Blue = gridData20,
                        };
                        arrayIndex += 1;
                    }
                }
            }



            // Original and Edited share the same array instance.
            return new LUTFileDataFetchedAction
            {
                Comment = Comment,
                OriginalGridData = lutGrid,
                EditedGridData = lutGrid
            };
        }


        /// <summary>
        /// Copies the three channels unchanged from color-space form into grid form.
        /// </summary>
        private GridRGBData ConvPointData(RGBColorSpace data)
        {
            return new GridRGBData
            {
                Red = data.Red,
                Green = data.Green,
                Blue = data.Blue
            };
        }
    }
}
