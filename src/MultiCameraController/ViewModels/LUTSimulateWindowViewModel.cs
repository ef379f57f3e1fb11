/*
 * Simulates applying a 3D LUT to a target image, compares the result with a reference image, and
 * lets the user fine-tune one grid colour in L*a*b* terms. On open it copies images, LUT grids and
 * scope data from a Redux store. It then dispatches actions for the heavy work: LUT simulation,
 * waveform, vectorscope, colour picking, colour measuring and grid edits. StateChanged copies the
 * slices those actions change back into bindable properties. Clicks on the four image panes store
 * points and dispatch pick or measure actions, and the L/A/B percentage setters keep the slider
 * models, a cursor and a clamped a*b* circle in step. OnDialogOpened must run before most
 * commands, because they dereference _originalTargetImage and the grid models it builds.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading.Channels;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Microsoft.Win32;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.Views;
using MultiCameraController.Properties;
using OpenCvSharp;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;
using Color = System.Windows.Media.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using NLog;
using System.Windows.Input;
using MultiCameraController.ViewModels;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// Prism shows this as a dialog through IDialogAware. Closing the dialog calls Dispose, which
    /// drops image references and pixel arrays. The constructor subscribes to the store, so every
    /// dispatch made here re-enters StateChanged before the dispatch returns control to the caller.
    /// </summary>
    public class LUTSimulateWindowViewModel : BindableBase, IDisposable, IDialogAware
    {
        #region Member

        /// <summary>
        ///  Luminance最大パーセンテージ
        /// </summary>
        private const double LMaxPer = 100;

        /// <summary>
        ///  Luminance最小パーセンテージ
        /// </summary>
        private const double LMinPer = 0;

        /// <summary>
        ///  AStar最大パーセンテージ
        /// </summary>
        private const double AMaxPer = 100;

        /// <summary>
        ///  AStar最小パーセンテージ
        /// </summary>
        private const double AMinPer = -100;

        /// <summary>
        ///  BStar最大パーセンテージ
        /// </summary>
        private const double BMaxPer = 100;

        /// <summary>
        ///  BStar最小パーセンテージ
        /// </summary>
        private const double BMinPer = -100;

        /// <summary>
        /// 3DLUTディレクトリ情報
        /// </summary>
        private string _directory;

        /// <summary>
        ///  LUT適用後のターゲット画像のRGB値
        /// </summary>
        private RGBElement _simulateTargetRGB;


        /// <summary>
        /// ViewModelStoreコンテナ
        /// </summary>
        private readonly IStore<ColorMatchingState> _store;

        /// <summary>
        /// Opens the camera-finder and camera-login dialogs by name. The callbacks run when those
        /// dialogs close.
        /// </summary>
        private readonly IDialogService _dialogService;

        private string _title = MultiCameraController.Properties.Resources.lutWindow;
        public string Title
        {
            get { return _title; }
            private set { this.SetProperty(ref _title, value); }
        }
        /// <summary>
        /// Holds the address shown before any camera is picked. Only OpenFindCameraDialog replaces
        /// it, and only with a non-empty selection confirmed with OK.
        /// </summary>
        private string _ipAddress = "0.0.0.0";

        public ImageSource EditedLUTVariationImage
        {
            get { return _editedLUTVariationImage; }
            set { this.SetProperty(ref _editedLUTVariationImage, value); }
        }

        /// <summary>
        /// Set once in OnDialogOpened from the "lutFileName" parameter. It is forwarded unchanged
        /// in every LUTSimulateWindowCreatedAction, for both the simulated and the edited render.
        /// </summary>
        private bool _lutFileExists;

        /// <summary>
        /// The "---" file name lets the view show a label before OnDialogOpened replaces this with
        /// the store's source image.
        /// </summary>
        private ColorMatchingImage _referenceImage = new ColorMatchingImage() { FileName = "---" };

        public ColorMatchingImage ReferenceImage
        {
            get { return _referenceImage; }
            set { this.SetProperty(ref _referenceImage, value); }
        }

        /// <summary>
        /// The untouched target image from the store. Every simulation, waveform and vectorscope
        /// update builds a fresh Pbgra32 copy from its Image, so it must be set before any of those
        /// run.
        /// </summary>
        private ColorMatchingImage _originalTargetImage = new ColorMatchingImage() { FileName = "---" };

        private ColorMatchingImage _targetImage = new ColorMatchingImage() { FileName = "---" };

        public ColorMatchingImage TargetImage
        {
            get { return _targetImage; }
            set { this.SetProperty(ref _targetImage, value); }
        }

        private ColorMatchingImage _simulatedTargetImage = new ColorMatchingImage() { FileName = "---" };

        public ColorMatchingImage SimulatedTargetImage
        {
            get { return _simulatedTargetImage; }
            set { this.SetProperty(ref _simulatedTargetImage, value); }
        }

        private ColorMatchingImage _editedTargetImage = new ColorMatchingImage() { FileName = "---" };

        public ColorMatchingImage EditedTargetImage
        {
            get { return _editedTargetImage; }
            set { this.SetProperty(ref _editedTargetImage, value); }
        }

        private ColorMatchingImageSize _referenceImageSize;

        public ColorMatchingImageSize ReferenceImageSize
        {
            get { return _referenceImageSize; }
            set { this.SetProperty(ref _referenceImageSize, value); }
        }

        private ColorMatchingImageSize _targetImageSize;

        public ColorMatchingImageSize TargetImageSize
        {
            get { return _targetImageSize; }
            set { this.SetProperty(ref _targetImageSize, value); }
        }

        private InformationImage _referenceImageWave = new InformationImage();

        public InformationImage ReferenceImageWave
        {
            get { return _referenceImageWave; }
            set { this.SetProperty(ref _referenceImageWave, value); }
        }

        private InformationImage _referenceImageVec = new InformationImage();

        public InformationImage ReferenceImageVec
        {
            get { return _referenceImageVec; }
            set { this.SetProperty(ref _referenceImageVec, value); }
        }

        private InformationImage _targetImageWave = new InformationImage();

        public InformationImage TargetImageWave
        {
            get { return _targetImageWave; }
            set { this.SetProperty(ref _targetImageWave, value); }
        }

        private InformationImage _targetImageVec = new InformationImage();

        public InformationImage TargetImageVec
        {
            get { return _targetImageVec; }
            set { this.SetProperty(ref _targetImageVec, value); }
        }

        private InformationImage _editedtargetImageVec = new InformationImage();

        public InformationImage EditedTargetImageVec
        {
            get { return _editedtargetImageVec; }
            set { this.SetProperty(ref _editedtargetImageVec, value); }
        }

        private ColorMatchingImageSize _simulatedTargetImageSize;

        public ColorMatchingImageSize SimulatedTargetImageSize
        {
            get { return _simulatedTargetImageSize; }
            set { this.SetProperty(ref _simulatedTargetImageSize, value); }
        }

        private ColorMatchingImageSize _editedTargetImageSize;

        public ColorMatchingImageSize EditedTargetImageSize
        {
            get { return _editedTargetImageSize; }
            set { this.SetProperty(ref _editedTargetImageSize, value); }
        }

        private DispImageGridHeight _dispEditedTargetHeight;

        public DispImageGridHeight DispEditedTargetHeight
        {
            get { return _dispEditedTargetHeight; }
            set { this.SetProperty(ref _dispEditedTargetHeight, value); }
        }

        /// <summary>
        /// Grid snapshot taken at open. EditedLUTResetCommandExecute dispatches it back as both the
        /// original and the edited grid, which undoes every grid apply.
        /// </summary>
        private GridRGBData[] _originalLUTData;

        /// <summary>
        /// Rectangles received from the dialog parameter "rectangles". They are passed to every
        /// simulate and vectorscope dispatch.
        /// </summary>
        private RectangleControl[] _rectanglesInfo;
        public RectangleControl[] RectanglesInfo
        {
            get { return _rectanglesInfo; }
            set { this.SetProperty(ref _rectanglesInfo, value); }
        }

        private string _afterDeltaEMAXResult;

        /// <summary>
        /// 調整後の最大色差
        /// </summary>
        public string AfterDeltaEMAXResult
        {
            get { return _afterDeltaEMAXResult; }
            set { this.SetProperty(ref _afterDeltaEMAXResult, value); }
        }

        private string _afterDeltaEAverageResult;

        /// <summary>
        /// 調整後の最大色差の平均
        /// </summary>
        public string AfterDeltaEAverageResult
        {
            get { return _afterDeltaEAverageResult; }
            set { this.SetProperty(ref _afterDeltaEAverageResult, value); }
        }

        private SolidColorBrush _afterDeltaEMAXSimulatedChart;

        /// <summary>
        /// 調整後の最大色差部分の色(シミュレーション)
        /// </summary>
        public SolidColorBrush AfterDeltaEMAXSimulatedChart
        {
            get { return _afterDeltaEMAXSimulatedChart; }
            set { this.SetProperty(ref _afterDeltaEMAXSimulatedChart, value); }
        }

        private SolidColorBrush _afterDeltaEMAXSourceChart;

        /// <summary>
        /// 調整後の最大色差部分の色(元)
        /// </summary>
        public SolidColorBrush AfterDeltaEMAXSourceChart
        {
            get { return _afterDeltaEMAXSourceChart; }
            set { this.SetProperty(ref _afterDeltaEMAXSourceChart, value); }
        }

        private string _editedDeltaEMAXResult;

        /// <summary>
        /// 微調整後の最大色差
        /// </summary>
        public string EditedDeltaEMAXResult
        {
            get { return _editedDeltaEMAXResult; }
            set { this.SetProperty(ref _editedDeltaEMAXResult, value); }
        }

        private string _editedDeltaEAverageResult;

        /// <summary>
        /// 微調整後の最大色差の平均
        /// </summary>
        public string EditedDeltaEAverageResult
        {
            get { return _editedDeltaEAverageResult; }
            set { this.SetProperty(ref _editedDeltaEAverageResult, value); }
        }

        private SolidColorBrush _editedDeltaEMAXSimulatedChart;

        /// <summary>
        /// 微調整後の最大色差部分の色(シミュレーション)
        /// </summary>
        public SolidColorBrush EditedDeltaEMAXSimulatedChart
        {
            get { return _editedDeltaEMAXSimulatedChart; }
            set { this.SetProperty(ref _editedDeltaEMAXSimulatedChart, value); }
        }

        private SolidColorBrush _editedDeltaEMAXSourceChart;

        /// <summary>
        /// 微調整後の最大色差部分の色(元)
        /// </summary>
        public SolidColorBrush EditedDeltaEMAXSourceChart
        {
            get { return _editedDeltaEMAXSourceChart; }
            set { this.SetProperty(ref _editedDeltaEMAXSourceChart, value); }
        }

        /// <summary>
        /// "---" is shown until the first measure result arrives through MeasureColorDeltaEData in
        /// StateChanged.
        /// </summary>
        private string _simulatedMeasureColorDeltaEResult = "---";

        /// <summary>
        /// LUT適用後の比較2カ所の色差
        /// </summary>
        public string SimulatedMeasureColorDeltaEResult
        {
            get { return _simulatedMeasureColorDeltaEResult; }
            set { this.SetProperty(ref _simulatedMeasureColorDeltaEResult, value); }
        }

        /// <summary>
        /// Alpha 0 makes the swatch fully transparent until a measured colour is supplied.
        /// </summary>
        private SolidColorBrush _simulatedMeasureColorReferenceChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// LUT適用後の色開始地点の色
        /// </summary>
        public SolidColorBrush SimulatedMeasureColorReferenceChart
        {
            get { return _simulatedMeasureColorReferenceChart; }
            set { this.SetProperty(ref _simulatedMeasureColorReferenceChart, value); }
        }

        private SolidColorBrush _simulatedMeasureColorTargetChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// LUT適用後の色決着地点の色
        /// </summary>
        public SolidColorBrush SimulatedMeasureColorTargetChart
        {
            get { return _simulatedMeasureColorTargetChart; }
            set { this.SetProperty(ref _simulatedMeasureColorTargetChart, value); }
        }

        private WaveMonitorMode _selectWaveMonitorModeValue;

        /// <summary>
        /// 波形モニターモード値(Y)
        /// </summary>
        public WaveMonitorMode SelectWaveMonitorModeValue
        {
            get { return _selectWaveMonitorModeValue; }
            // Every assignment re-dispatches the waveform update with the current edited grid,
            // even when the mode is unchanged, because the SetProperty result is not checked.
            set
            {
                this.SetProperty(ref _selectWaveMonitorModeValue, value);
                var state = _store.GetState();
                UpdateWaveMonitorModeProperty(state.ReadLUTFileData.Entity.EditedGridData);
            }
        }

        private int _selectVecScopeModeIndex;

        /// <summary>
        /// ベクトルスコープモード値(Normal)
        /// </summary>
        public int SelectVecScopeModeIndex
        {
            get { return _selectVecScopeModeIndex; }
            // The index is mapped to a vectorscope mode in UpdateVecScopeModeProperty: 0 is
            // Normal, 1 is ColorChart, 2 is Overlap, and anything else, such as -1 when nothing is
            // selected, falls back to Normal. Index 2 also stops the click handlers before picking
            // colours.
            set
            {
                this.SetProperty(ref _selectVecScopeModeIndex, value);
                var state = _store.GetState();
                UpdateVecScopeModeProperty(state.ReadLUTFileData.Entity.EditedGridData);
            }
        }

        private VecScopeScale _selectVecScopeScaleValue;

        /// <summary>
        /// ベクトルスコープ倍率値(1倍)
        /// </summary>
        public VecScopeScale SelectVecScopeScaleValue
        {
            get { return _selectVecScopeScaleValue;}
            // Changing the scale re-dispatches the same vectorscope update as a mode change, using
            // the new scale together with the current mode index.
            set
            {
                this.SetProperty(ref _selectVecScopeScaleValue, value);
                var state = _store.GetState();
                UpdateVecScopeModeProperty(state.ReadLUTFileData.Entity.EditedGridData);
            }
        }

        private WaveMonitorModeSelectorSource[] _waveMonitorModeSelectorSource;

        /// <summary>
        /// 波形モニターモードセレクターソース
        /// </summary>
        public WaveMonitorModeSelectorSource[] WaveMonitorModeSelectorSource
        {
            get { return _waveMonitorModeSelectorSource; }
            set { this.SetProperty(ref _waveMonitorModeSelectorSource, value); }
        }

        private VecScopeModeSelectorSource[] _vecScopeModeSelectorSource;

        /// <summary>
        /// ベクトルスコープモードセレクターソース
        /// </summary>
        public VecScopeModeSelectorSource[] VecScopeModeSelectorSource
        {
            get { return _vecScopeModeSelectorSource; }
            set { this.SetProperty(ref _vecScopeModeSelectorSource, value); }
        }

        private VecScopeScaleSelectorSource[] _vecScopeScaleSelectorSource;

        /// <summary>
        /// ベクトルスコープ倍率セレクターソース
        /// </summary>
        public VecScopeScaleSelectorSource[] VecScopeScaleSelectorSource
        {
            get { return _vecScopeScaleSelectorSource; }
            set { this.SetProperty(ref _vecScopeScaleSelectorSource, value); }
        }

        private string _editedMeasureColorDeltaEResult = "---";

        /// <summary>
        /// 微調整後の比較2カ所の色差
        /// </summary>
        public string EditedMeasureColorDeltaEResult
        {
            get { return _editedMeasureColorDeltaEResult; }
            set { this.SetProperty(ref _editedMeasureColorDeltaEResult, value); }
        }

        private SolidColorBrush _editedMeasureColorReferenceChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// 微調整後の色開始地点の色
        /// </summary>
        public SolidColorBrush EditedMeasureColorReferenceChart
        {
            get { return _editedMeasureColorReferenceChart; }
            set { this.SetProperty(ref _editedMeasureColorReferenceChart, value); }
        }

        private SolidColorBrush _editedMeasureColorTargetChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// 微調整後の色決着地点の色
        /// </summary>
        public SolidColorBrush EditedMeasureColorTargetChart
        {
            get { return _editedMeasureColorTargetChart; }
            set { this.SetProperty(ref _editedMeasureColorTargetChart, value); }
        }

        private SolidColorBrush _pickedColorChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// 調整前のサンプル色
        /// </summary>
        public SolidColorBrush PickedColorChart
        {
            get { return _pickedColorChart; }
            set { this.SetProperty(ref _pickedColorChart, value); }
        }

        private SolidColorBrush _editedColorChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        /// <summary>
        /// 調整後のサンプル色
        /// </summary>
        public SolidColorBrush EditedColorChart
        {
            get { return _editedColorChart; }
            set { this.SetProperty(ref _editedColorChart, value); }
        }

        /// <summary>
        /// Passed with ApplyingGridClickedAction when a grid colour is applied. It is reset to 0
        /// whenever a new colour is picked or the edit is reset.
        /// </summary>
        private int _aroundParamLevel;

        /// <summary>
        /// 周辺パラメータレベル
        /// </summary>
        public int AroundParamLevel
        {
            get { return _aroundParamLevel; }
            set { this.SetProperty(ref _aroundParamLevel, value); }
        }

        /// <summary>
        /// Lstar調整用コントロールのモデル
        /// </summary>
        private TuningColorParam _gridLStar;

        /// <summary>
        /// Lstar調整用コントロールのモデル
        /// </summary>
        public TuningColorParam GridLStar
        {
            get { return _gridLStar; }
            set { this.SetProperty(ref _gridLStar, value); }
        }

        /// <summary>
        /// Astar調整用コントロールのモデル
        /// </summary>
        private TuningColorParam _gridAStar;

        /// <summary>
        /// Astar調整用コントロールのモデル
        /// </summary>
        public TuningColorParam GridAStar
        {
            get { return _gridAStar; }
            set { this.SetProperty(ref _gridAStar, value); }
        }

        /// <summary>
        /// Bstar調整用コントロールのモデル
        /// </summary>
        private TuningColorParam _gridBStar;

        /// <summary>
        /// Bstar調整用コントロールのモデル
        /// </summary>
        public TuningColorParam GridBStar
        {
            get { return _gridBStar; }
            set { this.SetProperty(ref _gridBStar, value); }
        }

        /// <summary>
        /// Luminanceパーセンテージ
        /// </summary>
        private double _gridLStarPercentage;

        /// <summary>
        /// Luminanceパーセンテージ
        /// </summary>
        public double GridLStarPercentage
        {
            get { return _gridLStarPercentage; }
            // The value is clamped to 0–100 before it is stored. For example, 130 is stored as 100
            // and -5 is stored as 0.
            set
            {
                if (value > LMaxPer)
                {
                    value = LMaxPer;
                }
                else if (value < LMinPer)
                {
                    value = LMinPer;
                }

                this.SetProperty(ref _gridLStarPercentage, value);
                // Converts the percentage into the L slider model. With LMinPer at 0 the offset
                // term is zero, so 50% gives MinValue + 50 × PlusOffset.
                GridLStar.Value = GridLStar.MinValue + ((GridLStarPercentage + Math.Abs(LMinPer)) * GridLStar.PlusOffset);

                // Each change asks the store to redraw the a*b* colour circle at this luminance.
                // The new map comes back through LabColorCircle in StateChanged.
                _store.Dispatch(new CreateLabColorCircleAction { Luminance = value });
            }
        }

        /// <summary>
        /// AStarパーセンテージ
        /// </summary>
        private double _gridAStarPercentage;

        /// <summary>
        /// AStarパーセンテージ
        /// </summary>
        public double GridAStarPercentage
        {
            get { return _gridAStarPercentage; }
            set
            {
                if (value > AMaxPer)
                {
                    value = AMaxPer;
                }
                else if (value < AMinPer)
                {
                    value = AMinPer;
                }

                // Keeps (a*, b*) inside a circle of radius 100 by shrinking b* when needed. For
                // example, setting a* = 80 while b* = 80 gives a radius of about 113. The code
                // then computes acos(0.8) ≈ 0.6435 and 100·sin of that = 60, so b* becomes 60 with
                // its sign kept, and the point lands on the circle.
                if (Math.Sqrt(Math.Pow(value, 2) + Math.Pow(GridBStarPercentage, 2)) > AMaxPer)
                {
                    var radian = Math.Acos(value / AMaxPer);

                    var angleAcos = Math.Round(AMaxPer * Math.Sin(radian), 4, MidpointRounding.AwayFromZero);

                    // Math.Sign keeps b* on its current side of zero. Setting GridBStarPercentage
                    // here runs the b* setter while _gridAStarPercentage still holds the old a*,
                    // because the new a* is stored only afterwards.
                    GridBStarPercentage = Math.Sign(angleAcos * GridBStarPercentage) * angleAcos;
                }

                this.SetProperty(ref _gridAStarPercentage, value);
                // The int cast truncates toward zero, so 45.7 puts the cursor at X = 45.
                // CursorPoint uses centre-relative units in the range -100 to 100.
                CursorPoint = new Point { X = (int)value, Y = CursorPoint.Y };

                // Positive percentages scale by PlusOffset and negative ones by MinusOffset. For
                // example, -20% gives 20 × MinusOffset.
                GridAStar.Value = value >= 0 ? value * GridAStar.PlusOffset : Math.Abs(value) * GridAStar.MinusOffset;
            }
        }

        /// <summary>
        /// BStarパーセンテージ
        /// </summary>
        private double _gridBStarPercentage;

        /// <summary>
        /// BStarパーセンテージ
        /// </summary>
        public double GridBStarPercentage
        {
            get { return _gridBStarPercentage; }
            set
            {
                if (value > BMaxPer)
                {
                    value = BMaxPer;
                }
                else if (value < BMinPer)
                {
                    value = BMinPer;
                }

                // This is the mirror of the a* clamp. For example, b* = 100 with a* = 100 gives
                // asin(1) = π/2 and cos(π/2) rounds to 0, so a* becomes 0 and the point sits at
                // the top of the circle.
                if (Math.Sqrt(Math.Pow(GridAStarPercentage, 2) + Math.Pow(value, 2)) > BMaxPer)
                {
                    var radian = Math.Asin(value / BMaxPer);

                    var angleAsin = Math.Round(BMaxPer * Math.Cos(radian), 4, MidpointRounding.AwayFromZero);

                    GridAStarPercentage = Math.Sign(angleAsin * GridAStarPercentage) * angleAsin;
                }

                this.SetProperty(ref _gridBStarPercentage, value);
                // Y is negated because screen Y grows downward while b* grows upward. For example,
                // b* = 60 gives Y = -60.
                CursorPoint = new Point { X = CursorPoint.X, Y = -(int)value };

                GridBStar.Value = value >= 0 ? value * GridBStar.PlusOffset : Math.Abs(value) * GridBStar.MinusOffset;
            }
        }

        /// <summary>
        /// 色空間データ
        /// </summary>
        private ColorSpaceData _colorSpaceData;

        private ImageSource _labColorMap;
        public ImageSource LabColorMap
        {
            get { return _labColorMap; }
            set { this.SetProperty(ref _labColorMap, value); }
        }

        private Point _cursorPoint;

        public Point CursorPoint
        {
            get { return _cursorPoint; }
            set { this.SetProperty(ref _cursorPoint, value); }
        }

        /// <summary>
        /// 微調整Slider可否
        /// </summary>
        private bool _isEnabledTuningColorSlider;

        /// <summary>
        /// 微調整Slider可否
        /// </summary>
        public bool IsEnabledTuningColorSlider
        {
            get { return _isEnabledTuningColorSlider; }
            set { this.SetProperty(ref _isEnabledTuningColorSlider, value); }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddress
        {
            get { return _ipAddress; }
            set
            {
                this.SetProperty(ref _ipAddress, value);
            }
        }

        /// <summary>
        /// Despite the name, this command only opens the CameraLogin dialog with NeedLutFile set to
        /// false. Nothing is sent from this class.
        /// </summary>
        private DelegateCommand _lUTSendCommand;

        /// <summary>
        /// LUT転送を実行可能かどうかを判断する処理
        /// </summary>
        public DelegateCommand LUTSendCommand => _lUTSendCommand ?? (_lUTSendCommand = new DelegateCommand(OpenCameraLogin));

        private DelegateCommand<SizeChangedEventArgs> _simulatedImageSizeChangedCommand;

        /// <summary>
        /// Built lazily on first access. The same instance is returned afterwards, so bindings keep
        /// a stable command.
        /// </summary>
        public DelegateCommand<SizeChangedEventArgs> SimulatedImageSizeChangedCommand => _simulatedImageSizeChangedCommand ?? (_simulatedImageSizeChangedCommand = new DelegateCommand<SizeChangedEventArgs>(SimulatedImageSizeChangedCommandExecute));

        private DelegateCommand<SizeChangedEventArgs> _editedImageSizeChangedCommand;

        public DelegateCommand<SizeChangedEventArgs> EditedImageSizeChangedCommand => _editedImageSizeChangedCommand ?? (_editedImageSizeChangedCommand = new DelegateCommand<SizeChangedEventArgs>(EditedImageSizeChangedCommandExecute));

        private DelegateCommand<Point?> _referenceImageClickCommand;

        /// <summary>
        /// 比較前画像のクリック地点の座標
        /// </summary>
        public DelegateCommand<Point?> ReferenceImageClickedCommand => _referenceImageClickCommand ?? (_referenceImageClickCommand = new DelegateCommand<Point?>(point =>
        {
            // The store is read before the point check. OriginalGridData from this snapshot feeds
            // the vectorscope pick below.
            var state = _store.GetState();

            if (point.HasValue)
            {
                // Clicks do nothing unless the measure toggle for the LUT-applied panes is on. The
                // wait cursor is set only after this check passes.
                if (!_isCheckedSimulatedMeasureColorButton) return;

                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // Keeps the previous reference point so an out-of-range click can be rolled back
                // in the catch below.
                var clickPoint = _referenceMeasurePoint;

                try
                {
                    _referenceMeasurePoint = point.Value;

                    // LUT適用後の比較対象1の値を取得
                    CalcSimulatedReferenceMeasureColor();

                    // In Overlap mode, index 2, only the measure colour is updated. The wait
                    // cursor must be cleared here because this return skips the reset at the end
                    // of the try block.
                    if (SelectVecScopeModeIndex == 2)
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;

                        return;
                    }

                    // 調整前のサンプル色の色を取得
                    CalcPickUpColorReference(point.Value, state.ReadLUTFileData.Entity.OriginalGridData);

                    // 調整後の色算出
                    CalcEditedColorReference(point.Value);

                    // _pickedPoint is shared with the target and edited panes. The last click on
                    // any of them decides where LUTEdit recomputes the edited sample colour.
                    _pickedPoint = point.Value;

                    _referenceMeasurePoint = point.Value;
                    // The reference point is measured a second time, after the pick and
                    // edited-colour dispatches have run.
                    CalcSimulatedReferenceMeasureColor();

                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    // An ArgumentOutOfRangeException restores the previous point and only logs the
                    // error. Any other exception keeps the new point and shows an error message
                    // through the store.
                    _referenceMeasurePoint = clickPoint;
                    NLog.LogManager.GetCurrentClassLogger().Info(ex.Message);

                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
                catch (Exception ex)
                {
                    NLog.LogManager.GetCurrentClassLogger().Info(ex.Message);

                    System.Windows.Input.Mouse.OverrideCursor = null;

                    _store.Dispatch(new OnConfirmedResultAction
                    {
                        Message = new Message

                        {
                            Sentence = ex.Message,
                            MessageType = MessageType.Error,
                        },
                    });
                }
            }
        }));

        private DelegateCommand<Point?> _targetImageClickCommand;

        /// <summary>
        /// ターゲット画像のクリック地点の座標
        /// </summary>
        public DelegateCommand<Point?> TargetImageClickedCommand => _targetImageClickCommand ?? (_targetImageClickCommand = new DelegateCommand<Point?>(point =>
        {
            var state = _store.GetState();
            if (point.HasValue)
            {
                if (!_isCheckedSimulatedMeasureColorButton) return;

                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // Same flow as the reference pane, but it stores the target measure point and
                // picks from TargetImage against the original target. Unlike the reference
                // handler, it measures only once.
                var clickPoint = _targetMeasurePoint;

                try
                {
                    _targetMeasurePoint = point.Value;

                    // LUT適用後の比較対象2の値を取得
                    CalcSimulatedTargetMeasureColor();

                    if (SelectVecScopeModeIndex == 2)
                    {
                        System.Windows.Input.Mouse.OverrideCursor = null;

                        return;
                    }

                    // 調整前のサンプル色の色を取得
                    CalcPickUpColorTarget(point.Value, state.ReadLUTFileData.Entity.OriginalGridData);

                    // 調整後の色算出
                    CalcEditedColorTarget(point.Value);

                    _pickedPoint = point.Value;

                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    _targetMeasurePoint = clickPoint;
                    NLog.LogManager.GetCurrentClassLogger().Info(ex.Message);

                    System.Windows.Input.Mouse.OverrideCursor = null;
                }
                catch (Exception ex)
                {
                    NLog.LogManager.GetCurrentClassLogger().Info(ex.Message);

                    System.Windows.Input.Mouse.OverrideCursor = null;

                    _store.Dispatch(new OnConfirmedResultAction
                    {
                        Message = new Message

                        {
                            Sentence = ex.Message,
                            MessageType = MessageType.Error,
                        },
                    });
                }
            }
        }));

        private DelegateCommand<Point?> _simulatedTargetImageClickCommand;

        /// <summary>
        /// 比較前LUT適用後画像のクリック地点の座標
        /// </summary>
        public DelegateCommand<Point?> SimulatedTargetImageClickedCommand => _simulatedTargetImageClickCommand ?? (_simulatedTargetImageClickCommand = new DelegateCommand<Point?>(point =>
        {
            // Unlike the two upper panes, this runs whether the measure toggle is on or off. The
            // point becomes the edited reference measure point, and the colour is then picked from
            // the reference image.
            if (point.HasValue)
            {
                _simulatedTargetMeasurePoint = point.Value;
                CalcEditedReferenceMeasureColor();

                CalcPickUpColorEditReference(point.Value);

            }
        }));

        private DelegateCommand<Point?> _editedTargetImageClickCommand;

        /// <summary>
        /// 微調整後画像のクリック地点の座標
        /// </summary>
        public DelegateCommand<Point?> EditedTargetImageClickedCommand => _editedTargetImageClickCommand ?? (_editedTargetImageClickCommand = new DelegateCommand<Point?>(point =>
        {
            if (point.HasValue)
            {
                // サンプル色の数値を変化させる
                _pickedPoint = point.Value;
                // This pick enables the tuning sliders and moves them to the clicked colour.
                // CalcEditedColor then compares the simulated and edited panes at the same point.
                CalcPickUpColor(_pickedPoint);

                // 調整後の色算出
                CalcEditedColor(_pickedPoint);

                // 微調整後の比較対象2の値を取得
                _editedTargetMeasurePoint = point.Value;
                // The same click point is used for the edited-target measurement, so the pick and
                // the measurement always refer to one pixel.
                CalcEditedTargetMeasureColor();
            }
        }));

        private DelegateCommand<RoutedEventArgs> _referenceImageLoadedCommand;

        /// <summary>
        /// 比較前画像が読み込まれた時の処理
        /// </summary>
        public DelegateCommand<RoutedEventArgs> ReferenceImageLoadedCommand => _referenceImageLoadedCommand ?? (_referenceImageLoadedCommand = new DelegateCommand<RoutedEventArgs>(e =>
        {
            if (e.Source is System.Windows.Controls.Image image)
            {
                // Records the bitmap's pixel size and the control's floored on-screen size. For
                // example, a 1920×1080 bitmap drawn 640.7 px wide gives NewSize.Width 640.
                ReferenceImageSize = new ColorMatchingImageSize
                {
                    ImageSize = new Size(((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelHeight),
                    NewSize = new Size
                    {
                        Width = (int)Math.Floor(image.ActualWidth),
                        Height = (int)Math.Floor(image.ActualHeight),
                    },
                };
            }
        }));

        private DelegateCommand<RoutedEventArgs> _targetImageLoadedCommand;

        /// <summary>
        /// 比較対象1画像が読み込まれた時の処理
        /// </summary>
        public DelegateCommand<RoutedEventArgs> TargetImageLoadedCommand => _targetImageLoadedCommand ?? (_targetImageLoadedCommand = new DelegateCommand<RoutedEventArgs>(e =>
        {
            if (e.Source is System.Windows.Controls.Image image)
            {
                TargetImageSize = new ColorMatchingImageSize
                {
                    ImageSize = new Size(((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelHeight),
                    NewSize = new Size
                    {
                        Width = (int)Math.Floor(image.ActualWidth),
                        Height = (int)Math.Floor(image.ActualHeight),
                    },
                };
            }
        }));

        private DelegateCommand<RoutedEventArgs> _simulatedTargetImageLoadedCommand;

        /// <summary>
        /// 比較前LUT適用後画像が読み込まれた時の処理
        /// </summary>
        public DelegateCommand<RoutedEventArgs> SimulatedTargetImageLoadedCommand => _simulatedTargetImageLoadedCommand ?? (_simulatedTargetImageLoadedCommand = new DelegateCommand<RoutedEventArgs>(e =>
        {
            if (e.Source is System.Windows.Controls.Image image)
            {
                SimulatedTargetImageSize = new ColorMatchingImageSize
                {
                    ImageSize = new Size(((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelHeight),
                    NewSize = new Size
                    {
                        Width = (int)Math.Floor(image.ActualWidth),
                        Height = (int)Math.Floor(image.ActualHeight),
                    },
                };
            }
        }));

        private DelegateCommand<RoutedEventArgs> _editedTargetImageLoadedCommand;

        /// <summary>
        /// 微調整後画像が読み込まれた時の処理
        /// </summary>
        public DelegateCommand<RoutedEventArgs> EditedTargetImageLoadedCommand => _editedTargetImageLoadedCommand ?? (_editedTargetImageLoadedCommand = new DelegateCommand<RoutedEventArgs>(e =>
        {
            if (e.Source is System.Windows.Controls.Image image)
            {
                EditedTargetImageSize = new ColorMatchingImageSize
                {
                    ImageSize = new Size(((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)image.Source).PixelHeight),
                    NewSize = new Size
                    {
                        Width = (int)Math.Floor(image.ActualWidth),
                        Height = (int)Math.Floor(image.ActualHeight),
                    },
                };
            }
        }));

        private DelegateCommand _lutSaveCommand;

        /// <summary>
        /// LUT保存ボタンコマンド
        /// </summary>
        public DelegateCommand LUTSaveCommand => _lutSaveCommand ?? (_lutSaveCommand = new DelegateCommand(() =>
        {
            var state = _store.GetState();
            // Saves the grid as loaded, ignoring any fine-tuning. EditedLUTSaveCommand saves the
            // edited grid instead.
            this.LUTSave(state.ReadLUTFileData.Entity.OriginalGridData);
        }));

        private DelegateCommand _onSelectCameraButtonClicked;

        public DelegateCommand OnSelectCameraButtonClicked => _onSelectCameraButtonClicked ?? (_onSelectCameraButtonClicked = new DelegateCommand(OpenFindCameraDialog));

        private DelegateCommand _editedLUTSaveCommand;

        /// <summary>
        /// 微調整後LUT保存ボタンコマンド
        /// </summary>
        public DelegateCommand EditedLUTSaveCommand => _editedLUTSaveCommand ?? (_editedLUTSaveCommand = new DelegateCommand(() =>
        {
            var state = _store.GetState();
            this.LUTSave(state.ReadLUTFileData.Entity.EditedGridData);
        }));

        private DelegateCommand _gridApplyedCommand;

        /// <summary>
        /// Grid適用ボタンコマンド
        /// </summary>
        public DelegateCommand GridApplyedCommand => _gridApplyedCommand ?? (_gridApplyedCommand = new DelegateCommand(GridApplyedCommandExecute, CanGridApplyedCommandExecute));

        private DelegateCommand _editedLUTResetCommand;

        /// <summary>
        /// 微調整後LUT戻すボタンコマンド
        /// </summary>
        public DelegateCommand EditedLUTResetCommand => _editedLUTResetCommand ?? (_editedLUTResetCommand = new DelegateCommand(EditedLUTResetCommandExecute));

        // LUT適用後の比較対象画像のチェック状態
        private bool _isCheckedSimulatedMeasureColorButton;

        // 微調整後の比較対象画像のチェック状態
        private bool _isCheckedEditedMeasureColorButton;

        private DelegateCommand _simulatedMeasureColorButtonCommand;

        /// <summary>
        /// LUT適用後の比較画像が表示されている状態の時の処理
        /// </summary>
        public DelegateCommand SimulatedMeasureColorButtonCommand => _simulatedMeasureColorButtonCommand ?? (_simulatedMeasureColorButtonCommand = new DelegateCommand(() =>
        {
            // 測色ボタンのチェック状態反転
            _isCheckedSimulatedMeasureColorButton = !_isCheckedSimulatedMeasureColorButton;
        }));

        private DelegateCommand _editedMeasureColorButtonCommand;

        /// <summary>
        /// 微調整後の比較画像が表示されている状態の時の処理
        /// </summary>
        public DelegateCommand EditedMeasureColorButtonCommand => _editedMeasureColorButtonCommand ?? (_editedMeasureColorButtonCommand = new DelegateCommand(() =>
        {
            _isCheckedEditedMeasureColorButton = !_isCheckedEditedMeasureColorButton;
        }));

        // ターゲット画像のLUT適用表示状態
        private bool _isLutApply = true;

        /// <summary>
        /// 比較対象画像切替表示状態
        /// </summary>
        private DelegateCommand<bool?> _targetChangedButtonCommand;

        /// <summary>
        /// 画像切り替えボタンの精査処理
        /// </summary>
        public DelegateCommand<bool?> TargetChangedButtonCommand => _targetChangedButtonCommand ?? (_targetChangedButtonCommand = new DelegateCommand<bool?>(ChangeDispTargetImage));

        private DelegateCommand<bool?> _simulatedTargetChangedButtonCommand;

        /// <summary>
        /// 比較対象画像切替表示状態
        /// </summary>
        public DelegateCommand<bool?> SimulatedTargetChangedButtonCommand => _simulatedTargetChangedButtonCommand ?? (_simulatedTargetChangedButtonCommand = new DelegateCommand<bool?>(ChangeDispSimulatedTargetImage));

        private DelegateCommand<bool?> _lutEffectedButtonCommand;

        /// <summary>
        /// LUT適用画像切替表示状態
        /// </summary>
        public DelegateCommand<bool?> LUTEffectedButtonCommand => _lutEffectedButtonCommand ?? (_lutEffectedButtonCommand = new DelegateCommand<bool?>(ChangeDispEditedTargetImage));

        private DelegateCommand<Point?> _movedCursorCommand;

        /// <summary>
        /// Cursorが動いた際に座標取得
        /// </summary>
        public DelegateCommand<Point?> MovedCursorCommand => _movedCursorCommand ?? (_movedCursorCommand = new DelegateCommand<Point?>(MovedCursorCommandExecute));

        /// <summary>
        /// サンプル点
        /// </summary>
        private Point _pickedPoint;

        // 調整前の比較対象1参照用ポイント
        private Point _referenceMeasurePoint;

        // 調整前の比較対象2参照用ポイント
        private Point _targetMeasurePoint;

        // 調整後の比較対象2のポイント
        private Point _simulatedTargetMeasurePoint;

        // 微調整後の比較対象2のポイント
        private Point _editedTargetMeasurePoint;

        private ImageSource _editedLUTVariationImage;

        #endregion

        #region Constructor

        /// <summary>
        /// The StateChanged subscription is what turns store updates into property changes. Without
        /// it, none of the result properties below would ever update.
        /// </summary>
        public LUTSimulateWindowViewModel(IStore<ColorMatchingState> store, IDialogService dialog)
        {
            this._store = store;
            this._dialogService = dialog;

            this._store.StateChanged += this.StateChanged;
        }

        #endregion

        #region Method

        /// <summary>
        /// LUT適用後の比較、サンプル点の色表示
        /// </summary>
        /// <param name="parameters">パラメータ</param>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The rectangles come from the caller and are kept for every later simulate and
            // vectorscope dispatch.
            this.RectanglesInfo = parameters.GetValue<RectangleControl[]>("rectangles");
            // Only a non-empty lutFileName counts as an existing LUT file.
            this._lutFileExists = parameters.GetValue<string>("lutFileName") != string.Empty;

            var state = this._store.GetState();

            // The log directory becomes the initial folder of the LUT save dialog.
            this._directory = state.LogDirectory.Entity;

            this.ReferenceImage = state.ColorMatchingData.Entity.Source;
            this._originalTargetImage = state.ColorMatchingData.Entity.Target;
            this.TargetImage = state.ColorMatchingData.Entity.Target;
            // All three target panes start on the same store image. LUTSimulate then replaces each
            // of them with a bitmap built from the simulated pixels.
            this.SimulatedTargetImage = state.ColorMatchingData.Entity.Target;
            this.EditedTargetImage = state.ColorMatchingData.Entity.Target;
            this.ReferenceImageWave = state.WaveMonitorData.Entity.Source;
            this.ReferenceImageVec = state.VecScopeData.Entity.Source;
            this.TargetImageWave = state.WaveMonitorData.Entity.After;
            this.TargetImageVec = state.VecScopeData.Entity.After;
            this.EditedTargetImageVec = state.VecScopeDataEdited.Entity.After;

            byte[] convertedPixels = new byte[this._originalTargetImage.RGBElement.OriginalPixels.Length];
            // Creates a zero-filled Pbgra32 bitmap with the original target's width, height and
            // stride. It stays blank until EditedLUTVariationData arrives in StateChanged.
            this.EditedLUTVariationImage = System.Windows.Media.Imaging.BitmapSource.Create(((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image).PixelHeight, 96, 96,
                PixelFormats.Pbgra32, null, convertedPixels, this._originalTargetImage.RGBElement.Stride);

            // The unedited row starts at full star height and the edited row at zero, matching an
            // unchecked LUT-effect toggle.
            this.DispEditedTargetHeight = new DispImageGridHeight
            {
                Before = new GridLength(1, GridUnitType.Star),
                After = new GridLength(0),
            };

            this._originalLUTData = state.ReadLUTFileData.Entity.OriginalGridData;
            // Measure results left in the store from an earlier session are cleared before any new
            // click can combine with them.
            this._store.Dispatch(new MeasureColorFetchedAction
            {
                // LUT適用後の比較対象画像1,2のデータクリア
                LUTSimulated = new MeasureColor
                {
                    ReferenceMeasureColor = null,
                    TargetMeasureColor = null,
                },

                // 微調整後の比較対象画像1,2のデータクリア
                LUTEdited = new MeasureColor
                {
                    ReferenceMeasureColor = null,
                    TargetMeasureColor = null,
                },
            });

            // Builds the grid models before LUTSimulate runs. The percentage setters, and the grid
            // apply after them, read GridLStar, GridAStar and GridBStar.
            this.InitColorSpaceData();

            this.LUTSimulate(state.ReadLUTFileData.Entity.OriginalGridData);

            // The state is re-read because LUTSimulate's dispatches replaced the earlier snapshot.
            // The edited ΔE then starts equal to the simulated ΔE, since no edit has been applied
            // yet.
            state = this._store.GetState();

            this._store.Dispatch(
            new DeltaEDataFetchedAction
            {
                Edited = state.DeltaEData.Entity.After,
            });
        }

        #region CanCloseDialog, Closeメソッド

        /// <summary>
        /// 閉じる前に確認
        /// </summary>
        /// <returns></returns>
        public bool CanCloseDialog() => true;

        /// <summary>
        /// 破棄処理
        /// </summary>
        public void Dispose()
        {
            ReferenceImage = null;
            this._originalTargetImage = null;
            TargetImage = null;

            // LUTSimulate can leave the simulated pane sharing its RGBElement with the store's
            // source or target image. Channel arrays are cleared only when neither store image
            // uses the same element, so the store's images keep their pixels.
            var sharedImages = this._store.GetState().ColorMatchingData.Entity;
            if (!ReferenceEquals(this._simulatedTargetImage.RGBElement, sharedImages.Source?.RGBElement)
                && !ReferenceEquals(this._simulatedTargetImage.RGBElement, sharedImages.Target?.RGBElement))
            {
                this._simulatedTargetImage.RGBElement.Red = null;
                this._simulatedTargetImage.RGBElement.Green = null;
                this._simulatedTargetImage.RGBElement.Blue = null;
                this._simulatedTargetImage.RGBElement.OriginalPixels = null;
            }
            this._simulatedTargetImage = null;

            // Releases the channel and pixel arrays of the edited pane's RGBElement before
            // dropping the image itself.
            this._editedTargetImage.RGBElement.Red = null;
            this._editedTargetImage.RGBElement.Green = null;
            this._editedTargetImage.RGBElement.Blue = null;
            this._editedTargetImage.RGBElement.OriginalPixels = null;
            this._editedTargetImage = null;

            GC.SuppressFinalize(this);
        }

        public event Action<IDialogResult> RequestClose;

        // <summary>
        // 閉じた時に呼び出される処理
        // </summary>
        public void OnDialogClosed() => Dispose();

        #endregion

        /// <summary>
        /// ストア通知処理
        /// </summary>
        private void StateChanged()
        {
            // Each block runs only when its slice's IsChanged flag is set, so only the slices
            // touched by the last dispatch are copied.
            var state = this._store.GetState();
            if (state.DeltaEData.IsChanged)
            {
                // Copies both the simulated and the edited ΔE summaries together, because
                // DeltaEDataFetchedAction may replace either one.
                this.AfterDeltaEMAXResult = state.DeltaEData.Entity.After.MaxDeltaE;                                        // 調整後の最大色差
                this.AfterDeltaEMAXSourceChart = new SolidColorBrush(state.DeltaEData.Entity.After.MaxSourceChart);         // 調整後の最大色差の結果部分の色
                this.AfterDeltaEMAXSimulatedChart = new SolidColorBrush(state.DeltaEData.Entity.After.MaxTargetChart);      // 調整後の最大色差の仮想適用後部分の色
                this.AfterDeltaEAverageResult = state.DeltaEData.Entity.After.AverageDeltaE;                                // 調整後の平均色差

                this.EditedDeltaEMAXResult = state.DeltaEData.Entity.Edited.MaxDeltaE;                                      // 微調整後の最大色差
                this.EditedDeltaEMAXSourceChart = new SolidColorBrush(state.DeltaEData.Entity.Edited.MaxSourceChart);       // 微調整後の最大色差の結果部分の色
                this.EditedDeltaEMAXSimulatedChart = new SolidColorBrush(state.DeltaEData.Entity.Edited.MaxTargetChart);    // 微調整後の最大色差の仮想適用後部分の色
                this.EditedDeltaEAverageResult = state.DeltaEData.Entity.Edited.AverageDeltaE;                              // 微調整後の平均色差
            }

            if (state.EditedColor.IsChanged)
            {
                // The channels are scaled to 0–255 from a 0–1 range. Convert.ToByte rounds half to
                // even, so 0.5 × 255 = 127.5 becomes 128. A value outside the byte range throws
                // OverflowException.
                byte red = Convert.ToByte(state.EditedColor.Entity.Before.Red * 255);
                byte green = Convert.ToByte(state.EditedColor.Entity.Before.Green * 255);
                byte blue = Convert.ToByte(state.EditedColor.Entity.Before.Blue * 255);

                this.PickedColorChart = new SolidColorBrush(Color.FromRgb(red, green, blue));

                red = Convert.ToByte(state.EditedColor.Entity.After.Red * 255);
                green = Convert.ToByte(state.EditedColor.Entity.After.Green * 255);
                blue = Convert.ToByte(state.EditedColor.Entity.After.Blue * 255);

                this.EditedColorChart = new SolidColorBrush(Color.FromRgb(red, green, blue));
            }

            // Updates the simulated and edited measure panels together. Each panel holds the ΔE
            // text plus its two swatches.
            if (state.MeasureColorDeltaEData.IsChanged)
            {
                // LUT適用後の比較対象の色差
                this.SimulatedMeasureColorDeltaEResult = state.MeasureColorDeltaEData.Entity.LUTSimulated.DeltaE;
                this.SimulatedMeasureColorReferenceChart = new SolidColorBrush(state.MeasureColorDeltaEData.Entity.LUTSimulated.ReferenceChart);
                this.SimulatedMeasureColorTargetChart = new SolidColorBrush(state.MeasureColorDeltaEData.Entity.LUTSimulated.TargetChart);

                // 微調整後の比較対象の色差
                this.EditedMeasureColorDeltaEResult = state.MeasureColorDeltaEData.Entity.LUTEdited.DeltaE;
                this.EditedMeasureColorReferenceChart = new SolidColorBrush(state.MeasureColorDeltaEData.Entity.LUTEdited.ReferenceChart);
                this.EditedMeasureColorTargetChart = new SolidColorBrush(state.MeasureColorDeltaEData.Entity.LUTEdited.TargetChart);
            }

            // Replaces the blank bitmap created in OnDialogOpened, or by the reset, with the
            // store's variation image.
            if (state.EditedLUTVariationData.IsChanged)
            {
                this.EditedLUTVariationImage = state.EditedLUTVariationData.Entity.VariationImage;
            }

            if (state.LabColorCircle.IsChanged)
            {
                this.LabColorMap = state.LabColorCircle.Entity;
            }

            if (state.WaveMonitorData.IsChanged)
            {
                // リファレンス画像を送る
                this.ReferenceImageWave = state.WaveMonitorData.Entity.Source;

                // _isLutApply follows the target toggle, so a waveform refresh keeps showing
                // whichever target version, with or without the LUT, is on screen.
                if (_isLutApply)
                {
                    // ターゲット画像(LUT適用)を送る
                    this.TargetImageWave = state.WaveMonitorData.Entity.After;
                }
                else
                {
                    // ターゲット画像(LUT無し)を送る
                    this.TargetImageWave = state.WaveMonitorData.Entity.Before;
                }
            }

            if (state.VecScopeData.IsChanged)
            {
                // リファレンス画像を送る
                this.ReferenceImageVec = state.VecScopeData.Entity.Source;

                if (_isLutApply)
                {
                    // ターゲット画像(LUT適用)を送る
                    this.TargetImageVec = state.VecScopeData.Entity.After;
                }
                else
                {
                    // ターゲット画像(LUT無し)を送る
                    this.TargetImageVec = state.VecScopeData.Entity.Before;
                }
            }

            // The edited vectorscope is taken from the Source member of the VecScopeDataEdited
            // slice.
            if (state.VecScopeDataEdited.IsChanged)
            {
                // ターゲット画像(微調整後)を送る
                this.EditedTargetImageVec = state.VecScopeDataEdited.Entity.Source;
            }
        }

        /// <summary>
        /// 微調整後の表示画面の切り替え
        /// </summary>
        /// <param name="isChecked">現在の表示状態</param>
        private void ChangeDispEditedTargetImage(bool? isChecked)
        {
            // A null toggle state is ignored. Otherwise, checking the toggle gives the edited row
            // all the height and unchecking it gives it back to the unedited row.
            if (!isChecked.HasValue)
            {
                return;
            }

            if (isChecked.Value)
            {
                this.DispEditedTargetHeight = new DispImageGridHeight
                {
                    Before = new GridLength(0),
                    After = new GridLength(1, GridUnitType.Star),
                };
            }
            else
            {
                this.DispEditedTargetHeight = new DispImageGridHeight
                {
                    Before = new GridLength(1, GridUnitType.Star),
                    After = new GridLength(0),
                };
            }
        }

        /// <summary>
        /// 適用前と適用後の画像表示切替の処理
        /// </summary>
        /// <param name="isChecked">表示切替ボタンのチェック状態</param>
        private void ChangeDispTargetImage(bool? isChecked)
        {
            var state = this._store.GetState();

            _isLutApply = isChecked.Value;

            if (!isChecked.HasValue)
            {
                return;
            }

            // Checking the toggle rebuilds the target pane from _simulateTargetRGB with a new
            // bitmap. Unchecking it restores the original target object, and the waveform and
            // vectorscope switch between After and Before to match.
            if (isChecked.Value)
            {
                this.TargetImage = this.UpdateLUTImage(this._originalTargetImage.FileName, this._simulateTargetRGB);       // LUT適用後
                this.TargetImageWave = state.WaveMonitorData.Entity.After;
                this.TargetImageVec = state.VecScopeData.Entity.After;
            }
            else
            {
                this.TargetImage = this._originalTargetImage;       // LUT適用前

                this.TargetImageWave = state.WaveMonitorData.Entity.Before;
                this.TargetImageVec = state.VecScopeData.Entity.Before;
            }

            // The reference scopes are refreshed on every toggle, whichever state the target is
            // in.
            this.ReferenceImageWave = state.WaveMonitorData.Entity.Source;
            this.ReferenceImageVec = state.VecScopeData.Entity.Source;

            // 適用前と適用後の比較画像切替時の測色
            this.CalcSimulatedMeasureColor(this._isCheckedSimulatedMeasureColorButton, this._referenceMeasurePoint, this._targetMeasurePoint);
        }

        /// <summary>
        /// LUT適用前後の比較画像の表示切替の処理
        /// </summary>
        /// <param name="isChecked">表示切替ボタンのチェック状態</param>
        private void ChangeDispSimulatedTargetImage(bool? isChecked)
        {
            if (!isChecked.HasValue)
            {
                return;
            }

            // Checking shows a new wrapper around the reference image's bitmap and RGB data.
            // Unchecking builds a fresh bitmap from _simulateTargetRGB.
            if (isChecked.Value)
            {
                this.SimulatedTargetImage = new ColorMatchingImage { FileName = this.ReferenceImage.FileName, Image = this.ReferenceImage.Image, RGBElement = this.ReferenceImage.RGBElement };     // 比較前画像
            }
            else
            {
                this.SimulatedTargetImage = this.UpdateLUTImage(this.SimulatedTargetImage.FileName, this._simulateTargetRGB);       // 比較前LUT適用後画像
            }
        }

        /// <summary>
        /// 比較前LUT適用後画像の画像サイズ変更時の処理
        /// </summary>
        /// <param name="e">サイズ変更イベント</param>
        private void SimulatedImageSizeChangedCommandExecute(SizeChangedEventArgs e)
        {
            // One handler serves whichever bitmap the control currently shows. It compares
            // image.Source against the reference and target bitmaps by reference.
            var image = e.OriginalSource as System.Windows.Controls.Image;

            // Sizes are rounded to whole pixels. For example, 640.5 × 360.4 becomes 640 × 360,
            // using .NET's round-half-to-even rule for the .5 case.
            var previousSize = new Size((int)Math.Round(e.PreviousSize.Width), (int)Math.Round(e.PreviousSize.Height));
            var newSize = new Size((int)Math.Round(e.NewSize.Width), (int)Math.Round(e.NewSize.Height));

            if (image.Source == this.ReferenceImage.Image)
            {
                // A 0×0 size equals Size.Empty. In that case the last known NewSize is used
                // instead, so a collapsed or first-layout event does not record a zero display
                // size.
                if (this.ReferenceImageSize != null && previousSize == Size.Empty)
                {
                    previousSize = this.ReferenceImageSize.NewSize;
                }

                if (this.ReferenceImageSize != null && newSize == Size.Empty)
                {
                    newSize = this.ReferenceImageSize.NewSize;
                }

                this.ReferenceImageSize = new ColorMatchingImageSize
                {
                    PreviousSize = previousSize,
                    NewSize = newSize,
                    ImageSize = new Size(((System.Windows.Media.Imaging.BitmapSource)this.ReferenceImage.Image).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)this.ReferenceImage.Image).PixelHeight),
                };
            }

            if (image.Source == this.TargetImage.Image)
            {
                if (this.TargetImageSize != null && previousSize == Size.Empty)
                {
                    previousSize = this.TargetImageSize.NewSize;
                }

                if (this.TargetImageSize != null && newSize == Size.Empty)
                {
                    newSize = this.TargetImageSize.NewSize;
                }

                this.TargetImageSize = new ColorMatchingImageSize
                {
                    PreviousSize = previousSize,
                    NewSize = newSize,
                    ImageSize = new Size(((System.Windows.Media.Imaging.BitmapSource)this.TargetImage.Image).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)this.TargetImage.Image).PixelHeight),
                };
            }
        }

        /// <summary>
        /// 微調整後画像の画像サイズ変更時の処理
        /// </summary>
        /// <param name="e">サイズ変更イベント</param>
        private void EditedImageSizeChangedCommandExecute(SizeChangedEventArgs e)
        {
            var image = e.OriginalSource as System.Windows.Controls.Image;

            var previousSize = new Size((int)Math.Round(e.PreviousSize.Width), (int)Math.Round(e.PreviousSize.Height));
            var newSize = new Size((int)Math.Round(e.NewSize.Width), (int)Math.Round(e.NewSize.Height));

            // Mirrors the simulated handler for the lower pair of panes: the simulated target and
            // the edited target.
            if (image.Source == this.SimulatedTargetImage.Image)
            {
                if (this.SimulatedTargetImageSize != null && previousSize == Size.Empty)
                {
                    previousSize = this.SimulatedTargetImageSize.NewSize;
                }

                if (this.SimulatedTargetImageSize != null && newSize == Size.Empty)
                {
                    newSize = this.SimulatedTargetImageSize.NewSize;
                }

                this.SimulatedTargetImageSize = new ColorMatchingImageSize
                {
                    PreviousSize = previousSize,
                    NewSize = newSize,
                    ImageSize = new Size(((System.Windows.Media.Imaging.BitmapSource)this.SimulatedTargetImage.Image).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)this.SimulatedTargetImage.Image).PixelHeight),
                };
            }

            if (image.Source == this.EditedTargetImage.Image)
            {
                if (this.EditedTargetImageSize != null && previousSize == Size.Empty)
                {
                    previousSize = this.EditedTargetImageSize.NewSize;
                }

                if (this.EditedTargetImageSize != null && newSize == Size.Empty)
                {
                    newSize = this.EditedTargetImageSize.NewSize;
                }

                this.EditedTargetImageSize = new ColorMatchingImageSize
                {
                    PreviousSize = previousSize,
                    NewSize = newSize,
                    ImageSize = new Size(((System.Windows.Media.Imaging.BitmapSource)this.EditedTargetImage.Image).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)this.EditedTargetImage.Image).PixelHeight),
                };
            }
        }

        /// <summary>
        /// Grid適用ボタンコマンドのイニシャライザ処理
        /// </summary>
        /// <returns>Grid適用ボタンが押下可能かどうかの結果</returns>
        private bool CanGridApplyedCommandExecute()
        {
            if (!this.IsEnabledTuningColorSlider)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// LUT保存処理
        /// </summary>
        /// <param name="lut3d">LUTデータ</param>
        private void LUTSave(GridRGBData[] lut3d)
        {
            // The suggested name is the resource file name without its extension. Only the
            // .orgcube filter is offered.
            SaveFileDialog saveFileDialog = new SaveFileDialog
            {
                InitialDirectory = this._directory,
                FileName = Path.GetFileNameWithoutExtension(Properties.Resources.lookFileName),
                Filter = $"{Properties.Resources.ccubeFile}(*.orgcube)|*.orgcube",
            };

            // Cancelling the dialog returns without writing anything or reporting an error.
            if (!saveFileDialog.ShowDialog().Value)
            {
                return;
            }

            try
            {
                using (var file = saveFileDialog.OpenFile())
                {
                    // A null stream is reported through OnFailureAction. Exceptions thrown later
                    // are reported through OnConfirmedResultAction in the catch.
                    if (file == null)
                    {
                        LogManager.GetCurrentClassLogger().Info("Save LUT Error : OpenFile Stream NULL");

                        this._store.Dispatch(new OnFailureAction
                        {
                            Message = new Message
                            {
                                Sentence = Properties.Resources.msgFaileSaveLut,
                                MessageType = MessageType.Error,
                            },
                        });
                        return;
                    }

                    StringBuilder sb = new StringBuilder();
                    // The cube size is recovered from the entry count. For example, 35,937 entries
                    // gives a cube root of 33.0 and a header of "LUT_3D_SIZE 33". Rounding absorbs
                    // results such as 32.9999.
                    int lutWidth = (int)Math.Round(Math.Pow(lut3d.GetLength(0), 1.0 / 3.0));
                    sb.AppendFormat("LUT_3D_SIZE {0}", lutWidth).AppendLine();

                    // LUTの値を記述する
                    CultureInfo ci = new CultureInfo("en-US");
                    foreach (var val in lut3d)
                    {
                        // Eight decimals with the en-US culture, so the decimal separator is
                        // always a dot whatever the machine's locale. For example, 0.5 is written
                        // as 0.50000000.
                        sb.AppendFormat("{0} {1} {2}", val.Red.ToString("F8", ci), val.Green.ToString("F8", ci), val.Blue.ToString("F8", ci)).AppendLine();
                    }

                    //Shift JISでエンコードしてバイト配列に変換する
                    var writeStr = sb.ToString();
                    // shift_jis is not built into .NET Core, so the code-pages provider is
                    // registered first. Registering it again on a later save is harmless.
                    Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
                    byte[] sendBytes = Encoding.GetEncoding("shift_jis").GetBytes(writeStr);

                    // The whole text is mixed in place from position 0 with key 5. The checksum
                    // below is computed over the already mixed bytes.
                    EncodeData(sendBytes, sendBytes.Length, 0, 5);

                    // CheckSum計算
                    byte cs = 0;
                    // Remembers the end of the mixed data, because the two checksum bytes are
                    // appended after it.
                    var csPosition = sendBytes.Length;

                    // Byte addition wraps modulo 256 outside a checked context. For example, a
                    // running sum of 200 plus a byte of 100 becomes 44.
                    foreach (var data in sendBytes)
                    {
                        cs += data;
                    }

                    // リサイズ
                    Array.Resize(ref sendBytes, sendBytes.Length + 2);

                    // CheckSum格納
                    sendBytes[csPosition] = 0;
                    // The file ends with a 0 byte followed by the checksum byte. Neither byte
                    // passes through EncodeData.
                    sendBytes[csPosition + 1] = cs;

                    // BinaryWriter.Write(byte[]) writes the raw bytes with no length prefix, so
                    // the file holds only the mixed text and the two checksum bytes.
                    using (var bw = new BinaryWriter(file))
                    {
                        bw.Write(sendBytes);
                    }
                }
            }
            catch (Exception ex)
            {
                LogManager.GetCurrentClassLogger().Info("Save LUT Error : " + ex.Message);
                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message
                    {
                        Sentence = Properties.Resources.msgFaileSaveLut,
                        MessageType = MessageType.Error,
                    },
                });
            }
        }

        /// <summary>
        /// LUT データの暗号処理
        /// </summary>
        /// <param name="buffer">送信データ</param>
        /// <param name="size">buffer のサイズ</param>
        /// <param name="position">書きだしポジション</param>
        /// <param name="keyCode">キーワード ="5"</param>
        private void EncodeData(byte[] buffer, long size, long position, int keyCode)
        {
            byte[] ctbl1 = new byte[64]; // placeholder
            byte[] ctbl2 = new byte[65]; // placeholder
            byte dataKey;
            byte dataCtbl2;

            // Both table indexes start at (position + keyCode), taken modulo their table lengths.
            // With position 0 and key 5, both start at 5.
            long n1 = (position + keyCode) % 64;
            long n2 = (position + keyCode) % 65;
            dataKey = ctbl1[n1];
            dataCtbl2 = ctbl2[n2];

            long idx = 0;

            for (long loop = size; loop > 0; loop--)
            {
                // Each byte is XORed with one entry from each table. Applying the same call again
                // with the same position and key restores the input.
                buffer[idx] = (byte)((buffer[idx]) ^ (dataKey ^ dataCtbl2));
                idx++;
                n1++; n2++;
                // The two indexes wrap independently at 64 and 65. Because those lengths share no
                // factor, the pair of table entries repeats only every 4160 bytes.
                if (n1 == 64) n1 = 0;
                dataKey = ctbl1[n1];
                if (n2 == 65) n2 = 0;
                dataCtbl2 = ctbl2[n2];
            }
        }

        /// <summary>
        ///　微調整後LUT戻すボタンコマンドのイニシャライザ処理
        /// </summary>
        private void EditedLUTResetCommandExecute()
        {
            // Rebuilds the edited pane from _simulateTargetRGB, so it shows the LUT-only
            // simulation again.
            this.EditedTargetImage = this.UpdateLUTImage(this.SimulatedTargetImage.FileName, this._simulateTargetRGB);      // ファイルパスからの処理内容

            // Resets the sliders to L 50%, a* 0 and b* 0. This also dispatches a colour-circle
            // redraw at 50% luminance.
            this.InitColorSpaceData();

            this.AroundParamLevel = 0;

            byte[] convertedPixels = new byte[this._originalTargetImage.RGBElement.OriginalPixels.Length];
            // Clears the variation view to a zero-filled bitmap, as on open.
            this.EditedLUTVariationImage = System.Windows.Media.Imaging.BitmapSource.Create(((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image).PixelWidth, ((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image).PixelHeight, 96, 96,
                PixelFormats.Pbgra32, null, convertedPixels, this._originalTargetImage.RGBElement.Stride);

            // Disables the sliders until the next pick, then refreshes the grid-apply command so
            // its button turns off.
            this.IsEnabledTuningColorSlider = false;

            // This state snapshot is read before the grid dispatch. Its simulated ΔE is copied
            // into the edited ΔE.
            var state = this._store.GetState();
            // Both the original and the edited grid go back to the snapshot taken at open.
            this._store.Dispatch(new LUTFileDataFetchedAction
            {
                OriginalGridData = this._originalLUTData,
                EditedGridData = this._originalLUTData,
            });

            this._store.Dispatch(new DeltaEDataFetchedAction
            {
                Edited = state.DeltaEData.Entity.After,
            });

            // The sample swatches are set to opaque black, unlike the transparent defaults used by
            // the measure swatches.
            this.PickedColorChart = new SolidColorBrush(Color.FromRgb(0, 0, 0));
            this.EditedColorChart = new SolidColorBrush(Color.FromRgb(0, 0, 0));

            this.GridApplyedCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        ///　LUT適用後の表示用の処理
        /// </summary>
        /// <param name="lutGrid">LUTデータ</param>
        private void LUTSimulate(GridRGBData[] lutGrid)
        {
            var state = this._store.GetState();

            // Both scope selector lists are built here and each triggers its first scope update.
            // They read the edited grid from the store before this method's own dispatch.
            this.InitWaveMonitorModeSelectorSource();

            this.InitVecScopeModeSelectorSource();

            // BGR指定
            var bitmap = new System.Windows.Media.Imaging.FormatConvertedBitmap((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image, PixelFormats.Pbgra32, null, 0);

            // The simulated pixels are rendered from this RGBElement. It is kept in
            // _simulateTargetRGB for later pane rebuilds.
            this._simulateTargetRGB = new RGBElement(bitmap);

            try
            {
                // TargetImageState.After marks this as the LUT-only render, as opposed to the
                // Edited render made by LUTEdit.
                this._store.Dispatch(new LUTSimulateWindowCreatedAction
                {
                    LutGridData = lutGrid,
                    LutFileExists = this._lutFileExists,
                    RectanglesInfo = this.RectanglesInfo,
                    SimulateTargetRGB = this._simulateTargetRGB,
                    TargetImageState = TargetImageState.After,
                });

                // The three panes are built from the same RGBElement, so they share one pixel
                // buffer. Each still gets its own WriteableBitmap.
                this.TargetImage = this.UpdateLUTImage(this.TargetImage.FileName, this._simulateTargetRGB);

                this.SimulatedTargetImage = this.UpdateLUTImage(this.TargetImage.FileName, this._simulateTargetRGB);

                this.EditedTargetImage = this.UpdateLUTImage(this.TargetImage.FileName, this._simulateTargetRGB);
            }
            catch (System.Exception ex)
            {
                // A failed simulation is logged and shown to the user. The panes keep the store's
                // target image.
                LogManager.GetCurrentClassLogger().Info(ex.Message);

                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message

                    {
                        Sentence = ex.Message,
                        MessageType = MessageType.Error,
                    },
                });
            }
        }

        /// <summary>
        /// 接続カメラ選択ダイアログを起動
        /// </summary>
        private void OpenFindCameraDialog()
        {
            // The callback runs when the finder closes. It reads the "SelectedItem" result
            // parameter.
            _dialogService.ShowDialog(nameof(FindCameraDialog), null,
                dr =>
                {
                    // "selectedItem"に選択されたカメラのIPアドレスが入っている
                    var selectedItem = dr.Parameters.GetValue<string>("SelectedItem");

                    if (dr.Result == ButtonResult.OK && !string.IsNullOrEmpty(selectedItem))
                    {
                        // 選択カメラのIPアドレスを"カメラIP"に設定
                        IPAddress = selectedItem;
                    }
                });
        }


        private void OpenCameraLogin()
        {
            // The result is ignored, so nothing here changes after the login dialog closes.
            _dialogService.ShowDialog(
                "CameraLogin",
                new DialogParameters { { "NeedLutFile", false } },
                (dr) =>
                {
                }
            );
        }


        /// <summary>
        /// LUT微調整書き換え
        /// </summary>
        /// <param name="lutGridData">微調整数値</param>
        private void LUTEdit(GridRGBData[] lutGridData)
        {
            // BGR指定
            var bitmap = new System.Windows.Media.Imaging.FormatConvertedBitmap((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image, PixelFormats.Pbgra32, null, 0);

            // Each edit renders into a fresh RGBElement, so the edited pane never writes into the
            // buffer shared by the target and simulated panes.
            var rgbElement = new RGBElement(bitmap);

            try
            {
                this._store.Dispatch(new LUTSimulateWindowCreatedAction
                {
                    LutGridData = lutGridData,
                    LutFileExists = this._lutFileExists,
                    RectanglesInfo = this.RectanglesInfo,
                    SimulateTargetRGB = rgbElement,
                    TargetImageState = TargetImageState.Edited,
                });

                // The edited pane is rebuilt only after the Edited render has been dispatched.
                // CalcEditedColor then reads the new pixels at the last picked point.
                this.EditedTargetImage = this.UpdateLUTImage(this.EditedTargetImage.FileName, rgbElement); // ファイルパスのやつ。

                // 微調整後のサンプル色算出
                this.CalcEditedColor(_pickedPoint);
            }
            catch (System.Exception ex)
            {
                // Unlike LUTSimulate, a failure here is shown to the user but not logged.
                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message

                    {
                        Sentence = ex.Message,
                        MessageType = MessageType.Error,
                    },
                });
            }
        }

        /// <summary>
        /// LabColorSpaceの初期化処理
        /// </summary>
        private void InitColorSpaceData()
        {
            // Luminanceのオフセット値
            int lOffset = (int)Math.Floor(LMaxPer - LMinPer);

            // AStarのオフセット値
            int aOffset = (int)Math.Floor(AMaxPer - AMinPer);

            // BStarのオフセット値
            int bOffset = (int)Math.Floor(BMaxPer - BMinPer);

            // 変化後
            this._colorSpaceData = new ColorSpaceData();

            // The L model is built from the L maximum and the 100-unit span.
            this.GridLStar = new TuningColorParam(LMaxPer, lOffset);

            // The a* limits come from the L*a*b* of two 16-bit RGB primaries: full red and blue
            // for one end, pure green for the other. The b* limits come from full red and green
            // against pure blue.
            var aStar = CalcPrecision.RGBtoLab(new RGBColorSpace { Red = 65535, Green = 0, Blue = 65535, }, this._colorSpaceData).A;

            this.GridAStar = new TuningColorParam(aStar, CalcPrecision.RGBtoLab(new RGBColorSpace { Red = 0, Green = 65535, Blue = 0, }, this._colorSpaceData).A, aOffset);
            this.GridBStar = new TuningColorParam(CalcPrecision.RGBtoLab(new RGBColorSpace { Red = 65535, Green = 65535, Blue = 0, }, this._colorSpaceData).B, CalcPrecision.RGBtoLab(new RGBColorSpace { Red = 0, Green = 0, Blue = 65535, }, this._colorSpaceData).B, bOffset);

            // The percentages must be set after the three grid models exist, because each setter
            // writes into them. The a* and b* setters also clamp against each other.
            this.GridLStarPercentage = 50;
            this.GridAStarPercentage = 0;
            this.GridBStarPercentage = 0;
        }

        /// <summary>
        /// LUT未適用画像にLUT・編集の値を適用する
        /// </summary>
        /// <param name="fileName">ファイル名</param>
        /// <param name="imageRGBElement">適用後画像のRGBデータ</param>
        private ColorMatchingImage UpdateLUTImage(string fileName, RGBElement imageRGBElement)
        {
            // Width assumes four bytes per pixel. For example, a stride of 7680 gives 1920 px.
            // Height is Element divided by Stride, so 8,294,400 / 7680 gives 1080.
            int width = imageRGBElement.Stride / 4;
            int height = imageRGBElement.Element / imageRGBElement.Stride;

            // Bgr32 has no alpha channel, so the fourth byte of each Pbgra32 pixel is ignored when
            // the bytes are written.
            var writeableBitmapAfter = new WriteableBitmap(width, height, 96, 96, PixelFormats.Bgr32, null);

            // The whole bitmap is filled from OriginalPixels using the element's stride.
            writeableBitmapAfter.WritePixels(new Int32Rect(0, 0, writeableBitmapAfter.PixelWidth, writeableBitmapAfter.PixelHeight), imageRGBElement.OriginalPixels, imageRGBElement.Stride, 0, 0);

            return new ColorMatchingImage()
            {
                Image = writeableBitmapAfter,
                RGBElement = imageRGBElement,
                FileName = fileName,
            };
        }

        /// <summary>
        /// サンプル箇所の色を調べる
        /// カーソル位置に対応する調整ボリュームの位置をスライダーに設定する
        /// </summary>
        /// <param name="point">クリック地点の座標</param>
        private void CalcPickUpColor(Point point)
        {
            try
            {
                // Picks the colour under the point, comparing the original target with the edited
                // pane.
                this._store.Dispatch(new PickUpColorAction
                {
                    OriginalImage = this._originalTargetImage,
                    SimulatedImage = this.EditedTargetImage,
                    PickUpPoint = point,
                });

                // 読み取ったサンプル箇所の色をスライダーに反映させる
                this.GridRGBtoPercentage();
            }
            catch (System.Exception)
            {
                // Any failure leaves the sliders disabled and the apply button unchanged, and
                // nothing is reported.
                return;
            }

            // A successful pick enables the sliders and the apply button, and resets the
            // neighbourhood level to 0.
            this.IsEnabledTuningColorSlider = true;             // 微調整Thumb可能
            this.GridApplyedCommand.RaiseCanExecuteChanged();   // Grid適用が有効化
            this.AroundParamLevel = 0;
        }

        /// <summary>
        /// ターゲット画像のサンプル箇所の色を調べる
        /// サンプル箇所の色をサンプル色のところに表示させる。
        /// </summary>
        /// <param name="point">クリック地点の座標</param>
        private void CalcPickUpColorTarget(Point point, GridRGBData[] lutGridData)
        {
            try
            {
                this._store.Dispatch(new PickUpColorAction
                {
                    OriginalImage = this._originalTargetImage,
                    SimulatedImage = this.TargetImage,
                    PickUpPoint = point,
                });
            }
            catch (System.Exception)
            {
                // If picking fails, the vectorscope is not updated either.
                return;
            }
            // BGR指定
            var bitmap1 = new System.Windows.Media.Imaging.FormatConvertedBitmap((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image, PixelFormats.Pbgra32, null, 0);

            // Marks the clicked target point on the vectorscope. The update passes the current
            // mode index, the scale and the measure toggle with it.
            try
            {
                // ベクトルスコープ更新処理
                this._store.Dispatch(new VecScopeUpdateClickAction
                {
                    LutGridData = lutGridData,
                    SimulateTargetRGB = new RGBElement(bitmap1),
                    RectanglesInfo = RectanglesInfo,
                    VecScopeMode = VecScopeMode.PointTarget,
                    SelectVecScopeModeIndex = this.SelectVecScopeModeIndex,
                    SelectVecScopeScaleValue = this.SelectVecScopeScaleValue,
                    OriginalImage = this.ReferenceImage,
                    OriginalTargetImage = this._originalTargetImage,
                    PickUpPoint = point,
                    IsPointChecked = this._isCheckedSimulatedMeasureColorButton,
                });
            }
            catch (System.Exception ex)
            {
                LogManager.GetCurrentClassLogger().Info(ex.Message);

                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message

                    {
                        Sentence = ex.Message,
                        MessageType = MessageType.Error,
                    },
                });
            }
        }

        /// <summary>
        ///  リファレンス画像のサンプル箇所の色を調べる
        /// </summary>
        /// <param name="point">クリック地点の座標</param>
        private void CalcPickUpColorReference(Point point, GridRGBData[] lutGridData)
        {
            try
            {
                this._store.Dispatch(new PickUpColorAction
                {
                    OriginalImage = this._referenceImage,
                    SimulatedImage = this.ReferenceImage,
                    PickUpPoint = point,
                });
            }
            catch (System.Exception)
            {
                return;
            }

            // Reference picks enable the sliders just as target picks do, but they do so before
            // the vectorscope update.
            this.IsEnabledTuningColorSlider = true;             // 微調整Thumb可能
            this.GridApplyedCommand.RaiseCanExecuteChanged();   // Grid適用が有効化
            this.AroundParamLevel = 0;
            // BGR指定
            var bitmap1 = new System.Windows.Media.Imaging.FormatConvertedBitmap((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image, PixelFormats.Pbgra32, null, 0);

            try
            {
                // ベクトルスコープ更新処理
                this._store.Dispatch(new VecScopeUpdateClickAction
                {
                    LutGridData = lutGridData,
                    SimulateTargetRGB = new RGBElement(bitmap1),
                    RectanglesInfo = RectanglesInfo,
                    VecScopeMode = VecScopeMode.PointReference,
                    SelectVecScopeModeIndex = this.SelectVecScopeModeIndex,
                    SelectVecScopeScaleValue = this.SelectVecScopeScaleValue,
                    OriginalImage = this.ReferenceImage,
                    OriginalTargetImage = this._originalTargetImage,
                    PickUpPoint = point,
                    IsPointChecked = this._isCheckedSimulatedMeasureColorButton,
                });
            }
            catch (System.Exception ex)
            {
                LogManager.GetCurrentClassLogger().Info(ex.Message);

                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message

                    {
                        Sentence = ex.Message,
                        MessageType = MessageType.Error,
                    },
                });
            }
        }

        /// <summary>
        ///  リファレンス画像のサンプル箇所の色を調べる
        /// </summary>
        /// <param name="point">クリック地点の座標</param>
        private void CalcPickUpColorEditReference(Point point)
        {
            // Uses PickUpColorReferenceAction rather than PickUpColorAction, and it does not touch
            // the sliders.
            try
            {
                this._store.Dispatch(new PickUpColorReferenceAction
                {
                    OriginalImage = this._referenceImage,
                    SimulatedImage = this.ReferenceImage,
                    PickUpPoint = point,
                });
            }
            catch (System.Exception ex)
            {
                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message

                    {
                        Sentence = ex.Message,
                        MessageType = MessageType.Error,
                    },
                });
            }
        }

        /// <summary>
        /// 微調整後の画像のサンプル箇所の色を調べる
        /// </summary>
        /// <param name="point">クリック地点の座標</param>
        private void CalcEditedColor(Point point)
        {
            // Exceptions are ignored, so a failed comparison leaves the previous swatch colours in
            // place.
            try
            {
                this._store.Dispatch(new CalcEditedColorAction
                {
                    BeforeImage = this.SimulatedTargetImage,
                    AfterImage = this.EditedTargetImage,
                    Point = point,
                });
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 微調整後画像の色を調べる
        /// </summary>
        /// <param name="point">クリック地点の座標</param>
        private void CalcEditedColorReference(Point point)
        {
            try
            {
                this._store.Dispatch(new CalcEditedColorAction
                {
                    BeforeImage = this._referenceImage,
                    AfterImage = this.ReferenceImage,
                    Point = point,
                });
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// 微調整後画像の色を調べる
        /// </summary>
        /// <param name="point">クリック地点の座標</param>
        private void CalcEditedColorTarget(Point point)
        {
            try
            {
                this._store.Dispatch(new CalcEditedColorAction
                {
                    BeforeImage = this._originalTargetImage,
                    AfterImage = this.TargetImage,
                    Point = point,
                });
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// サンプル箇所の色を調整スライダーへ反映を行う
        /// </summary>
        private void GridRGBtoPercentage()
        {
            var state = this._store.GetState();
            var gridInfo = state.GridInfo.Entity.RGBData;

            // GridInfo's channels are scaled by 2^BitDepth before conversion. For example, with a
            // BitDepth of 16, 0.5 becomes 32,768.
            var labColorSpace = CalcPrecision.RGBtoLab(
                new RGBColorSpace
                {
                    Red = gridInfo.Red * Math.Pow(2, this._colorSpaceData.BitDepth),
                    Green = gridInfo.Green * Math.Pow(2, this._colorSpaceData.BitDepth),
                    Blue = gridInfo.Blue * Math.Pow(2, this._colorSpaceData.BitDepth),
                },
                this._colorSpaceData);

            // L is expressed as a percentage of the slider maximum and rounded to one decimal. For
            // example, L 53.27 with a MaxValue of 100 gives 53.3.
            this.GridLStarPercentage = Math.Round(labColorSpace.L / this.GridLStar.MaxValue * 100, 1);

            if (labColorSpace.A >= 0)
            {
                this.GridAStarPercentage = Math.Round(labColorSpace.A / this.GridAStar.MaxValue * 100, 1);
            }
            else
            {
                // Negative a* is divided by MinValue. For example, A = -40 with MinValue = -80
                // gives -(-40) / -80 × 100 = -50.
                this.GridAStarPercentage = Math.Round(-labColorSpace.A / this.GridAStar.MinValue * 100, 1);
            }

            if (labColorSpace.B >= 0)
            {
                // Setting a* before b* means the b* setter applies the final circle clamp. The
                // picked colour may therefore land on the radius-100 circle.
                this.GridBStarPercentage = Math.Round(labColorSpace.B / this.GridBStar.MaxValue * 100, 1);
            }
            else
            {
                this.GridBStarPercentage = Math.Round(-labColorSpace.B / this.GridBStar.MinValue * 100, 1);
            }
        }

        /// <summary>
        /// マウスカーソルが移動した際の処理
        /// </summary>
        /// <param name="point">座標</param>
        private void MovedCursorCommandExecute(Point? point)
        {
            if (point.HasValue)
            {
                // The incoming point is measured from the top-left of a 200-unit square. For
                // example, X = 200 and Y = 0 asks for a* 100 and b* 100, which the b* clamp turns
                // into a* 0 and b* 100.
                this.GridAStarPercentage = point.Value.X - 100;
                this.GridBStarPercentage = 100 - point.Value.Y;
            }
        }

        /// <summary>
        /// Grid適用ボタンコマンドのイニシャライザ処理
        /// </summary>
        private void GridApplyedCommandExecute()
        {
            // LabColorSpaceをRGBColorSpaceへ変換
            var rgbColorSpace = CalcPrecision.LabtoRGB(
                new LabColorSpace
                {
                    L = this.GridLStar.Value,
                    A = this.GridAStar.Value,
                    B = this.GridBStar.Value,
                },
                this._colorSpaceData.ColorGamut, this._colorSpaceData.ColorTemperature, this._colorSpaceData.Gamma, this._colorSpaceData.Luminance);

            ColorMatchingState state;
            try
            {
                // Sends the new colour for the picked grid point together with the neighbourhood
                // level.
                this._store.Dispatch(new ApplyingGridClickedAction
                {
                    GridValue = new GridRGBData
                    {
                        Red = rgbColorSpace.Red,
                        Green = rgbColorSpace.Green,
                        Blue = rgbColorSpace.Blue,
                    },
                    AroundParamLevel = this.AroundParamLevel,
                });
            }
            catch (System.Exception ex)
            {
                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message

                    {
                        Sentence = ex.Message,
                        MessageType = MessageType.Error,
                    },
                });

                // A failed apply stops here, so the edited image is not re-rendered.
                return;
            }

            // The state is re-read because the apply dispatch replaced EditedGridData. The edit is
            // rendered from that new grid.
            state = this._store.GetState();
            this.LUTEdit(state.ReadLUTFileData.Entity.EditedGridData);
        }

        /// <summary>
        /// LUT適用前の比較対象1の値を取得
        /// </summary>
        private void CalcSimulatedReferenceMeasureColor()
        {
            // The four measure methods each send one pane image with its stored point. The results
            // arrive through MeasureColorDeltaEData in StateChanged.
            this._store.Dispatch(new RequestLUTSimulatedReferenceMeasureColorAction { Image = this.ReferenceImage, Point = this._referenceMeasurePoint });
        }

        /// <summary>
        /// LUT適用前の比較対象2の値を取得
        /// </summary>
        private void CalcSimulatedTargetMeasureColor()
        {
            this._store.Dispatch(new RequestLUTSimulatedTargetMeasureColorAction { Image = this.TargetImage, Point = this._targetMeasurePoint });
        }

        /// <summary>
        /// 適用後の比較対象1の値を取得
        /// </summary>
        private void CalcEditedReferenceMeasureColor()
        {
            this._store.Dispatch(new RequestLUTEditedReferenceMeasureColorAction { Image = this.ReferenceImage, Point = this._simulatedTargetMeasurePoint });
        }

        /// <summary>
        /// 適用後の比較対象2の値を取得
        /// </summary>
        private void CalcEditedTargetMeasureColor()
        {
            this._store.Dispatch(new RequestLUTEditedTargetMeasureColorAction { Image = this.EditedTargetImage, Point = this._editedTargetMeasurePoint });
        }

        /// <summary>
        /// LUT適用前後の測色処理
        /// </summary>
        /// <param name="isCheckedSimulatedMeasureColorButton">LUT適用後の比較対象画像のチェック状態</param>
        private void CalcSimulatedMeasureColor(bool isCheckedSimulatedMeasureColorButton, Point referenceMeasurePoint, Point targetMeasurePoint)
        {
            // Nothing is re-measured while the measure toggle is off.
            if (!isCheckedSimulatedMeasureColorButton)
            {
                return;
            }

            // System.Drawing.Point.IsEmpty is true for (0,0), so a point left at its default, or a
            // real click on the top-left pixel, is skipped.
            if (!referenceMeasurePoint.IsEmpty)
            {
                this.CalcSimulatedReferenceMeasureColor();
            }

            if (!targetMeasurePoint.IsEmpty)
            {
                this.CalcSimulatedTargetMeasureColor();
            }
        }

        /// <summary>
        /// 波形モニターモードセレクターソースイニシャライザ
        /// </summary>
        private void InitWaveMonitorModeSelectorSource()
        {
            // The list order sets the selector's display order. Each entry carries its own
            // WaveMonitorMode value, so selection does not depend on position.
            this.WaveMonitorModeSelectorSource = new WaveMonitorModeSelectorSource[]
            {
                new WaveMonitorModeSelectorSource { WaveMonitorModeName = Properties.Resources.waveMonY, WaveMonitorMode = WaveMonitorMode.Y},
                new WaveMonitorModeSelectorSource { WaveMonitorModeName = Properties.Resources.waveMonRGB, WaveMonitorMode = WaveMonitorMode.RGB},
            };

            // Runs the first waveform update against the edited grid in the store.
            var state = this._store.GetState();

            // 波形監視更新
            UpdateWaveMonitorModeProperty(state.ReadLUTFileData.Entity.EditedGridData);
        }

        private void UpdateWaveMonitorModeProperty(GridRGBData[] lutGridData)
        {
            // Every waveform update builds a fresh Pbgra32 copy of the original target, so the
            // render never alters the original bitmap.
            var bitmap1 = new System.Windows.Media.Imaging.FormatConvertedBitmap((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image, PixelFormats.Pbgra32, null, 0);

            try
            {
                // 波形モニター更新処理
                this._store.Dispatch(new WaveMonitorUpdateAction
                {
                    LutGridData = lutGridData,
                    SimulateTargetRGB = new RGBElement(bitmap1),
                    WaveMonitorMode = this.SelectWaveMonitorModeValue,
                });
            }
            catch (System.Exception ex)
            {
                LogManager.GetCurrentClassLogger().Info(ex.Message);

                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message

                    {
                        Sentence = ex.Message,
                        MessageType = MessageType.Error,
                    },
                });
            }
        }

        /// <summary>
        ///  ベクトルスコープモードセレクターソースイニシャライザ
        /// </summary>
        private void InitVecScopeModeSelectorSource()
        {
            // These entries carry only names, so their order is the meaning. The switch in
            // UpdateVecScopeModeProperty maps position 0 to Normal, 1 to ColorChart and 2 to
            // Overlap.
            this.VecScopeModeSelectorSource = new VecScopeModeSelectorSource[]
            {
                new VecScopeModeSelectorSource { VecScopeModeName = Properties.Resources.vectorScopeNormal },
                new VecScopeModeSelectorSource { VecScopeModeName = Properties.Resources.vectorScopeChart },
                new VecScopeModeSelectorSource { VecScopeModeName = Properties.Resources.vectorScopeOverlap },
            };

            // Unlike the mode list, each scale entry carries its VecScopeScale value.
            this.VecScopeScaleSelectorSource = new VecScopeScaleSelectorSource[]
            {
                new VecScopeScaleSelectorSource { VecScopeScaleName = Properties.Resources.vectorScopeScale1, VecScopeScale = VecScopeScale.X1},
                new VecScopeScaleSelectorSource { VecScopeScaleName = Properties.Resources.vectorScopeScale3, VecScopeScale = VecScopeScale.X3},
                new VecScopeScaleSelectorSource { VecScopeScaleName = Properties.Resources.vectorScopeScale5, VecScopeScale = VecScopeScale.X5},
            };

            var state = this._store.GetState();

            // ベクトルスコープ更新
            UpdateVecScopeModeProperty(state.ReadLUTFileData.Entity.EditedGridData);
        }

        private void UpdateVecScopeModeProperty(GridRGBData[] lutGridData)
        {
            // BGR指定
            var bitmap = new System.Windows.Media.Imaging.FormatConvertedBitmap((System.Windows.Media.Imaging.BitmapSource)this._originalTargetImage.Image, PixelFormats.Pbgra32, null, 0);
            VecScopeMode vecScopeMode;

            // Indexes outside 0–2, such as -1 when nothing is selected, fall back to Normal.
            switch (this.SelectVecScopeModeIndex)
            {
                case 0:
                    vecScopeMode = VecScopeMode.Normal;
                    break;
                case 1:
                    vecScopeMode = VecScopeMode.ColorChart;
                    break;
                case 2:
                    vecScopeMode = VecScopeMode.Overlap;
                    break;
                default:
                    vecScopeMode = VecScopeMode.Normal;
                    break;
            }

            // Both stored measure points and the measure toggle go with each update, so point
            // markers can be redrawn after a mode or scale change.
            try
            {
                // ベクトルスコープ更新処理
                this._store.Dispatch(new VecScopeUpdateAction
                {
                    LutGridData = lutGridData,
                    SimulateTargetRGB = new RGBElement(bitmap),
                    RectanglesInfo = RectanglesInfo,
                    VecScopeMode = vecScopeMode,
                    VecScopeScale = this.SelectVecScopeScaleValue,
                    OriginalImage = this.ReferenceImage,
                    OriginalTargetImage = this._originalTargetImage,
                    ReferenceClickPoint = this._referenceMeasurePoint,
                    TargetClickPoint = this._targetMeasurePoint,
                    IsPointChecked = this._isCheckedSimulatedMeasureColorButton,
                });
            }
            catch (System.Exception ex)
            {
                LogManager.GetCurrentClassLogger().Info(ex.Message);

                this._store.Dispatch(new OnConfirmedResultAction
                {
                    Message = new Message

                    {
                        Sentence = ex.Message,
                        MessageType = MessageType.Error,
                    },
                });
            }
        }

        #endregion
    }
}
