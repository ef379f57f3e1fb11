/*
 * Runs the colour-matching store from CreateColorMatchingStore, layered on a main store, using
 * synthetic images built from BGRA pixel arrays and the 24 chart colours. Some tests dispatch
 * actions straight to _store for chart location, LUT generation, .cube reading and LUT simulation,
 * while others call ColorMatchingMiddleware.ShowDeltaE directly. The window tests use
 * ColorMatchingWindow, which builds the view models on one UI-like thread, and run their commands
 * through OnUi so each step finishes before the next. Each test gets its own temporary directory
 * for ΔE logs and .cube files, and Dispose deletes it. Reflection sets the properties that the
 * tests do not assign directly.
 */
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Text;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using MultiCameraController.ViewModels;
using Prism.Services.Dialogs;
using Redux;
using Xunit;
using Point = System.Drawing.Point;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// カラーマッチングのストア(ColorMatchingMiddleware、LutMiddleware)を StoreFactory の組み立てで、画面の ViewModel からも動かす
    /// 画像は WPF の画像を作らず、BGRA の画素配列から作る
    /// </summary>
    public class ColorMatchingTests : IDisposable
    {
        /// <summary>ColorChecker 24色(sRGB 8bit)</summary>
        private static readonly int[,] Chart =
        {
            { 115, 82, 68 }, { 194, 150, 130 }, { 98, 122, 157 }, { 87, 108, 67 }, { 133, 128, 177 }, { 103, 189, 170 },
            { 214, 126, 44 }, { 80, 91, 166 }, { 193, 90, 99 }, { 94, 60, 108 }, { 157, 188, 64 }, { 224, 163, 46 },
            { 56, 61, 150 }, { 70, 148, 73 }, { 175, 54, 60 }, { 231, 199, 31 }, { 187, 86, 149 }, { 8, 133, 161 },
            { 243, 243, 242 }, { 200, 200, 200 }, { 160, 160, 160 }, { 122, 122, 121 }, { 85, 85, 85 }, { 52, 52, 52 },
        };

        /// <summary>
        /// xUnit makes a new instance per test, so each test gets a fresh directory, which Dispose
        /// deletes recursively.
        /// </summary>
        private readonly string _directory = Directory.CreateTempSubdirectory("colormatching").FullName;

        private readonly IStore<ColorMatchingState> _store;

        public ColorMatchingTests()
        {
            var factory = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance);
            // The colour-matching store is built on a freshly created main store.
            _store = factory.CreateColorMatchingStore(factory.CreateStore());
        }

        public void Dispose() => Directory.Delete(_directory, true);

        [Fact]
        public void AutomaticChartLocationFindsTheCornerPatchesAndTheirWidth()
        {
            // The reference chart starts at (100,100) and the target at (60,140); the 6×4 size
            // matches ChartImage's layout.
            _store.Dispatch(new ColorMatchingDataFetchedAction { ColorMatchingData = new ColorMatchingData { Source = ChartImage(100, 100), Target = ChartImage(60, 140) } });
            _store.Dispatch(new ColorCheckerSizeFetchedAction { ColorCheckerH = 6, ColorCheckerV = 4 });

            _store.Dispatch(new RequestPredictWhereCornerAction());
            _store.Dispatch(new RequestCalculateChartElementsAction());
            _store.Dispatch(new RequestCalculateRectangleWidthAction());

            var state = _store.GetState();
            // Corners are patch centres: the first patch spans x 100..149, so its centre is 125.
            // Column 5 starts at 100 + 5×70 = 450, centre 475, and row 3 gives 100 + 210 + 25 =
            // 335. For the target, 60 + 25 = 85 and 140 + 210 + 25 = 375.
            AssertNear(new Point(125, 125), state.CornerPositionData.Entity.Reference.TopLeft);
            AssertNear(new Point(475, 125), state.CornerPositionData.Entity.Reference.TopRight);
            AssertNear(new Point(475, 335), state.CornerPositionData.Entity.Reference.BottomRight);
            AssertNear(new Point(85, 375), state.CornerPositionData.Entity.Target.BottomLeft);
            Assert.InRange(state.CalculatedReferenceRectangleWidth.Entity, 34, 35);
            Assert.InRange(state.CalculatedTargetRectangleWidth.Entity, 34, 35);
        }

        [Fact]
        public void AutomaticChartLocationDropsAnImageWhoseChartDoesNotFitTheChosenChartType()
        {
            // The target has only background, and 14×10 does not match the 6×4 chart drawn in the
            // reference.
            _store.Dispatch(new ColorMatchingDataFetchedAction { ColorMatchingData = new ColorMatchingData { Source = ChartImage(100, 100), Target = Image(640, 480, (_, _) => (30, 30, 30)) } });
            _store.Dispatch(new ColorCheckerSizeFetchedAction { ColorCheckerH = 14, ColorCheckerV = 10 });

            _store.Dispatch(new RequestPredictWhereCornerAction());
            Assert.NotNull(_store.GetState().CornerPositionData.Entity.Reference);
            // After corner prediction, only the target side is empty.
            Assert.Null(_store.GetState().CornerPositionData.Entity.Target);

            _store.Dispatch(new RequestCalculateChartElementsAction());
            // The chart-element step then empties the reference side too.
            Assert.Null(_store.GetState().CornerPositionData.Entity.Reference);
        }

        [Fact]
        public void DeltaEBeforeGivesMaxAndAverageAndWritesTheLog()
        {
            // The target differs only in red, scaled by 0.95.
            var reference = ChartColors(1, 1, 1);
            var target = ChartColors(0.95, 1, 1);

            // Called with the store's Dispatch, so ShowDeltaE's results land in _store; only the
            // Before side is measured.
            ColorMatchingMiddleware.ShowDeltaE(_store.Dispatch, reference, target, TargetImageState.Before, _directory);

            var state = _store.GetState();
            // Expected values are computed pair by pair with a default ColorSpaceData and
            // formatted with F2, like the strings in the state.
            var expected = reference.Select((r, i) => CalcPrecision.DeltaE00(r, target[i], new ColorSpaceData())).ToArray();
            Assert.Equal(expected.Max().ToString("F2"), state.DeltaEData.Entity.Before.MaxDeltaE);
            Assert.Equal(expected.Average().ToString("F2"), state.DeltaEData.Entity.Before.AverageDeltaE);
            // The After side, not measured yet, still shows "---".
            Assert.Equal("---", state.DeltaEData.Entity.After.MaxDeltaE);
            Assert.Empty(ErrorKeys(state.ErrorRectanglesData.Entity, "SourceErrorRectanglesInfo"));
            // Exactly one log file, holding 24 patch lines plus two other lines.
            var log = File.ReadAllLines(Directory.GetFiles(_directory, "DeltaE_*.csv").Single());
            Assert.Equal(2 + 24, log.Length);
        }

        [Fact]
        public void DeltaEMarksTheErrorPatchesAndComparesCarriedOverColoursAtTheEnd()
        {
            var reference = ChartColors(1, 1, 1);
            var target = ChartColors(1, 1, 1);
            (target[3], target[7]) = (target[7], target[3]);

            ColorMatchingMiddleware.ShowDeltaE(_store.Dispatch, reference, target, TargetImageState.Before, _directory);
            // The After list holds only the last four reference colours; a maximum of 0.00 shows
            // they are matched against the end of the 24 reference colours.
            ColorMatchingMiddleware.ShowDeltaE(_store.Dispatch, reference, reference.Skip(20).ToList(), TargetImageState.After, _directory);

            var state = _store.GetState();
            // The error patches marked by the Before call are still there after the After call, on
            // both sides.
            Assert.Equal(new[] { 3, 7 }, ErrorKeys(state.ErrorRectanglesData.Entity, "SourceErrorRectanglesInfo"));
            Assert.Equal(new[] { 3, 7 }, ErrorKeys(state.ErrorRectanglesData.Entity, "TargetErrorRectanglesInfo"));
            Assert.Equal("0.00", state.DeltaEData.Entity.After.MaxDeltaE);
        }

        [Fact]
        public void LutGenerationMakesA17GridLutThatCorrectsTheTarget()
        {
            // The target's red is scaled by 0.9 and its blue by 1.05, which ChartColors clamps at
            // 65535.
            _store.Dispatch(new RGBListFetchedAction { Reference = ChartColors(1, 1, 1), BeforeTarget = ChartColors(0.9, 1, 1.05) });

            _store.Dispatch(new LutGenClickedAction { AlgorithmMode = AlgorithmMode.G2, GenerateLUTSize = (int)GenerateLUTSize.Grid17, NowRectanglesCount = 24, NowImportantColorsCount = 1, Weight = (int)SelectedRectangleWeight.Low });

            var state = _store.GetState();
            var lut = state.ReadLUTFileData.Entity;
            Assert.Equal(new[] { "LUT_3D_SIZE 17" }, lut.Comment);
            Assert.Equal(17 * 17 * 17, lut.OriginalGridData.Length);
            // The index 8 + 8×17 + 8×289 puts every channel at index 8, the centre of a 17-point
            // axis, so it is the mid-grey point whatever the axis order. Red above 0.5 and blue
            // below 0.5 correct the target's low red and high blue.
            var grey = lut.OriginalGridData[8 + 8 * 17 + 8 * 17 * 17];
            Assert.True(grey.Red > 0.5 && grey.Blue < 0.5);
            // With one important colour requested, patch 23 is chosen.
            Assert.Equal(new[] { 23 }, state.ImportantColorData.Entity.ColorIndex);
            // PrevCount takes the NowRectanglesCount of 24 passed in the action.
            Assert.Equal(24, state.RectanglesCount.Entity.PrevCount);
            Assert.Equal(MessageType.Info, state.Message.Entity.MessageType);
        }

        [Fact]
        public void LutGenerationWithTooManyColoursLeavesTheCurrentImagesOut()
        {
            var messages = new List<string>();
            // Every state change is recorded, so a message that is later replaced can still be
            // found.
            _store.StateChanged += () => messages.Add(_store.GetState().Message.Entity.Sentence);
            _store.Dispatch(new RGBListFetchedAction { Reference = ChartColors(1, 1, 1), BeforeTarget = ChartColors(0.9, 1, 1) });
            // An AllCount of 640 triggers the maximum-elements error.
            _store.Dispatch(new RectanglesCountFetchedAction { RectanglesCount = new RectanglesCount { AllCount = 640 } });

            // Size and weight are passed as plain ints here rather than through the enums.
            _store.Dispatch(new LutGenClickedAction { AlgorithmMode = AlgorithmMode.G1, GenerateLUTSize = 17, NowRectanglesCount = 24, Weight = 2 });

            Assert.Contains(Resources.maximumElementsError, messages);
            // After the error, PrevCount keeps its default of 0, yet a 17³ LUT is still produced.
            Assert.Equal(0, _store.GetState().RectanglesCount.Entity.PrevCount);
            Assert.Equal(17 * 17 * 17, _store.GetState().ReadLUTFileData.Entity.OriginalGridData.Length);
        }

        [Fact]
        public void SimulationLoadsACubeMeasuresColoursAndFineTunesAGridPoint()
        {
            // A size-3 identity cube has 27 points; the centre point's green is 1/(3−1) = 0.5.
            _store.Dispatch(new LUTFileNameReadAction { LUTFileName = WriteCube("identity.cube", "LUT_3D_SIZE 3", IdentityLines(3)) });
            var lut = _store.GetState().ReadLUTFileData.Entity;
            Assert.Equal(27, lut.OriginalGridData.Length);
            Assert.Equal(0.5, lut.OriginalGridData[1 + 1 * 3 + 1 * 9].Green);

            // Two solid 20×20 images that differ only by 10 in blue.
            var left = Image(20, 20, (x, y) => (200, 100, 50));
            var right = Image(20, 20, (x, y) => (200, 100, 60));
            _store.Dispatch(new RequestLUTSimulatedReferenceMeasureColorAction { Image = left, Point = new Point(10, 10) });
            _store.Dispatch(new RequestLUTSimulatedTargetMeasureColorAction { Image = right, Point = new Point(0, 0) });

            var measured = _store.GetState().MeasureColorDeltaEData.Entity.LUTSimulated;
            // Multiplying 8-bit values by 257 maps 255 to 65535.
            var expected = CalcPrecision.DeltaE00(new RGBColorSpace { Red = 200 * 257, Green = 100 * 257, Blue = 50 * 257 }, new RGBColorSpace { Red = 200 * 257, Green = 100 * 257, Blue = 60 * 257 }, new ColorSpaceData());
            Assert.Equal(expected.ToString("F2"), measured.DeltaE);
            // x = 20 is one past the right edge of the 20-pixel image; the exception comes
            // straight out of Dispatch.
            Assert.Throws<ArgumentOutOfRangeException>(() => _store.Dispatch(new RequestLUTSimulatedTargetMeasureColorAction { Image = right, Point = new Point(20, 5) }));

            // 0.5 on a 3-point axis falls on index 1.
            _store.Dispatch(new PixelPickedAction { BeforeColorValue = new GridRGBData { Red = 0.5, Green = 0.5, Blue = 0.5 }, AfterColorValue = new GridRGBData { Red = 0.5, Green = 0.5, Blue = 0.5 } });
            Assert.Equal(1, _store.GetState().GridInfo.Entity.RGBIndex.RedIndex);
            // With AroundParamLevel 0, only the picked grid point is edited.
            _store.Dispatch(new ApplyingGridClickedAction { GridValue = new GridRGBData { Red = 0.7, Green = 0.5, Blue = 0.5 }, AroundParamLevel = 0 });

            lut = _store.GetState().ReadLUTFileData.Entity;
            // The edit goes to EditedGridData, while OriginalGridData and the corner point stay as
            // read.
            Assert.Equal(0.7, lut.EditedGridData[1 + 1 * 3 + 1 * 9].Red, 6);
            Assert.Equal(0.5, lut.OriginalGridData[1 + 1 * 3 + 1 * 9].Red);
            Assert.Equal(lut.OriginalGridData[0].Red, lut.EditedGridData[0].Red);

            // 白の画素は一番上の格子点に寄る
            _store.Dispatch(new PixelPickedAction { BeforeColorValue = new GridRGBData { Red = 1, Green = 1, Blue = 1 }, AfterColorValue = new GridRGBData { Red = 1, Green = 1, Blue = 1 } });
            // A value of 1 lands on the top index, 2.
            Assert.Equal(2, _store.GetState().GridInfo.Entity.RGBIndex.BlueIndex);
        }

        [Fact]
        public void CubeWithABlankLineAfterTheHeaderLoads()
        {
            // A blank line is placed right after the size header.
            _store.Dispatch(new LUTFileNameReadAction { LUTFileName = WriteCube("blank.cube", "LUT_3D_SIZE 3", new[] { "" }.Concat(IdentityLines(3))) });

            Assert.Equal(27, _store.GetState().ReadLUTFileData.Entity.OriginalGridData.Length);
        }

        [Theory]
        [InlineData("TITLE \"no size\"")]
        [InlineData("LUT_3D_SIZE 2")]
        public void CubeWithoutAValidSizeFails(string header)
        {
            // Both headers are followed by 27 size-3 data lines, and both must fail.
            var file = WriteCube("bad.cube", header, IdentityLines(3));

            // The FormatException leaves Dispatch, yet the message has already been set and no
            // grid data was kept.
            Assert.Throws<FormatException>(() => _store.Dispatch(new LUTFileNameReadAction { LUTFileName = file }));

            Assert.Equal(Resources.lutSizeReadError, _store.GetState().Message.Entity.Sentence);
            Assert.Null(_store.GetState().ReadLUTFileData.Entity.OriginalGridData);
        }

        [Fact]
        public void LutSettingsSeeTheLocatedChartAndGenerateTheLut()
        {
            var window = new ColorMatchingWindow(_directory);
            // The target chart is shifted and tinted (green ×0.9, blue ×0.75), so the Before ΔE is
            // not zero.
            window.ReadAndChoose(ChartImage(100, 100), ChartImage(60, 140, 1, 0.9, 0.75));

            // The auto chart-taking command fills in the Before ΔE in the store.
            window.OnUi(() => window.LutSetting.AutoChartTakingCommand.Execute());

            var before = window.Store.GetState().DeltaEData.Entity.Before;
            Assert.NotEqual("---", before.MaxDeltaE);
            // The view model's value is read on the UI thread, where it is updated.
            Assert.Equal(before.MaxDeltaE, window.OnUi(() => window.LutSetting.BeforeDeltaEMaxResult));
            // This is read off the UI thread only after the previous OnUi has finished.
            Assert.Equal(before.AverageDeltaE, window.LutSetting.BeforeDeltaEAverageResult);
            Assert.True(window.OnUi(() => window.LutSetting.LutGenCommand.CanExecute()));

            // Generating the LUT opens the simulation dialog and leaves a 33³ LUT in the store,
            // though the test chooses no size.
            window.OnUi(() => window.LutSetting.LutGenCommand.Execute());

            Assert.Equal(new[] { "LUTSimulateWindow" }, window.Dialogs.Shown);
            Assert.Equal(33 * 33 * 33, window.Store.GetState().ReadLUTFileData.Entity.OriginalGridData.Length);
        }

        [Fact]
        public void DeltaELogHasOneBlockPerMeasurementOfTheChosenPair()
        {
            var window = new ColorMatchingWindow(_directory);
            window.ReadAndChoose(ChartImage(100, 100), ChartImage(60, 140, 1, 0.9, 0.75));
            window.OnUi(() => window.LutSetting.AutoChartTakingCommand.Execute());
            // 同じ画像を同じ矩形で測り直しても新しい測定ではなく、新しい組を前の組の矩形のまま測っても組の測定ではない
            window.OnUi(() => window.ViewModel.AveragePixelValueCommand.Execute());
            window.ReadAndChoose(ChartImage(20, 60, 0.8, 0.8, 0.8), ChartImage(150, 130));
            window.OnUi(() => window.ViewModel.AveragePixelValueCommand.Execute());

            // Only this chart taking on the new pair adds the second block.
            window.OnUi(() => window.LutSetting.AutoChartTakingCommand.Execute());

            var log = File.ReadAllLines(Directory.GetFiles(_directory, "DeltaE_*.csv").Single());
            var blocks = log.Where(line => line.StartsWith("# ")).ToArray();
            Assert.Equal(2, blocks.Length);
            // Two blocks, each with 24 patch lines and two other lines.
            Assert.Equal(2 * (2 + 24), log.Length);
            var before = window.Store.GetState().DeltaEData.Entity.Before;
            // The second block's header ends with the latest Before results.
            Assert.EndsWith($"Before Max={before.MaxDeltaE} Average={before.AverageDeltaE}", blocks[1]);
        }

        /// <summary>
        /// カラーマッチング画面の ViewModel を、App と画面が作る順(カメラ管理部、カメラリスト部、LUT生成・シミュレーション設定、画面)に、
        /// StoreFactory のストアで、UI スレッドのようなスレッドで作ったもの
        /// (ストアのメッセージを表示する ColorMatching.AskMessages は WPF のメッセージボックスを使うので購読しない)
        /// </summary>
        private sealed class ColorMatchingWindow
        {
            /// <summary>
            /// Each window has its own UI-like thread, so windows in different tests do not share a
            /// queue.
            /// </summary>
            private readonly UiThreadContext _ui = new UiThreadContext();

            public ColorMatchingWindow(string logDirectory)
            {
                // Everything is built on the UI-like thread, so the store and view models capture
                // that thread's context.
                OnUi(() =>
                {
                    var factory = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance);
                    Store = factory.CreateColorMatchingStore(factory.CreateStore());
                    Store.Dispatch(new LogDirectoryFetchedAction { LogDirectory = logDirectory });
                    // These two view models are only constructed; the test does not keep them.
                    new ColorMatchingCameraManagerViewModel(Store);
                    new ColorMatchingCameraListViewModel(Store);
                    LutSetting = new LutSettingViewModel(Store, Dialogs);
                    ViewModel = new ColorMatchingViewModel(Store);
                    // Load runs only after every view model exists.
                    LutSetting.LoadCommand.Execute();
                });
            }

            public IStore<ColorMatchingState> Store { get; private set; }

            public LutSettingViewModel LutSetting { get; private set; }

            public ColorMatchingViewModel ViewModel { get; private set; }

            public RecordingDialogService Dialogs { get; } = new RecordingDialogService();

            /// <summary>
            /// 2枚の画像を読み込み、リファレンスとターゲットに選ぶ(WPF の画像の読み込みと変換はここでは動かないので、
            /// 読み込みと選択でミドルウェアが送るアクションを送る。画像は WPF の型の名前を出さずに作る)
            /// </summary>
            public void ReadAndChoose(ColorMatchingImage reference, ColorMatchingImage target)
            {
                OnUi(() =>
                {
                    foreach (var (image, name) in new[] { (reference, "reference.png"), (target, "target.png") })
                    {
                        // BitmapImage is created from a type name string, so the test code does
                        // not name the WPF type; it is created on the UI-like thread.
                        var bitmap = Activator.CreateInstance(Type.GetType("System.Windows.Media.Imaging.BitmapImage, PresentationCore"));
                        // The same bitmap instance goes into both the image and the read action.
                        typeof(ColorMatchingImage).GetProperty("Image").SetValue(image, bitmap);
                        image.FileName = name;
                        var read = new AddColorMatchingCameraAction { HostName = name };
                        typeof(AddColorMatchingCameraAction).GetProperty("Image").SetValue(read, bitmap);
                        Store.Dispatch(read);
                    }
                    // Once both images are read, the pair is chosen as reference and target.
                    Store.Dispatch(new ColorMatchingDataFetchedAction { ColorMatchingData = new ColorMatchingData { Source = reference, Target = target } });
                });
            }

            /// <summary>UI スレッドで実行し、それまでに UI スレッドに送られた処理も終えて結果を返す</summary>
            public T OnUi<T>(Func<T> func)
            {
                // The result and error are written on the UI-like thread and read here after done
                // is set.
                T result = default;
                ExceptionDispatchInfo? error = null;
                using var done = new ManualResetEventSlim();
                // The queue runs in order, so everything posted earlier finishes before this
                // callback.
                _ui.Post(_ =>
                {
                    try
                    {
                        result = func();
                    }
                    catch (Exception e)
                    {
                        // Captured so the exception is rethrown on the test thread with its
                        // original stack trace.
                        error = ExceptionDispatchInfo.Capture(e);
                    }
                    done.Set();
                }, null);
                // A callback that does not finish within 30 seconds fails the test instead of
                // hanging it.
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                error?.Throw();
                return result;
            }

            /// <summary>
            /// Wraps the action in a Func that returns 0, so both overloads share the same wait and
            /// rethrow.
            /// </summary>
            public void OnUi(Action action) => OnUi(() =>
            {
                action();
                return 0;
            });
        }

        private sealed class RecordingDialogService : IDialogService
        {
            /// <summary>
            /// Dialog names in the order they were shown, whether modal or not.
            /// </summary>
            public List<string> Shown { get; } = new();

            public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback) => Shown.Add(name);

            public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback) => Shown.Add(name);
        }

        /// <summary>
        /// 背景(30,30,30)に50画素の色パッチを70画素間隔で6×4並べたチャート画像(640×480)
        /// </summary>
        private static ColorMatchingImage ChartImage(int left, int top, double red = 1, double green = 1, double blue = 1)
        {
            return Image(640, 480, (x, y) =>
            {
                // Division truncates toward zero, so x − left = −10 still gives column 0; the
                // explicit x < left check sends such pixels to the background.
                int column = (x - left) / 70;
                int row = (y - top) / 70;
                // Example with left = 100: x = 149 has offset 49 and is in patch 0, while x = 150
                // has offset 50 and falls in the gap.
                if (x < left || y < top || column >= 6 || row >= 4 || (x - left) % 70 >= 50 || (y - top) % 70 >= 50)
                {
                    return (30, 30, 30);
                }
                int i = row * 6 + column;
                // Each channel is scaled, then truncated to an int.
                return ((int)(Chart[i, 0] * red), (int)(Chart[i, 1] * green), (int)(Chart[i, 2] * blue));
            });
        }

        /// <summary>
        /// 画素配列(BGRA)から画像を作る(WPF の画像は作らない)
        /// </summary>
        private static ColorMatchingImage Image(int width, int height, Func<int, int, (int R, int G, int B)> pixel)
        {
            var pixels = new byte[width * height * 4];
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    var (r, g, b) = pixel(x, y);
                    // Four bytes per pixel, row after row, so pixel (x, y) starts at (y × width +
                    // x) × 4.
                    int i = (y * width + x) * 4;
                    (pixels[i], pixels[i + 1], pixels[i + 2], pixels[i + 3]) = ((byte)b, (byte)g, (byte)r, 255);
                }
            }

            // The constructor is skipped; Element is set to the byte count and Stride to 4 bytes
            // per pixel times the width.
            var element = (RGBElement)RuntimeHelpers.GetUninitializedObject(typeof(RGBElement));
            typeof(RGBElement).GetProperty(nameof(RGBElement.Element)).SetValue(element, pixels.Length);
            typeof(RGBElement).GetProperty(nameof(RGBElement.Stride)).SetValue(element, width * 4);
            element.OriginalPixels = pixels;
            return new ColorMatchingImage { RGBElement = element, FileName = "chart" };
        }

        private static List<RGBColorSpace> ChartColors(double red, double green, double blue)
        {
            // Multiplying by 257 maps 8-bit to 16-bit; Math.Min keeps scale factors above 1 within
            // 65535.
            return Enumerable.Range(0, 24).Select(i => new RGBColorSpace
            {
                Red = Math.Min(65535, Chart[i, 0] * 257 * red),
                Green = Math.Min(65535, Chart[i, 1] * 257 * green),
                Blue = Math.Min(65535, Chart[i, 2] * 257 * blue),
            }).ToList();
        }

        private static IEnumerable<string> IdentityLines(int size)
        {
            // Red is innermost, so it varies fastest, then green, then blue.
            for (int b = 0; b < size; b++)
            {
                for (int g = 0; g < size; g++)
                {
                    for (int r = 0; r < size; r++)
                    {
                        // Each value is v/(size−1), written with 8 decimals; for size 3 that gives
                        // 0, 0.5 and 1.
                        yield return string.Join(" ", new[] { r, g, b }.Select(v => ((double)v / (size - 1)).ToString("F8")));
                    }
                }
            }
        }

        private string WriteCube(string name, string header, IEnumerable<string> lines)
        {
            var path = Path.Combine(_directory, name);
            // A comment line comes first, then the header, then the data lines, written as ASCII.
            File.WriteAllLines(path, new[] { "# test LUT", header }.Concat(lines), Encoding.ASCII);
            return path;
        }

        /// <summary>
        /// エラーの色パッチの番号(色は WPF の型なので、テストのコンパイルでは名前を出さない)
        /// </summary>
        private static IEnumerable<int> ErrorKeys(ErrorRectanglesData errors, string side)
        {
            // The dictionary is read by property name, and its keys are cast to int and sorted so
            // they can be compared in order.
            return ((System.Collections.IDictionary)typeof(ErrorRectanglesData).GetProperty(side).GetValue(errors)).Keys.Cast<int>().Order();
        }

        private static void AssertNear(Point expected, Point actual)
        {
            // Allows up to 2 pixels off on each axis.
            Assert.InRange(actual.X, expected.X - 2, expected.X + 2);
            Assert.InRange(actual.Y, expected.Y - 2, expected.Y + 2);
        }
    }
}
