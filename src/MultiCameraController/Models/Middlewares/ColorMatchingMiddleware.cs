/*
 * Redux middleware for the color-matching screen. ExecuteCommand turns request actions into
 * computed result actions and dispatches those to next without forwarding the request; other
 * actions pass through. Images become BGRA byte buffers whose averaged pixels give 0–1 colors,
 * scaled to 0–65535 for the RGB lists, ΔE00 and display colors. Automatic chart capture is a chain
 * of requests (corner prediction by OpenCV patch detection, chart matching, rectangle width,
 * rectangles), each reading the previous step's result from the store, so they need that order.
 * After patch measurements, _lastMeasurements decides whether the resulting ΔE is also appended to
 * a daily CSV log.
 */
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using MultiCameraController.Views;
using NLog;
using OpenCvSharp;
using Redux;
using Color = System.Windows.Media.Color;
using Point = System.Drawing.Point;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カラーマッチング画面のミドルウェア
    /// 画像の読み込み・取り込み、リファレンスとターゲットの選択、明るさ、色パッチの平均値と色差、
    /// 自動チャート取得、重点色の矩形、LUTシミュレーション画面の測色を扱う
    /// </summary>
    public class ColorMatchingMiddleware
    {
        /// <summary>
        /// この色差(ΔE00)を超える色パッチはチャートの位置がずれているとみなしてエラーにする
        /// </summary>
        public const double ErrorDeltaEThreshold = 30;

        /// <summary>
        /// 点の測色で平均を取る範囲(点からの画素数)
        /// </summary>
        private const int PointAverageRadius = 2;

        /// <summary>
        /// 明るさの既定値(この値で元の明るさ)
        /// </summary>
        private const double DefaultBrightness = 5;

        /// <summary>
        /// 自動チャート取得で求める矩形の幅の、色パッチの間隔に対する割合
        /// </summary>
        private const double RectangleWidthRate = 0.5;

        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Looked up by camera MAC address in CaptureImages; a null protocol makes that camera be
        /// skipped.
        /// </summary>
        private readonly ICameraProtocolFactory _cameraProtocolFactory;

        /// <summary>
        /// Read only for its camera list when capturing; the color-matching state comes instead
        /// from the store passed to ExecuteCommand.
        /// </summary>
        private readonly IStore<State> _cameraStore;

        /// <summary>
        /// 側(true: リファレンス、false: ターゲット)ごとの、最後に色パッチを測った画像と矩形、それが選んだ画像の組に置いた矩形での測定か
        /// </summary>
        private readonly Dictionary<bool, (ColorMatchingImage Image, RectangleControl[] Rectangles, bool IsPairMeasurement)> _lastMeasurements = new Dictionary<bool, (ColorMatchingImage Image, RectangleControl[] Rectangles, bool IsPairMeasurement)>();

        /// <summary>
        /// カラーマッチング画面のミドルウェアを作成する
        /// </summary>
        /// <param name="cameraProtocolFactory">接続中のカメラのプロトコル</param>
        /// <param name="cameraStore">カメラ一覧を持つアプリケーションのストア</param>
        public ColorMatchingMiddleware(ICameraProtocolFactory cameraProtocolFactory, IStore<State> cameraStore)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
            _cameraStore = cameraStore;
        }

        /// <summary>
        /// state is read once before the switch, so cases that dispatch several actions compute all
        /// of them from the state before the dispatch; only the average-pixel case reads the store
        /// again.
        /// </summary>
        public Func<Dispatcher, Dispatcher> ExecuteCommand(IStore<ColorMatchingState> store)
        {
            // Handled cases return the incoming action without calling next with it, so reducers
            // only see the derived result actions; only the default case forwards the original.
            return next => action =>
            {
                var state = store.GetState();

                switch (action)
                {
                    case ColorMatchingCameraSelectedAction selected:
                        // The selected HostNames are read as image file paths, and each loaded
                        // image is added as its own camera entry.
                        foreach (var add in ReadImageFiles(selected.HostNames))
                        {
                            next(add);
                        }
                        return action;

                    case RequestCaptureImageAction:
                        // CaptureImages blocks this dispatch until every connectable camera has
                        // answered or failed; only successful captures are added.
                        foreach (var add in CaptureImages())
                        {
                            next(add);
                        }
                        return action;

                    case ImageFilesSelectedAction filesSelected:
                        SelectImages(next, state, filesSelected.ImageList);
                        return action;

                    case ChangeBrightnessAction brightness:
                        next(ChangeBrightness(state, brightness));
                        return action;

                    case ConfirmedYesNoAction confirmed:
                        ResetCarriedOverColors(next, state, confirmed.YesNo);
                        return action;

                    case RequestAveragePixelValueAction average:
                        next(CalcRGBList(state, average));
                        // The new RGB list has to be in the store before the ΔE step, which is why
                        // the state is read again here instead of reusing state.
                        var measured = store.GetState();
                        // RecordMeasurement runs first because its result decides whether the ΔE
                        // is logged; it updates _lastMeasurements on every measurement, logged or
                        // not.
                        ShowDeltaEBefore(next, measured, RecordMeasurement(measured, average));
                        return action;

                    case RequestPredictWhereCornerAction:
                        // Corners are predicted independently for each side; a side is null when
                        // its image is missing or fewer than four distinct corner patches are
                        // found.
                        next(new CornerPositionDataFetchedAction
                        {
                            FourCorners = new CornerPositionData
                            {
                                Reference = PredictCorners(state.ColorMatchingData.Entity.Source),
                                Target = PredictCorners(state.ColorMatchingData.Entity.Target),
                            }
                        });
                        return action;

                    case RequestCalculateChartElementsAction:
                        // Re-checks the corners held in the store against freshly detected
                        // patches; a side whose corners fit fewer than half the chart centres
                        // becomes null.
                        next(new CornerPositionDataFetchedAction
                        {
                            FourCorners = new CornerPositionData
                            {
                                Reference = MatchChartElements(state.ColorMatchingData.Entity.Source, state.CornerPositionData.Entity.Reference, state.ColorCheckerSize.Entity),
                                Target = MatchChartElements(state.ColorMatchingData.Entity.Target, state.CornerPositionData.Entity.Target, state.ColorCheckerSize.Entity),
                            }
                        });
                        return action;

                    case RequestCalculateRectangleWidthAction:
                        // Widths are computed per side, since each image can show the chart at a
                        // different scale; a side without corners gets 0.
                        next(new CalculatedReferenceRectangleWidthFetchedAction
                        {
                            RectangleWidth = CalcRectangleWidth(state.CornerPositionData.Entity.Reference, state.ColorCheckerSize.Entity),
                        });
                        next(new CalculatedTargetRectangleWidthFetchedAction
                        {
                            RectangleWidth = CalcRectangleWidth(state.CornerPositionData.Entity.Target, state.ColorCheckerSize.Entity),
                        });
                        return action;

                    case RequestDrawingRectangleAction:
                        // Uses the corners and widths from the earlier steps as held in state; a
                        // side without corners gets null rectangles.
                        next(new SourceRectangleDataFetchedAction
                        {
                            RectanglesData = new RectanglesData
                            {
                                Rectangles = CreateChartRectangles(state.CornerPositionData.Entity.Reference, state.ColorCheckerSize.Entity, state.CalculatedReferenceRectangleWidth.Entity),
                            }
                        });
                        next(new TargetRectangleDataFetchedAction
                        {
                            RectanglesData = new RectanglesData
                            {
                                Rectangles = CreateChartRectangles(state.CornerPositionData.Entity.Target, state.ColorCheckerSize.Entity, state.CalculatedTargetRectangleWidth.Entity),
                            }
                        });
                        return action;

                    case AddSelectedRectangleAction addSelected:
                        // The same number, size and row/column are added to both sides, each
                        // placed relative to its own image size.
                        next(new SourceRectangleDataFetchedAction
                        {
                            RectanglesData = new RectanglesData { Rectangles = AddSelectedRectangle(state.SourceRectanglesData.Entity.Rectangles, state.ColorMatchingData.Entity.Source, addSelected) }
                        });
                        next(new TargetRectangleDataFetchedAction
                        {
                            RectanglesData = new RectanglesData { Rectangles = AddSelectedRectangle(state.TargetRectanglesData.Entity.Rectangles, state.ColorMatchingData.Entity.Target, addSelected) }
                        });
                        return action;

                    case DeleteSelectedRectangleAction:
                        // Removes the highest-numbered selected rectangle from each side
                        // independently.
                        next(new SourceRectangleDataFetchedAction
                        {
                            RectanglesData = new RectanglesData { Rectangles = DeleteSelectedRectangle(state.SourceRectanglesData.Entity.Rectangles) }
                        });
                        next(new TargetRectangleDataFetchedAction
                        {
                            RectanglesData = new RectanglesData { Rectangles = DeleteSelectedRectangle(state.TargetRectanglesData.Entity.Rectangles) }
                        });
                        return action;

                    case RequestMeasureColorAction measure:
                        MeasureColor(next, state, measure);
                        return action;

                    case PickUpColorAction pickUp:
                        // Both images are sampled at the same point over a 5×5 neighbourhood
                        // clipped to the image; a point outside either image throws.
                        next(new PixelPickedAction
                        {
                            BeforeColorValue = ToGridRGBData(CalcAveragePixelValue(pickUp.OriginalImage, pickUp.PickUpPoint)),
                            AfterColorValue = ToGridRGBData(CalcAveragePixelValue(pickUp.SimulatedImage, pickUp.PickUpPoint)),
                        });
                        return action;

                    case PickUpColorReferenceAction pickUpReference:
                        // Same sampling as the case above, reported through the reference-side
                        // picked action.
                        next(new PixelPickedReferenceAction
                        {
                            BeforeColorValue = ToGridRGBData(CalcAveragePixelValue(pickUpReference.OriginalImage, pickUpReference.PickUpPoint)),
                            AfterColorValue = ToGridRGBData(CalcAveragePixelValue(pickUpReference.SimulatedImage, pickUpReference.PickUpPoint)),
                        });
                        return action;

                    case CalcEditedColorAction edited:
                        // Compares the same point before and after editing, with the same 5×5
                        // averaging.
                        next(new EditedColorFetchedAction
                        {
                            Before = ToGridRGBData(CalcAveragePixelValue(edited.BeforeImage, edited.Point)),
                            After = ToGridRGBData(CalcAveragePixelValue(edited.AfterImage, edited.Point)),
                        });
                        return action;

                    default:
                        return next(action);
                }
            };
        }

        /// <summary>
        /// リファレンスとターゲットの色差を求め、最大・平均の色差とエラーの色パッチを通知し、ログに残す
        /// リストの長さが違う場合は、末尾(現在の画像の色パッチ)をそろえて比べる
        /// </summary>
        /// <param name="next">次のディスパッチャ</param>
        /// <param name="reference">リファレンスのRGB値(0～65535)</param>
        /// <param name="target">ターゲットのRGB値(0～65535)</param>
        /// <param name="targetState">ターゲットの状態(適用前、LUT適用後、微調整後)</param>
        /// <param name="logDirectory">ログの出力先</param>
        public static void ShowDeltaE(Dispatcher next, List<RGBColorSpace> reference, List<RGBColorSpace> target, TargetImageState targetState, string logDirectory)
        {
            int count = Math.Min(reference.Count, target.Count);
            // With nothing to compare, nothing is dispatched and nothing is logged.
            if (count == 0)
            {
                return;
            }

            // Example: 30 reference and 24 target values give count 24, referenceOffset 6 and
            // targetOffset 0, so reference[6..29] pairs with target[0..23].
            int referenceOffset = reference.Count - count;
            int targetOffset = target.Count - count;
            var colorSpaceData = new ColorSpaceData();
            var deltaE = new double[count];
            for (int i = 0; i < count; i++)
            {
                // Both values are in 0–65535, the range DeltaE00 is given everywhere in this
                // class.
                deltaE[i] = CalcPrecision.DeltaE00(reference[referenceOffset + i], target[targetOffset + i], colorSpaceData);
            }

            // IndexOf returns the first maximum, so on ties the earliest patch is reported.
            int maxIndex = Array.IndexOf(deltaE, deltaE.Max());
            // ΔE strings use invariant culture with two decimals, so 3.14159 becomes "3.14"
            // regardless of the user's locale.
            var info = new DeltaEInfo
            {
                MaxDeltaE = deltaE[maxIndex].ToString("F2", CultureInfo.InvariantCulture),
                MaxSourceChart = ToColor(reference[referenceOffset + maxIndex]),
                MaxTargetChart = ToColor(target[targetOffset + maxIndex]),
                AverageDeltaE = deltaE.Average().ToString("F2", CultureInfo.InvariantCulture),
            };

            switch (targetState)
            {
                case TargetImageState.Before:
                    next(new DeltaEDataFetchedAction { Before = info });

                    // Error rectangles are only reported for the before-application state; their
                    // keys are indexes into the target list (targetOffset + i), the same numbers
                    // written in the log's Index column.
                    var sourceErrors = new Dictionary<int, Color>();
                    var targetErrors = new Dictionary<int, Color>();
                    for (int i = 0; i < count; i++)
                    {
                        // Strictly greater: a patch at exactly 30 is not an error.
                        if (deltaE[i] > ErrorDeltaEThreshold)
                        {
                            sourceErrors.Add(targetOffset + i, ToColor(reference[referenceOffset + i]));
                            targetErrors.Add(targetOffset + i, ToColor(target[targetOffset + i]));
                        }
                    }
                    // Dispatched even when no patch exceeds the threshold, then with empty
                    // dictionaries.
                    next(new ErrorRectanglesDataFetchedAction
                    {
                        ErrorRectanglesData = new ErrorRectanglesData
                        {
                            SourceErrorRectanglesInfo = sourceErrors,
                            TargetErrorRectanglesInfo = targetErrors,
                        }
                    });
                    break;
                case TargetImageState.After:
                    next(new DeltaEDataFetchedAction { After = info });
                    break;
                case TargetImageState.Edited:
                    next(new DeltaEDataFetchedAction { Edited = info });
                    break;
            }

            // Runs whatever targetState is; a null or empty logDirectory makes it write nothing.
            WriteDeltaELog(logDirectory, reference, target, referenceOffset, targetOffset, deltaE, targetState, info);
        }

        /// <summary>
        /// 矩形内の画素の平均値を求める
        /// </summary>
        /// <param name="image">画像</param>
        /// <param name="rectangle">矩形(画像の画素座標)</param>
        /// <returns>RGB平均値(0～1)</returns>
        public static RGBColorSpace CalcAveragePixelValue(ColorMatchingImage image, RectangleControl rectangle)
        {
            // Converts the centre and size to inclusive bounds with integer halving: centre
            // (100,50) with width 10 gives columns 95..105, 11 pixels, while width 9 gives
            // 96..104, 9 pixels.
            return CalcAveragePixelValue(
                image.RGBElement,
                rectangle.CenterPoint.X - rectangle.RectangleWidth / 2,
                rectangle.CenterPoint.Y - rectangle.RectangleHeight / 2,
                rectangle.CenterPoint.X + rectangle.RectangleWidth / 2,
                rectangle.CenterPoint.Y + rectangle.RectangleHeight / 2);
        }

        /// <summary>
        /// 点の周りの画素の平均値を求める
        /// </summary>
        /// <param name="image">画像</param>
        /// <param name="point">点(画像の画素座標)</param>
        /// <returns>RGB平均値(0～1)</returns>
        /// <exception cref="ArgumentOutOfRangeException">点が画像の外にある場合</exception>
        public static RGBColorSpace CalcAveragePixelValue(ColorMatchingImage image, Point point)
        {
            // Width and height are derived from the buffer assuming four bytes per pixel and no
            // row padding, with Element taken as the total byte count.
            int width = image.RGBElement.Stride / 4;
            int height = image.RGBElement.Element / image.RGBElement.Stride;
            // The point itself must be inside the image; its neighbourhood may still cross the
            // edge and is clipped in the overload below.
            if (point.X < 0 || point.Y < 0 || point.X >= width || point.Y >= height)
            {
                throw new ArgumentOutOfRangeException(nameof(point));
            }

            // With radius 2 this averages a 5×5 square; at point (0,0) it is clipped to 3×3, 9
            // pixels.
            return CalcAveragePixelValue(
                image.RGBElement,
                point.X - PointAverageRadius,
                point.Y - PointAverageRadius,
                point.X + PointAverageRadius,
                point.Y + PointAverageRadius);
        }

        /// <summary>
        /// BGRAの画素の、範囲(両端を含み、画像の内側に切り詰める)の平均値を求める
        /// </summary>
        private static RGBColorSpace CalcAveragePixelValue(RGBElement element, int left, int top, int right, int bottom)
        {
            int width = element.Stride / 4;
            int height = element.Element / element.Stride;
            // Clamping keeps partly outside ranges usable; only a range wholly outside the image
            // leaves left > right or top > bottom and throws.
            left = Math.Max(left, 0);
            top = Math.Max(top, 0);
            right = Math.Min(right, width - 1);
            bottom = Math.Min(bottom, height - 1);
            if (left > right || top > bottom)
            {
                throw new ArgumentOutOfRangeException(nameof(element));
            }

            double red = 0;
            double green = 0;
            double blue = 0;
            for (int y = top; y <= bottom; y++)
            {
                for (int x = left; x <= right; x++)
                {
                    // Pixels are stored B, G, R, A; the alpha byte at index + 3 is not used.
                    int index = y * element.Stride + x * 4;
                    blue += element.OriginalPixels[index];
                    green += element.OriginalPixels[index + 1];
                    red += element.OriginalPixels[index + 2];
                }
            }

            // Dividing by pixel count times 255 gives 0–1 means: a 2×2 area of pure red sums 1020
            // in red, and 1020 / (4 × 255) = 1.
            double pixels = (right - left + 1) * (bottom - top + 1) * 255d;
            return new RGBColorSpace { Red = red / pixels, Green = green / pixels, Blue = blue / pixels };
        }

        /// <summary>
        /// 画像ファイルを読み込む(読めないファイルがあれば例外になり、どれも追加しない)
        /// </summary>
        private static List<AddColorMatchingCameraAction> ReadImageFiles(string[] fileNames)
        {
            var actions = new List<AddColorMatchingCameraAction>();
            foreach (var fileName in fileNames)
            {
                var image = new BitmapImage();
                image.BeginInit();
                // OnLoad reads the whole file during EndInit, so the file is not held open
                // afterwards; Freeze makes the image usable from other threads.
                image.CacheOption = BitmapCacheOption.OnLoad;
                // Uri needs an absolute path, so relative names are first resolved against the
                // current directory.
                image.UriSource = new Uri(Path.GetFullPath(fileName));
                image.EndInit();
                image.Freeze();

                // The file path becomes the entry's HostName; CreateColorMatchingImage later shows
                // only its file-name part.
                actions.Add(new AddColorMatchingCameraAction { HostName = fileName, Image = image });
            }
            return actions;
        }

        /// <summary>
        /// 接続中のカメラから静止画を取り込む
        /// </summary>
        private List<AddColorMatchingCameraAction> CaptureImages()
        {
            // Only cameras in the Connectable state are tried; the list is taken before the
            // background task starts.
            var cameras = _cameraStore.GetState().ApplicationState.CameraList.Entity
                .Where(camera => camera.State == CameraState.Connectable)
                .ToList();

            // The work runs on the thread pool while the caller blocks on GetResult, so awaits
            // inside resume on pool threads rather than on the blocked caller's thread.
            return Task.Run(async () =>
            {
                var actions = new List<AddColorMatchingCameraAction>();
                // Cameras are queried one after another, not in parallel.
                foreach (var camera in cameras)
                {
                    var protocol = _cameraProtocolFactory.GetCameraProtocol(camera.MacAddress);
                    // A camera without a protocol is skipped without logging.
                    if (protocol == null)
                    {
                        continue;
                    }

                    try
                    {
                        var result = await protocol.FetchImage();
                        // A failed result is logged with its status code and skipped, and
                        // exceptions are logged below, so one failing camera does not stop the
                        // others.
                        if (!result.IsSuccess)
                        {
                            Logger.Info($"Capture image failed: {camera.HostName} {result.StatusCode}");
                            continue;
                        }

                        actions.Add(new AddColorMatchingCameraAction { HostName = camera.HostName, Image = await result.GetImage() });
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e, $"Capture image failed: {camera.HostName}");
                    }
                }
                return actions;
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// 選択した画像の1枚目をリファレンス、2枚目をターゲットにする
        /// </summary>
        private static void SelectImages(Dispatcher next, ColorMatchingState state, List<BitmapImage> imageList)
        {
            // A null list is treated as empty, which sets both sides to null below.
            var images = imageList ?? new List<BitmapImage>();
            // The question is dispatched before the new images are set; the answer arrives later
            // as ConfirmedYesNoAction and goes to ResetCarriedOverColors. Selecting a single image
            // never asks.
            if (images.Count > 1 && state.RectanglesCount.Entity.AllCount > 0)
            {
                // 前の画像で測った色を持ったまま新しい画像の組を選んだら、消すかどうかを尋ねる(答えは ConfirmedYesNoAction で届く)
                next(new OnConfirmedResultAction
                {
                    Message = new Message { Sentence = Resources.whetherToResetImage, MessageButtonType = MessageButtonType.YesNo, MessageType = MessageType.Info }
                });
            }

            // Only the first two images are used; any further ones are ignored.
            var source = images.Count > 0 ? CreateColorMatchingImage(state, images[0]) : null;
            var target = images.Count > 1 ? CreateColorMatchingImage(state, images[1]) : null;

            next(new ColorMatchingDataFetchedAction
            {
                ColorMatchingData = new ColorMatchingData { Source = source, Target = target }
            });
            next(new DispImageDataFetchedAction
            {
                DispImageData = new DispImageData
                {
                    Reference = source == null ? null : new DispImage { Image = source.Image, FileName = source.FileName },
                    Target = target == null ? null : new DispImage { Image = target.Image, FileName = target.FileName },
                }
            });
        }

        private static ColorMatchingImage CreateColorMatchingImage(ColorMatchingState state, BitmapImage image)
        {
            // Matches the camera entry holding this very BitmapImage instance; without a match
            // HostName is null and Path.GetFileName returns null for FileName.
            var camera = state.CameraList.Entity.FirstOrDefault(c => c.Image == image);
            // Conversion to Pbgra32 gives the four-byte B, G, R, A layout that every pixel loop in
            // this class indexes.
            return new ColorMatchingImage
            {
                Image = image,
                RGBElement = new RGBElement(new FormatConvertedBitmap(image, PixelFormats.Pbgra32, null, 0)),
                FileName = Path.GetFileName(camera?.HostName),
            };
        }

        /// <summary>
        /// 表示用の画像の明るさを変える(既定値で元の明るさ)
        /// </summary>
        private static IAction ChangeBrightness(ColorMatchingState state, ChangeBrightnessAction brightness)
        {
            var disp = state.DispImageData.Entity;
            var element = brightness.Image.RGBElement;
            // Brightness is a gain relative to 5: value 7.5 gives gain 1.5, so a channel of 200
            // becomes 300 and is capped at 255; value 5 leaves pixels unchanged.
            double gain = brightness.Value / DefaultBrightness;

            // Always computed from OriginalPixels, so successive changes do not compound, and
            // measurements, which read OriginalPixels, are unaffected by brightness.
            var pixels = new byte[element.OriginalPixels.Length];
            for (int i = 0; i < pixels.Length; i += 4)
            {
                pixels[i] = (byte)Math.Min(255, Math.Round(element.OriginalPixels[i] * gain));
                pixels[i + 1] = (byte)Math.Min(255, Math.Round(element.OriginalPixels[i + 1] * gain));
                pixels[i + 2] = (byte)Math.Min(255, Math.Round(element.OriginalPixels[i + 2] * gain));
                // Alpha is copied unchanged.
                pixels[i + 3] = element.OriginalPixels[i + 3];
            }

            var image = BitmapSource.Create(element.Stride / 4, element.Element / element.Stride, 96, 96, PixelFormats.Pbgra32, null, pixels, element.Stride);
            image.Freeze();
            var dispImage = new DispImage { Image = image, FileName = brightness.Image.FileName };

            // Only the side whose image is the current Source instance is replaced; any other
            // image is treated as the target, and the other side keeps its current display image.
            return new DispImageDataFetchedAction
            {
                DispImageData = brightness.Image == state.ColorMatchingData.Entity.Source
                    ? new DispImageData { Reference = dispImage, Target = disp.Target }
                    : new DispImageData { Reference = disp.Reference, Target = dispImage },
            };
        }

        /// <summary>
        /// 前の画像で測った色を、消す(はい)か、重点色ごと引き継ぐ(いいえ)
        /// </summary>
        private static void ResetCarriedOverColors(Dispatcher next, ColorMatchingState state, bool reset)
        {
            // Yes clears all four RGB lists, the rectangle count and the important colors, so no
            // carried-over values remain.
            if (reset)
            {
                next(new RGBListFetchedAction
                {
                    Reference = new List<RGBColorSpace>(),
                    BeforeTarget = new List<RGBColorSpace>(),
                    AfterTarget = new List<RGBColorSpace>(),
                    EditedTarget = new List<RGBColorSpace>(),
                });
                next(new RectanglesCountFetchedAction { RectanglesCount = new RectanglesCount() });
                next(new ImportantColorsFetchedAction { ImportantColorIndex = new List<int>(), CarriedOverNum = 0 });
                return;
            }

            // No keeps the RGB lists and marks all current important colors as carried over.
            var importantColors = state.ImportantColorData.Entity.ColorIndex;
            next(new ImportantColorsFetchedAction { ImportantColorIndex = importantColors, CarriedOverNum = importantColors.Count });
        }

        /// <summary>
        /// 色パッチ毎のRGB平均値(0～65535)を求め、引き継いだ色の後ろに並べる
        /// </summary>
        private static RGBListFetchedAction CalcRGBList(ColorMatchingState state, RequestAveragePixelValueAction average)
        {
            // AllCount is the number of carried-over entries at the head of each list; everything
            // after them belongs to the current image and is replaced.
            int carriedOver = state.RectanglesCount.Entity.AllCount;
            var current = average.RectangleControls.Select(rectangle =>
            {
                var value = CalcAveragePixelValue(average.Image, rectangle);
                // Scaled from 0–1 to 0–65535, the range ShowDeltaE and ToColor work with.
                return new RGBColorSpace { Red = value.Red * 65535, Green = value.Green * 65535, Blue = value.Blue * 65535 };
            });

            if (average.IsSelectedReference)
            {
                // Example: with 24 carried over and 48 stored, Take(24) drops the previous 24
                // measurements of the current image and appends the 24 new ones, giving 48 again.
                // Only the measured side's list is set in the action.
                return new RGBListFetchedAction { Reference = state.RGBList.Entity.Reference.Take(carriedOver).Concat(current).ToList() };
            }
            return new RGBListFetchedAction { BeforeTarget = state.RGBList.Entity.BeforeTarget.Take(carriedOver).Concat(current).ToList() };
        }

        /// <summary>
        /// 色パッチの測定を覚え、選んだ画像の組の新しい測定がリファレンスとターゲットで揃ったか(色差のログを1件書くか)を返す
        /// 同じ画像を同じ矩形で測り直したものは新しい測定ではなく、前の画像の矩形のまま新しい画像を測ったものは組の測定ではない
        /// </summary>
        private bool RecordMeasurement(ColorMatchingState state, RequestAveragePixelValueAction average)
        {
            bool isReference = average.IsSelectedReference;
            // Rectangle arrays are compared by reference, so a newly created array counts as new
            // rectangles even with identical positions; with no earlier entry, last is the default
            // tuple.
            bool isSameRectangles = _lastMeasurements.TryGetValue(isReference, out var last) && last.Rectangles == average.RectangleControls;
            // New rectangles always count as a pair measurement; the same rectangles keep the
            // earlier flag only on the same image, so reusing old rectangles on a new image clears
            // it.
            _lastMeasurements[isReference] = (average.Image, average.RectangleControls, !isSameRectangles || (last.IsPairMeasurement && last.Image == average.Image));
            var pairImage = isReference ? state.ColorMatchingData.Entity.Target : state.ColorMatchingData.Entity.Source;
            // Trace: reference measured with new rectangles stores true and returns false, since
            // no target is recorded yet; target then measured with new rectangles finds the
            // reference flagged and on the selected Source and returns true; measuring the target
            // again with the same array returns false.
            return !isSameRectangles && _lastMeasurements.TryGetValue(!isReference, out var other) && other.IsPairMeasurement && other.Image == pairImage;
        }

        /// <summary>
        /// リファレンスとターゲットの両方を測り終えていれば、現在の画像の色パッチの適用前の色差を求める(ログは組の新しい測定の時だけ書く)
        /// </summary>
        private static void ShowDeltaEBefore(Dispatcher next, ColorMatchingState state, bool writesLog)
        {
            var reference = state.RGBList.Entity.Reference;
            var target = state.RGBList.Entity.BeforeTarget;
            // Differing counts mean one side has not yet been measured for the current image, so
            // nothing is compared.
            if (reference.Count != target.Count)
            {
                return;
            }

            // Carried-over entries are skipped: with 24 carried over and 48 per side, only entries
            // 24..47 are compared; passing null as the log directory suppresses logging.
            int carriedOver = state.RectanglesCount.Entity.AllCount;
            ShowDeltaE(next, reference.Skip(carriedOver).ToList(), target.Skip(carriedOver).ToList(), TargetImageState.Before, writesLog ? state.LogDirectory.Entity : null);
        }

        /// <summary>
        /// LUTシミュレーション画面で測色した色と、2か所とも測っていればその色差を通知する
        /// </summary>
        private static void MeasureColor(Dispatcher next, ColorMatchingState state, RequestMeasureColorAction measure)
        {
            // Throws if the point lies outside the image.
            var color = CalcAveragePixelValue(measure.Image, measure.Point);
            // Only the two reference action types count as reference and only the two edited types
            // as edited; any other RequestMeasureColorAction is treated as a simulated target
            // measurement.
            bool isReference = measure is RequestLUTSimulatedReferenceMeasureColorAction || measure is RequestLUTEditedReferenceMeasureColorAction;
            bool isEdited = measure is RequestLUTEditedReferenceMeasureColorAction || measure is RequestLUTEditedTargetMeasureColorAction;

            // The other side's value comes from the state before this dispatch, so one side can be
            // re-measured while the other is kept.
            var previous = isEdited ? state.MeasureColorData.Entity.LUTEdited : state.MeasureColorData.Entity.LUTSimulated;
            var measured = new MeasureColor
            {
                ReferenceMeasureColor = isReference ? color : previous.ReferenceMeasureColor,
                TargetMeasureColor = isReference ? previous.TargetMeasureColor : color,
            };
            next(isEdited ? new MeasureColorFetchedAction { LUTEdited = measured } : new MeasureColorFetchedAction { LUTSimulated = measured });

            // The ΔE is only computed once both sides of this LUT view have a value.
            if (measured.ReferenceMeasureColor == null || measured.TargetMeasureColor == null)
            {
                return;
            }

            // Measured colors are 0–1 and are scaled to 0–65535 before DeltaE00 and ToColor.
            var reference = To16Bit(measured.ReferenceMeasureColor);
            var target = To16Bit(measured.TargetMeasureColor);
            var deltaE = new MeasureColorDeltaE
            {
                DeltaE = CalcPrecision.DeltaE00(reference, target, new ColorSpaceData()).ToString("F2", CultureInfo.InvariantCulture),
                ReferenceChart = ToColor(reference),
                TargetChart = ToColor(target),
            };
            next(isEdited ? new MeasureColorDeltaEFetchedAction { LUTEdited = deltaE } : new MeasureColorDeltaEFetchedAction { LUTSimulated = deltaE });
        }

        /// <summary>
        /// 画像から色パッチを探し、チャートの四隅の色パッチの中心を予測する(見つからない場合はnull)
        /// </summary>
        private static RectanglePoints PredictCorners(ColorMatchingImage image)
        {
            if (image?.RGBElement == null)
            {
                return null;
            }

            var patches = FindPatches(image.RGBElement);
            if (patches.Count < 4)
            {
                return null;
            }

            // Image y grows downward, so top-left has the smallest x+y, bottom-right the largest,
            // top-right the largest x−y and bottom-left the smallest. Example: patches (10,10),
            // (100,10), (100,60), (10,60) give sums 20, 110, 160, 70 and differences 0, 90, 40,
            // −50, selecting each point once.
            var topLeft = patches.OrderBy(p => p.X + p.Y).First();
            var bottomRight = patches.OrderBy(p => p.X + p.Y).Last();
            var topRight = patches.OrderBy(p => p.X - p.Y).Last();
            var bottomLeft = patches.OrderBy(p => p.X - p.Y).First();
            // If two extremes coincide, for example when the patches lie roughly on one line, no
            // usable quadrilateral exists and null is returned.
            if (new[] { topLeft, topRight, bottomRight, bottomLeft }.Distinct().Count() != 4)
            {
                return null;
            }

            // Corner centres are rounded to whole pixels.
            return new RectanglePoints(ToPoint(topLeft), ToPoint(topRight), ToPoint(bottomRight), ToPoint(bottomLeft));
        }

        /// <summary>
        /// 四隅から求めたチャートの色パッチの位置に、画像の色パッチが半数以上あるかを確かめる(なければnull)
        /// </summary>
        private static RectanglePoints MatchChartElements(ColorMatchingImage image, RectanglePoints corners, System.Drawing.Size chartSize)
        {
            if (image?.RGBElement == null || corners == null)
            {
                return null;
            }

            var patches = FindPatches(image.RGBElement);
            var centers = CalcChartCenters(corners, chartSize);
            double spacing = CalcPatchSpacing(corners, chartSize);
            // A predicted centre matches when some detected patch lies within half a patch spacing
            // of it.
            int matched = centers.Count(center => patches.Any(p => Math.Sqrt(Math.Pow(p.X - center.X, 2) + Math.Pow(p.Y - center.Y, 2)) <= spacing / 2));

            // At least half must match, so a 6×4 chart needs 12 of its 24 centres; on success the
            // given corners are returned unchanged.
            return matched * 2 >= centers.Length ? corners : null;
        }

        /// <summary>
        /// 色パッチの間隔から矩形の幅(画像の画素数)を求める
        /// </summary>
        private static int CalcRectangleWidth(RectanglePoints corners, System.Drawing.Size chartSize)
        {
            if (corners == null)
            {
                return 0;
            }

            // Example: corners (0,0), (500,0), (0,300) on a 6×4 chart give spacings 100 and 100,
            // so the width is floor(100 × 0.5) = 50.
            return (int)Math.Floor(CalcPatchSpacing(corners, chartSize) * RectangleWidthRate);
        }

        /// <summary>
        /// 四隅からチャートの全ての色パッチの矩形を作る(横の番号を行、縦の番号を列とし、縦の順に横に並べる)
        /// </summary>
        private static RectangleControl[] CreateChartRectangles(RectanglePoints corners, System.Drawing.Size chartSize, int width)
        {
            if (corners == null)
            {
                return null;
            }

            var centers = CalcChartCenters(corners, chartSize);
            var rectangles = new List<RectangleControl>();
            // Loops run over chartSize.Height and then chartSize.Width, matching CalcChartCenters'
            // order, so (column − 1) × Width + row − 1 picks the right centre: on a 6×4 chart row
            // 3, column 2 takes index 8, grid point (2,1).
            for (int column = 1; column <= chartSize.Height; column++)
            {
                for (int row = 1; row <= chartSize.Width; row++)
                {
                    var rectangle = new RectangleControl(row, column);
                    // Rectangles are square with side width, and the last argument is 0 here,
                    // whereas AddSelectedRectangle passes its selection number.
                    rectangle.CreateRectangle(centers[(column - 1) * chartSize.Width + row - 1], width, width, 0);
                    rectangles.Add(rectangle);
                }
            }
            return rectangles.ToArray();
        }

        /// <summary>
        /// 重点色の矩形を画像の中央付近(番号毎に横にずらす)に加える
        /// </summary>
        private static RectangleControl[] AddSelectedRectangle(RectangleControl[] rectangles, ColorMatchingImage image, AddSelectedRectangleAction add)
        {
            if (rectangles == null || image?.RGBElement == null)
            {
                return rectangles;
            }

            int imageWidth = image.RGBElement.Stride / 4;
            int imageHeight = image.RGBElement.Element / image.RGBElement.Stride;
            // Selected rectangles are spaced two widths apart around the centre: with image width
            // 1920 and Width 40, numbers 1, 2 and 3 are centred at x = 880, 960 and 1040.
            var center = new Point(imageWidth / 2 + (add.Number - 2) * add.Width * 2, imageHeight / 2);

            var rectangle = new RectangleControl(add.Row, add.Column);
            rectangle.CreateRectangle(center, add.Width, add.Width, add.Number);
            rectangle.SelectedPointNumber = add.Number;
            // Returns a new array and leaves the input array as it was.
            return rectangles.Append(rectangle).ToArray();
        }

        /// <summary>
        /// 最後に加えた重点色の矩形を除く
        /// </summary>
        private static RectangleControl[] DeleteSelectedRectangle(RectangleControl[] rectangles)
        {
            // With no selected rectangle, the same array is returned.
            if (rectangles == null || !rectangles.Any(r => r.SelectedPointNumber != 0))
            {
                return rectangles;
            }

            // The highest SelectedPointNumber is removed; on equal numbers, the stable OrderBy
            // makes it the one appearing last.
            var last = rectangles.Where(r => r.SelectedPointNumber != 0).OrderBy(r => r.SelectedPointNumber).Last();
            return rectangles.Where(r => r != last).ToArray();
        }

        /// <summary>
        /// 画像の中の、大きさのそろった四角い一様な領域(色パッチ)の中心を探す
        /// </summary>
        private static List<Point2f> FindPatches(RGBElement element)
        {
            int width = element.Stride / 4;
            int height = element.Element / element.Stride;

            // The BGRA buffer is wrapped as a four-channel 8-bit Mat using the element's stride.
            using var bgra = Mat.FromPixelData(height, width, MatType.CV_8UC4, element.OriginalPixels, element.Stride);
            using var gray = new Mat();
            Cv2.CvtColor(bgra, gray, ColorConversionCodes.BGRA2GRAY);
            using var edges = new Mat();
            // Low Canny thresholds of 20 and 60 keep weak borders between patches; dilation with
            // the default 3×3 kernel thickens them and closes small gaps.
            Cv2.Canny(gray, edges, 20, 60);
            Cv2.Dilate(edges, edges, null);
            using var flat = new Mat();
            // Inverting makes flat regions white and edges black, so the contours found next
            // outline uniform regions such as patches.
            Cv2.BitwiseNot(edges, flat);

            // List mode returns every contour, including nested ones, without hierarchy.
            Cv2.FindContours(flat, out var contours, out _, RetrievalModes.List, ContourApproximationModes.ApproxSimple);

            // Area limits scale with the image: 1920×1080 = 2,073,600 pixels gives limits of
            // 414.72 to 129,600.
            double minArea = (double)width * height / 5000;
            double maxArea = (double)width * height / 16;
            var candidates = new List<(Point2f Center, double Side)>();
            foreach (var contour in contours)
            {
                double area = Cv2.ContourArea(contour);
                if (area < minArea || area > maxArea)
                {
                    continue;
                }

                var box = Cv2.MinAreaRect(contour);
                double aspect = box.Size.Width / box.Size.Height;
                // Keeps near-square shapes: aspect between 0.7 and about 1.43, with the contour
                // filling at least 80% of its minimum-area rectangle, which rejects ragged or
                // L-shaped regions.
                if (aspect < 0.7 || aspect > 1 / 0.7 || area < box.Size.Width * box.Size.Height * 0.8)
                {
                    continue;
                }

                // The side length is estimated as the square root of the contour area.
                candidates.Add((box.Center, Math.Sqrt(area)));
            }

            if (candidates.Count == 0)
            {
                return new List<Point2f>();
            }

            // For an even count this takes the upper of the two middle values.
            double median = candidates.Select(c => c.Side).OrderBy(s => s).ElementAt(candidates.Count / 2);
            // Keeps candidates within 35% of the median side, so a median of 40 keeps sides 26 to
            // 54 and drops much larger or smaller squares.
            return candidates.Where(c => Math.Abs(c.Side - median) <= median * 0.35).Select(c => c.Center).ToList();
        }

        /// <summary>
        /// 四隅の色パッチの中心から、射影変換で全ての色パッチの中心を求める(縦の順に横に並べる)
        /// </summary>
        private static Point[] CalcChartCenters(RectanglePoints corners, System.Drawing.Size chartSize)
        {
            // Grid coordinates run from 0 to count − 1; Math.Max keeps the grid non-degenerate
            // when the chart has one patch in a direction.
            int columns = Math.Max(chartSize.Width - 1, 1);
            int rows = Math.Max(chartSize.Height - 1, 1);
            var grid = new[] { new Point2f(0, 0), new Point2f(columns, 0), new Point2f(columns, rows), new Point2f(0, rows) };
            var image = new[] { corners.TopLeft, corners.TopRight, corners.BottomRight, corners.BottomLeft }.Select(p => new Point2f(p.X, p.Y));
            // The four corner pairs define a perspective transform from grid units to image
            // pixels, which also covers a chart photographed at an angle.
            using var homography = Cv2.GetPerspectiveTransform(grid, image);

            var gridCenters = new List<Point2f>();
            for (int y = 0; y < chartSize.Height; y++)
            {
                for (int x = 0; x < chartSize.Width; x++)
                {
                    // Order is y outer, x inner, so index = y × Width + x.
                    gridCenters.Add(new Point2f(x, y));
                }
            }
            return Cv2.PerspectiveTransform(gridCenters, homography).Select(ToPoint).ToArray();
        }

        /// <summary>
        /// 四隅から色パッチの間隔(横と縦の狭い方)を求める
        /// </summary>
        private static double CalcPatchSpacing(RectanglePoints corners, System.Drawing.Size chartSize)
        {
            // Only the top and left edges are measured; the bottom and right corners do not affect
            // the spacing.
            double horizontal = Distance(corners.TopLeft, corners.TopRight) / Math.Max(chartSize.Width - 1, 1);
            double vertical = Distance(corners.TopLeft, corners.BottomLeft) / Math.Max(chartSize.Height - 1, 1);
            return Math.Min(horizontal, vertical);
        }

        private static double Distance(Point p1, Point p2)
        {
            return Math.Sqrt(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2));
        }

        private static Point ToPoint(Point2f point)
        {
            // Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
            return new Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
        }

        private static GridRGBData ToGridRGBData(RGBColorSpace color)
        {
            return new GridRGBData { Red = color.Red, Green = color.Green, Blue = color.Blue };
        }

        private static RGBColorSpace To16Bit(RGBColorSpace color)
        {
            // Scales 0–1 measurements to the 0–65535 range used by DeltaE00 and ToColor.
            return new RGBColorSpace { Red = color.Red * 65535, Green = color.Green * 65535, Blue = color.Blue * 65535 };
        }

        /// <summary>
        /// RGB値(0～65535)を表示色にする
        /// </summary>
        private static Color ToColor(RGBColorSpace color)
        {
            return Color.FromRgb(ToByte(color.Red), ToByte(color.Green), ToByte(color.Blue));
        }

        private static byte ToByte(double value)
        {
            // Out-of-range values are clamped first; 32768 maps to 127.50… and rounds to 128.
            return (byte)Math.Round(Math.Clamp(value, 0, 65535) / 65535 * 255);
        }

        /// <summary>
        /// 色差をログ(ログの出力先の日付毎のファイル)に追記する
        /// </summary>
        private static void WriteDeltaELog(string logDirectory, List<RGBColorSpace> reference, List<RGBColorSpace> target, int referenceOffset, int targetOffset, double[] deltaE, TargetImageState targetState, DeltaEInfo info)
        {
            // A null or empty directory disables logging; ShowDeltaEBefore passes null to suppress
            // it.
            if (string.IsNullOrEmpty(logDirectory))
            {
                return;
            }

            var culture = CultureInfo.InvariantCulture;
            var log = new StringBuilder();
            // Each call writes one block: a header line with local time, target state, maximum and
            // average, then a CSV header and one row per compared patch.
            log.AppendLine($"# {DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", culture)} {targetState} Max={info.MaxDeltaE} Average={info.AverageDeltaE}");
            log.AppendLine("Index,ReferenceR,ReferenceG,ReferenceB,TargetR,TargetG,TargetB,DeltaE");
            for (int i = 0; i < deltaE.Length; i++)
            {
                var r = reference[referenceOffset + i];
                var t = target[targetOffset + i];
                // Index is the position in the target list, matching the error rectangle keys;
                // colors are the raw 0–65535 values and ΔE is unrounded, all in invariant culture.
                log.AppendLine(string.Join(",", new object[] { targetOffset + i, r.Red, r.Green, r.Blue, t.Red, t.Green, t.Blue, deltaE[i] }.Select(v => Convert.ToString(v, culture))));
            }

            // Creates the directory if needed; I/O exceptions are not caught here and propagate to
            // the dispatching caller.
            Directory.CreateDirectory(logDirectory);
            // Appends to one file per local date, so every block written that day accumulates in
            // the same file.
            File.AppendAllText(Path.Combine(logDirectory, $"DeltaE_{DateTime.Now.ToString("yyyyMMdd", culture)}.csv"), log.ToString());
        }
    }
}
