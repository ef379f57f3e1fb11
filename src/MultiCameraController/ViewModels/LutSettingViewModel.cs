/*
 * Backs the LUT generation and simulation settings panel by mirroring a Redux store of
 * ColorMatchingState into bindable properties, and by turning user edits and button commands into
 * store actions. StateChanged is the one path from the store into the view model. Property setters
 * and commands are the path back, and the setters that dispatch first check that the value really
 * changed, so a value copied in from the store is not sent straight back. Selected reference
 * points are counted in SelectedPointsCount above a floor of carried-over colors. The Add, Delete,
 * LutGen and AutoChartTaking commands use that count, the cached rectangle arrays and the shared
 * CanExecute flag to decide whether they may run, while IsActiveChanged events from the long
 * commands drive Busy.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Microsoft.Win32;
using NLog;
using Prism;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;
using MultiCameraController.Actions;
using MultiCameraController.Interactions;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using MultiCameraController.Views;

namespace MultiCameraController.ViewModels
{
    public class LutSettingViewModel : BindableBase
    {
        /// <summary>
        /// Every read goes through GetState and every change through Dispatch; the view model keeps
        /// copies only for binding and for can-execute checks.
        /// </summary>
        private readonly IStore<ColorMatchingState> _store;

        private readonly IDialogService _dialogService;

        /// <summary>
        /// Holds the dispatcher of the thread that ran the constructor, so the CanExecute reset
        /// queued by AutoChartTakingCommandExecute runs on that thread.
        /// </summary>
        private System.Windows.Threading.Dispatcher _dispatcher;

        /// <summary>
        /// Starting choices until the user picks others; Mode and the int values of LUTGenSize and
        /// Weight are sent in LutGenClickedAction, and the int value of SelectedRectangleSize
        /// becomes the width of added points.
        /// </summary>
        AlgorithmMode _mode = AlgorithmMode.G2;

        GenerateLUTSize _lutGenSIze = GenerateLUTSize.Grid33;

        SelectedRectangleSize _selectedRectangleSize = SelectedRectangleSize.Small;

        SelectedRectangleWeight _weight = SelectedRectangleWeight.Low;

        private SelectedRectangleWeightSelectorSource[] _selectedRectangleWeightSelectorSource;

        /// <summary>
        /// Last log directory seen in the store, used only as the starting folder of the .cube open
        /// dialog; it stays null until LogDirectory reports a change.
        /// </summary>
        private string _directory;

        private StandardChartSelectorSource[] _standardChartSelectorSource;

        /// <summary>
        /// Index into StandardChartSelectorSource; 0 and 1 match the two entries built in
        /// InitStandardChartSelectorSource, and UpdateColorCheckerProperty also handles 2.
        /// </summary>
        private int _selectStandardChartIndex;

        /// <summary>
        /// Patch grid of the chart; both start at 0 until the constructor applies chart 0, and
        /// their product is subtracted from the rectangle count in LutGenCommandExecute.
        /// </summary>
        private int _colorCheckerH;

        private int _colorCheckerV;

        /// <summary>
        /// True while the store reports at least one source or target error rectangle; it blocks
        /// LUT generation.
        /// </summary>
        private bool _hasError;

        /// <summary>
        /// Rectangle arrays cached from SourceRectanglesData and TargetRectanglesData; null means
        /// none, and both arrays gate AddCommand and LutGenCommand.
        /// </summary>
        private RectangleControl[] _sourceRectangles;
        private RectangleControl[] _targetRectangles;

        /// <summary>
        /// Set once both rectangle arrays are non-null and cleared by InitializeDeltaE; while
        /// false, DeltaE updates from the store are replaced by the placeholder values.
        /// </summary>
        private bool _allowShowDeltaE;

        /// <summary>
        /// Starting widths, inside the 10 to 99 range that the width setters enforce.
        /// </summary>
        private int _referenceRectangleWidth = 42;

        private int _targetRectangleWidth = 42;

        /// <summary>
        /// Range for ColorCheckerH and ColorCheckerV, 2 to 15; the setters drop values outside it
        /// instead of clamping them.
        /// </summary>
        private int _elementsMax = 15;

        private int _elementsMin = 2;

        /// <summary>
        /// Range for both rectangle widths, 10 to 99; the setters clamp values outside it.
        /// </summary>
        private int _elementSizeMax = 99;

        private int _elementSizeMin = 10;

        private bool _isEnablesColorCheckerSlider = true;

        private bool _isEnabledReferenceRectWidthSlider = true;

        private bool _isEnabledTargetRectWidthSlider = true;

        /// <summary>
        /// Placeholder text shown until DeltaE results may be shown; InitializeDeltaE restores the
        /// same strings and fully transparent brushes.
        /// </summary>
        private string _beforeDeltaEResult = "---";

        private string _beforeDeltaEAverageResult = "---";

        private SolidColorBrush _beforeDeltaEMaxSourceChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        private SolidColorBrush _beforeDeltaEMaxTargetChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));

        private bool _visibleLutSetting;

        /// <summary>
        /// Floor and ceiling of SelectedPointsCount. StateChanged raises the floor to
        /// CarriedOverColorNum. The ceiling of 3 counts carried-over points too, so with a floor of
        /// 2 the user can add just one point.
        /// </summary>
        private const int SelectedPointsCountDefaultMin = 0;

        private const int SelectedPointsCountDefaultMax = 3;

        private int _selectedPointsCountMin = SelectedPointsCountDefaultMin;

        /// <summary>
        /// Total of carried-over and user-added points; the user-added part is SelectedPointsCount
        /// minus _selectedPointsCountMin.
        /// </summary>
        private int _selectedPointsCount;

        private int _selectedPointsCountMax = SelectedPointsCountDefaultMax;

        private bool _isVisibleReferenceRectangleWidth;

        private bool _isVisibleTargetRectangleWidth;

        private bool _busy;

        /// <summary>
        /// Shared gate for user actions; AutoChartTakingCommandExecute clears it during its run and
        /// queues it to be set back at ApplicationIdle.
        /// </summary>
        private bool _canExecute = true;

        /// <summary>
        /// LUT生成・シミュレーション設定画面のコンストラクタです。
        /// </summary>
        /// <param name="store">Store クラスのインスタンスです。</param>
        /// <param name="dialogService">LUT 生成・シミュレーション設定画面に表示しているダイアログ オブジェクトです。</param>
        public LutSettingViewModel(IStore<ColorMatchingState> store, IDialogService dialogService)
        {
            _store = store;
            _dialogService = dialogService;
            // The store handler is attached before the selector sources are built, so the
            // dispatches made during construction can already call back into StateChanged.
            _store.StateChanged += StateChanged;
            // Applies chart 0, which sets ColorCheckerH to 6 and then ColorCheckerV to 4; each
            // setter dispatches, and the first action carries V as 0 because V is still unset.
            InitStandardChartSelectorSource();
            InitSelectedRectangleWeightSelectorSource();
            // Reading these properties creates both commands; their IsActive changes then reach
            // OnIsActiveChanged, which drives Busy.
            AutoChartTakingCommand.IsActiveChanged += OnIsActiveChanged;
            LutGenCommand.IsActiveChanged += OnIsActiveChanged;
            _dispatcher = System.Windows.Threading.Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// コマンドを実行可能かどうか設定値を返します。
        /// </summary>
        /// <value>
        /// コマンドの入力状態。true の場合は有効、false の場合は無効です。
        /// </value>
        public bool CanExecute
        {
            get => _canExecute;
            set
            {
                SetProperty(ref _canExecute, value);
                // Only Add, Delete and LutGen are refreshed, since only their can-execute methods
                // read this flag; AutoChartTaking checks it inside its execute method, and LutSim
                // does not check it.
                AddCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
                LutGenCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// 実行している保管アルゴリズムのモードを取得し設定します。
        /// </summary>
        /// <value>ユーザーが設定している実行している保管アルゴリズム。G2、3Point、4Point、12Point、csecl、cseclFast、Nonelinerのどれかです。</value>
        public AlgorithmMode Mode
        {
            get => _mode;
            set => SetProperty(ref _mode, value);
        }

        /// <summary>
        /// 生成するLUT画像のサイズを取得し設定します。
        /// </summary>
        /// <value>ユーザーが設定しているLUT画像のサイズ。Grid17、Grid33、Grid65のどれかです。</value>
        public GenerateLUTSize LUTGenSize
        {
            get => _lutGenSIze;
            set => SetProperty(ref _lutGenSIze, value);
        }

        /// <summary>
        /// 画像上の矩形の大きさを設定します。
        /// </summary>
        /// <value>
        /// ユーザーが選択している画像上の矩形の大きさ。
        /// </value>
        public SelectedRectangleSize SelectedRectangleSize
        {
            get => _selectedRectangleSize;
            set => SetProperty(ref _selectedRectangleSize, value);
        }

        /// <summary>
        /// 画像上の矩形の重みをを設定します。
        /// </summary>
        /// <value>
        /// ユーザーが選択している画像上の矩形の重みの大きさ。
        /// </value>
        public SelectedRectangleWeight Weight
        {
            get => _weight;
            set
            {
                SetProperty(ref _weight, value);
            }
        }

        /// <summary>
        /// 重みを、解析画面上のコンボボックスに反映するた め、ItemsSource に利用するプロパティです。
        /// </summary>
        public SelectedRectangleWeightSelectorSource[] SelectedRectangleWeightSelectorSources
        {
            get => _selectedRectangleWeightSelectorSource;
            set => SetProperty(ref _selectedRectangleWeightSelectorSource, value);
        }

        /// <summary>
        /// 画像上の標準チャートの大きさを設定します。
        /// </summary>
        /// <value>
        /// ユーザーが選択している画像上の標準チャートの大きさ。
        /// <list type="number">
        /// <item> XRiteColorCheckerPassportVideo </item>
        /// <item> XRiteColorCheckerSG </item>
        /// </list>
        /// </value>
        public StandardChartSelectorSource[] StandardChartSelectorSource
        {
            get => _standardChartSelectorSource;
            set => SetProperty(ref _standardChartSelectorSource, value);
        }

        /// <summary>
        /// 標準チャートを、色補正タブのポップアップメニューに反映するため、ItemSourceに利用するプロパティです。
        /// </summary>
        /// <value>
        /// 選択した標準チャートの列。
        /// <list type="number">
        /// <item> 0：XRiteColorCheckerPassportVideo 4列6行 </item>
        /// <item> 1：XRiteColorCheckerSG 10列14行 </item>
        /// </list>
        /// </value>
        public int SelectStandardChartIndex
        {
            get => _selectStandardChartIndex;
            set
            {
                // Deletes every user-added point before the chart changes, because AddCommand
                // places points at row ColorCheckerH + 1; with a floor of 0 and a count of 2,
                // DeleteCommand runs twice.
                for (int i = SelectedPointsCount - _selectedPointsCountMin; i > 0; i--)
                {
                    DeleteCommand.Execute();
                }
                // The index is stored before UpdateColorCheckerProperty because that method
                // switches on it; an index other than 0, 1 or 2 leaves H and V unchanged.
                SetProperty(ref _selectStandardChartIndex, value);
                UpdateColorCheckerProperty();
            }
        }

        /// <summary>
        /// 標準チャートの横の色パッチ列。
        /// </summary>
        /// <value>
        /// ユーザーが入力した標準チャートの横の色パッチ列。
        /// </value>
        public int ColorCheckerH
        {
            get => _colorCheckerH;
            set
            {
                // Values out of range are ignored rather than clamped: at 15, a NumUp request for
                // 16 leaves the value at 15 and dispatches nothing.
                if (value > ElementsMax || value < ElementsMin)
                {
                    return;
                }
                // SetProperty returns false when the value is unchanged, so setting the same size
                // again, for example from StateChanged, sends no action.
                if (!SetProperty(ref _colorCheckerH, value))
                {
                    return;
                }
                // The store receives both axes together, with the other axis at its current value.
                _store.Dispatch(new ColorCheckerSizeFetchedAction
                {
                    ColorCheckerH = ColorCheckerH,
                    ColorCheckerV = ColorCheckerV,
                });
            }
        }

        /// <summary>
        /// 標準チャートの縦の色パッチ行。
        /// </summary>
        /// <value>
        /// ユーザーが入力した標準の縦の色パッチ行。
        /// </value>
        public int ColorCheckerV
        {
            get => _colorCheckerV;
            set
            {
                // Same range rule and change check as ColorCheckerH.
                if (value > ElementsMax || value < ElementsMin)
                {
                    return;
                }
                if (!SetProperty(ref _colorCheckerV, value))
                {
                    return;
                }
                _store.Dispatch(new ColorCheckerSizeFetchedAction
                {
                    ColorCheckerH = ColorCheckerH,
                    ColorCheckerV = ColorCheckerV,
                });
            }
        }

        /// <summary>
        /// リファレンス映像の矩形の大きさ
        /// </summary>
        public int ReferenceRectangleWidth
        {
            get => _referenceRectangleWidth;
            set
            {
                // Clamped into ElementSizeMin to ElementSizeMax: 120 becomes 99 and 5 becomes 10.
                if (value > ElementSizeMax)
                {
                    value = ElementSizeMax;
                }
                if (value < ElementSizeMin)
                {
                    value = ElementSizeMin;
                }
                SetProperty(ref _referenceRectangleWidth, value);
                // Dispatches only when the store holds a different width, so a width that
                // StateChanged copied in is not sent back. A clamped value is sent: a stored 120
                // comes in, becomes 99, and 99 is dispatched.
                if (_store.GetState().ReferenceRectangleWidth.Entity != value)
                {
                    _store.Dispatch(new ReferenceRectangleWidthFetchedAction
                    {
                        RectangleWidth = ReferenceRectangleWidth,
                    });
                }
            }
        }

        /// <summary>
        /// ターゲット映像の矩形の大きさ
        /// </summary>
        public int TargetRectangleWidth
        {
            get => _targetRectangleWidth;
            set
            {
                // Same clamping and store comparison as ReferenceRectangleWidth, checked against
                // TargetRectangleWidth in the store.
                if (value > ElementSizeMax)
                {
                    value = ElementSizeMax;
                }
                if (value < ElementSizeMin)
                {
                    value = ElementSizeMin;
                }
                SetProperty(ref _targetRectangleWidth, value);
                if (_store.GetState().TargetRectangleWidth.Entity != value)
                {
                    _store.Dispatch(new TargetRectangleWidthFetchedAction
                    {
                        RectangleWidth = TargetRectangleWidth,
                    });
                }
            }
        }

        /// <summary>
        /// Range read by the ColorCheckerH and ColorCheckerV setters; changing it does not re-check
        /// the current values.
        /// </summary>
        public int ElementsMax
        {
            get => _elementsMax;
            set => SetProperty(ref _elementsMax, value);
        }

        public int ElementsMin
        {
            get => _elementsMin;
            set => SetProperty(ref _elementsMin, value);
        }

        /// <summary>
        /// Range read by the width setters; changing it does not re-clamp the current widths.
        /// </summary>
        public int ElementSizeMax
        {
            get => _elementSizeMax;
            set => SetProperty(ref _elementSizeMax, value);
        }

        public int ElementSizeMin
        {
            get => _elementSizeMin;
            set => SetProperty(ref _elementSizeMin, value);
        }

        /// <summary>
        /// 標準チャートの色パッチ数スライダーの入力状態。
        /// </summary>
        /// <value>trueは有効、falseは無効。</value>
        public bool IsEnabledColorCheckerSlider
        {
            get => _isEnablesColorCheckerSlider;
            set
            {
                SetProperty(ref _isEnablesColorCheckerSlider, value);
            }
        }

        /// <summary>
        /// StateChanged clears this when the reference rectangle lies outside the image while the
        /// reference image is shown.
        /// </summary>
        public bool IsEnabledReferenceRectWidthSlider
        {
            get => _isEnabledReferenceRectWidthSlider;
            set => SetProperty(ref _isEnabledReferenceRectWidthSlider, value);
        }

        public bool IsEnabledTargetRectWidthSlider
        {
            get => _isEnabledTargetRectWidthSlider;
            set => SetProperty(ref _isEnabledTargetRectWidthSlider, value);
        }

        /// <summary>
        /// Maximum DeltaE before correction, as text from the store, or "---" while no result is
        /// shown.
        /// </summary>
        public string BeforeDeltaEMaxResult
        {
            get => _beforeDeltaEResult;
            set
            {
                SetProperty(ref _beforeDeltaEResult, value);
            }
        }

        public string BeforeDeltaEAverageResult
        {
            get => _beforeDeltaEAverageResult;
            set
            {
                SetProperty(ref _beforeDeltaEAverageResult, value);
            }
        }

        /// <summary>
        /// Brushes showing the source and target chart colors at the maximum DeltaE; they are
        /// transparent while no result is shown.
        /// </summary>
        public SolidColorBrush BeforeDeltaEMaxSourceChart
        {
            get => _beforeDeltaEMaxSourceChart;
            set
            {
                SetProperty(ref _beforeDeltaEMaxSourceChart, value);
            }
        }

        public SolidColorBrush BeforeDeltaEMaxTargetChart
        {
            get => _beforeDeltaEMaxTargetChart;
            set
            {
                SetProperty(ref _beforeDeltaEMaxTargetChart, value);
            }
        }

        /// <summary>
        /// LUTタブの表示ボタンが押された時、
        /// それに反応するためのプロパティです。
        /// </summary>
        public bool VisibleLutSetting {
            get => _visibleLutSetting;
            set
            {
                SetProperty(ref _visibleLutSetting, value);
            }
        }

        /// <summary>
        /// リファレンス映像の矩形の大きさ（幅）を表示するならtrue、しないならfalse。
        /// </summary>
        public bool IsVisibleReferenceRectangleWidth
        { 
            get => _isVisibleReferenceRectangleWidth; 
            set
            {
                SetProperty(ref _isVisibleReferenceRectangleWidth, value);
            }
        }

        /// <summary>
        /// ターゲット映像の矩形の大きさ（幅）を表示するならtrue、しないならfalse。
        /// </summary>
        public bool IsVisibleTargetRectangleWidth
        { 
            get => _isVisibleTargetRectangleWidth; 
            set
            {
                SetProperty(ref _isVisibleTargetRectangleWidth, value);
            }
        }
        /// <summary>
        /// Set by AddCommand, DeleteCommand and the floor reset in StateChanged.
        /// </summary>
        public int SelectedPointsCount
        {
            get => _selectedPointsCount;
            set
            {
                SetProperty(ref _selectedPointsCount, value);
                // The chart size slider is enabled only while no points sit above the floor; with
                // a floor of 2, a count of 3 disables it.
                IsEnabledColorCheckerSlider = value - _selectedPointsCountMin <= 0;
                // Add and Delete both depend on the count, so their buttons are refreshed on every
                // set.
                AddCommand.RaiseCanExecuteChanged();
                DeleteCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Ceiling that AddCommand's can-execute compares with the total count.
        /// </summary>
        public int SelectedPointsCountMax
        {
            get => _selectedPointsCountMax;
            set => SetProperty(ref _selectedPointsCountMax, value);
        }

        /// <summary>
        /// ビジー状態を取得または設定します。
        /// </summary>
        public bool Busy
        {
            // Follows the IsActive value of whichever command last raised IsActiveChanged.
            get => _busy;
            set => SetProperty(ref _busy, value);
        }

        private DelegateCommand _loadCommand;

        /// <summary>
        /// ロードボタンのコマンドを取得します。
        /// </summary>
        public DelegateCommand LoadCommand
        {
            get => _loadCommand ?? (_loadCommand = new DelegateCommand(() =>
            {
                // Pushes the current chart size and both widths into the store, for example 42 and
                // 42 if untouched, so the store matches what the panel shows.
                _store.Dispatch(new ColorCheckerSizeFetchedAction
                {
                    ColorCheckerH = ColorCheckerH,
                    ColorCheckerV = ColorCheckerV,
                });
                _store.Dispatch(new ReferenceRectangleWidthFetchedAction
                {
                    RectangleWidth = ReferenceRectangleWidth,
                });
                _store.Dispatch(new TargetRectangleWidthFetchedAction
                {
                    RectangleWidth = TargetRectangleWidth,
                });
            }));
        }

        private DelegateCommand _autoChartTakingCommand;

        /// <summary>
        /// 自動チャート取得ボタンのコマンドを取得します。
        /// </summary>
        public DelegateCommand AutoChartTakingCommand
        {
            // Its can-execute checks only the display mode and the images; the CanExecute flag is
            // checked inside AutoChartTakingCommandExecute.
            get => _autoChartTakingCommand ?? (_autoChartTakingCommand = new DelegateCommand(AutoChartTakingCommandExecute, CanAutoChartTakingCommandExecute));
        }

        private DelegateCommand _lutGenCommand;

        /// <summary>
        /// LUT 生成ボタン（ .cube ファイルの生成）の実行命令を取得します。
        /// </summary>
        public DelegateCommand LutGenCommand
        {
            get => _lutGenCommand ?? (_lutGenCommand = new DelegateCommand(LutGenCommandExecute, CanLutGenCommandExecute));
        }

        private DelegateCommand _lutSimCommand;

        /// <summary>
        /// LUTシミュレートボタン(.cube ファイル読み込み)の実行命令を取得します。
        /// </summary>
        public DelegateCommand LutSimCommand
        {
            get => _lutSimCommand ?? (_lutSimCommand = new DelegateCommand(LutSimCommandExecute, CanLutSimCommandExecute));
        }

        private DelegateCommand _addCommand;

        /// <summary>
        /// 参照点の追加ボタンの実行命令を取得します。 
        /// </summary>
        public DelegateCommand AddCommand
        {
            get => _addCommand ?? (_addCommand = new DelegateCommand(() =>
            {
                // The count rises first, so Column and Number use the new value: with
                // ColorCheckerH at 6 and no points yet, the action carries Row 7, Column 1 and
                // Number 1.
                SelectedPointsCount++;
                // Tells the store that a selected point exists once the count is above the floor.
                if (SelectedPointsCount - _selectedPointsCountMin > 0)
                {
                    _store.Dispatch(new SelectedPointExistsFetchedAction
                    {
                        SelectedPointExists = true
                    });
                }
                _store.Dispatch(new AddSelectedRectangleAction
                {
                    Width = (int)SelectedRectangleSize,
                    Row = ColorCheckerH + 1,
                    Column = SelectedPointsCount,
                    Number = SelectedPointsCount,
                });
            }, () =>
            {
                // Adding needs CanExecute, both rectangle arrays present and non-empty with no
                // zero-width rectangle, and a total count below SelectedPointsCountMax.
                if (!CanExecute)
                {
                    return false;
                }
                if (_sourceRectangles == null)
                {
                    return false;
                }
                if (_sourceRectangles.Length == 0)
                {
                    return false;
                }
                if (_sourceRectangles.Any(a => a.RectangleWidth == 0))
                {
                    return false;
                }
                if (_targetRectangles == null)
                {
                    return false;
                }
                if (_targetRectangles.Length == 0)
                {
                    return false;
                }
                if (_targetRectangles.Any(a => a.RectangleWidth == 0))
                {
                    return false;
                }
                if (SelectedPointsCountMax <= SelectedPointsCount)
                {
                    return false;
                }
                return true;
            }));
        }

        private DelegateCommand _deleteCommand;

        /// <summary>
        /// 参照点の削除ボタンの実行命令を取得します。
        /// </summary>
        /// <value>
        /// リファレンス画像ーターゲット画像間の参照点を削除するコマンド。
        /// </value>
        public DelegateCommand DeleteCommand
        {
            get => _deleteCommand ?? (_deleteCommand = new DelegateCommand(() =>
            {
                // The count drops before the delete is dispatched. SelectedPointExists is cleared
                // once the count is back at the floor, so a floor of 0 and a count of 1 send the
                // delete and then false.
                SelectedPointsCount--;
                _store.Dispatch(new DeleteSelectedRectangleAction { });
                if (SelectedPointsCount- _selectedPointsCountMin <= 0)
                {
                    _store.Dispatch(new SelectedPointExistsFetchedAction
                    {
                        SelectedPointExists = false
                    });
                }
            }, () =>
            {
                if (!CanExecute)
                {
                    return false;
                }
                // Refuses at or below the floor, so carried-over points cannot be removed from
                // here.
                if (SelectedPointsCount <= _selectedPointsCountMin)
                {
                    return false;
                }
                return true;
            }));
        }

        private DelegateCommand<ChangeNumber?> _numUpCommand;

        /// <summary>
        /// The ChangeNumber parameter names the field to change by one; a null parameter does
        /// nothing.
        /// </summary>
        public DelegateCommand<ChangeNumber?> NumUpCommand
        {
            get => _numUpCommand ?? (_numUpCommand = new DelegateCommand<ChangeNumber?>(NumUpCommandExecute));
        }

        private DelegateCommand<ChangeNumber?> _numDownCommand;

        public DelegateCommand<ChangeNumber?> NumDownCommand
        {
            get => _numDownCommand ?? (_numDownCommand = new DelegateCommand<ChangeNumber?>(NumDownCommandExecute));
        }

        /// <summary>
        /// 標準チャート列（カラーチェッカー）
        /// </summary>
        private enum StandardCharts
        {
            /// <summary>
            /// The order follows the indexes UpdateColorCheckerProperty switches on: 0 gives a 6 by
            /// 4 grid, 1 gives 14 by 10, and 2 gives 2 by 2.
            /// </summary>
            XRiteColorCheckerPassportVideo,

            XRiteColorCheckerSG,

            UserOriginal,
        }

        /// <summary>
        /// 状態を監視し、変更があったらGUI側に表示する。
        /// 人間が操作した場合はここは動かない。
        /// 状態に変更があるか監視しているのはここだけ。
        /// </summary>
        private void StateChanged()
        {
            // Each block acts only on slices whose IsChanged is set; setting properties here can
            // dispatch again through their setters.
            var state = _store.GetState();
            if (state.LogDirectory.IsChanged)
            {
                _directory = state.LogDirectory.Entity;
            }
            if (state.DispMode.IsChanged)
            {
                // A display mode outside these three cases leaves the visibility as it was. Auto
                // chart taking is refreshed because it requires DispImageMode.All.
                switch (state.DispMode.Entity)
                {
                    case DispImageMode.Reference:
                        IsVisibleReferenceRectangleWidth = true;
                        IsVisibleTargetRectangleWidth = false;
                        break;
                    case DispImageMode.Target:
                        IsVisibleReferenceRectangleWidth = false;
                        IsVisibleTargetRectangleWidth = true;
                        break;
                    case DispImageMode.All:
                        IsVisibleReferenceRectangleWidth = true;
                        IsVisibleTargetRectangleWidth = true;
                        break;
                }
                AutoChartTakingCommand.RaiseCanExecuteChanged();
            }
            if (state.ImportantColorData.IsChanged)
            {
                // Resets the floor in two cases: there are no important colors, no carried-over
                // colors and no selected point, or more colors are carried over than the current
                // floor. For example, a floor of 0 with CarriedOverColorNum 2 sets the floor and
                // the count to 2 and clears SelectedPointExists.
                if ((state.ImportantColorData.Entity.ColorIndex.Count == 0
                    && state.ImportantColorData.Entity.CarriedOverColorNum == 0
                    && !state.SelectedPointExists.Entity)
                    ||
                    state.ImportantColorData.Entity.CarriedOverColorNum > _selectedPointsCountMin)
                {
                    // The floor is set before the count, so the count setter sees 2 - 2 = 0 and
                    // enables the chart slider.
                    _selectedPointsCountMin = state.ImportantColorData.Entity.CarriedOverColorNum;
                    SelectedPointsCount = _selectedPointsCountMin;
                    _store.Dispatch(new SelectedPointExistsFetchedAction
                    {
                        SelectedPointExists = false
                    });
                }
            }
            if (state.ColorCheckerSize.IsChanged)
            {
                // These writes go through the range-checked setters, so a stored width or height
                // outside 2 to 15 is ignored.
                ColorCheckerH = state.ColorCheckerSize.Entity.Width;
                ColorCheckerV = state.ColorCheckerSize.Entity.Height;
            }
            if (state.ReferenceRectangleWidth.IsChanged)
            {
                ReferenceRectangleWidth = state.ReferenceRectangleWidth.Entity;
            }
            if (state.TargetRectangleWidth.IsChanged)
            {
                TargetRectangleWidth = state.TargetRectangleWidth.Entity;
            }
            if (state.DeltaEData.IsChanged)
            {
                // Results are shown only after both rectangle arrays have arrived; otherwise the
                // placeholders are restored.
                if (_allowShowDeltaE)
                {
                    BeforeDeltaEMaxResult = state.DeltaEData.Entity.Before.MaxDeltaE;
                    BeforeDeltaEMaxSourceChart = new SolidColorBrush(state.DeltaEData.Entity.Before.MaxSourceChart);
                    BeforeDeltaEMaxTargetChart = new SolidColorBrush(state.DeltaEData.Entity.Before.MaxTargetChart);
                    BeforeDeltaEAverageResult = state.DeltaEData.Entity.Before.AverageDeltaE;
                }
                else
                {
                    InitializeDeltaE();
                }
            }
            if (state.ErrorRectanglesData.IsChanged)
            {
                // An error rectangle on either side blocks LUT generation, so the LutGen button is
                // refreshed to reflect _hasError.
                if (state.ErrorRectanglesData.Entity.SourceErrorRectanglesInfo.Count > 0)
                {
                    _hasError = true;
                }
                else if (state.ErrorRectanglesData.Entity.TargetErrorRectanglesInfo.Count > 0)
                {
                    _hasError = true;
                }
                else
                {
                    _hasError = false;
                }
                LutGenCommand.RaiseCanExecuteChanged();
            }
            if (state.SourceRectanglesData.IsChanged)
            {
                // A null array means the rectangles were cleared, so user-added points are deleted
                // and DeltaE is reset. A non-null array enables DeltaE only when the target array
                // is also present.
                _sourceRectangles = state.SourceRectanglesData.Entity.Rectangles;
                if (_sourceRectangles == null)
                {
                    for (int i = SelectedPointsCount - _selectedPointsCountMin; i > 0; i--)
                    {
                        DeleteCommand.Execute();
                    }
                    InitializeDeltaE();
                }
                else if (_sourceRectangles != null && _targetRectangles != null)
                {
                    _allowShowDeltaE = true;
                }
                LutGenCommand.RaiseCanExecuteChanged();
                AddCommand.RaiseCanExecuteChanged();
            }
            if (state.TargetRectanglesData.IsChanged)
            {
                // Same handling as the source rectangles, applied to the target side.
                _targetRectangles = state.TargetRectanglesData.Entity.Rectangles;
                if (_targetRectangles == null)
                {
                    for (int i = SelectedPointsCount - _selectedPointsCountMin; i > 0; i--)
                    {
                        DeleteCommand.Execute();
                    }
                    InitializeDeltaE();
                }
                else if (_sourceRectangles != null && _targetRectangles != null)
                {
                    _allowShowDeltaE = true;
                }
                LutGenCommand.RaiseCanExecuteChanged();
                AddCommand.RaiseCanExecuteChanged();
            }
            // Both commands check the ColorMatchingData images, so their buttons are refreshed
            // when that data changes.
            if (state.ColorMatchingData.IsChanged)
            {
                AutoChartTakingCommand.RaiseCanExecuteChanged();
                LutSimCommand.RaiseCanExecuteChanged();
            }
            if (state.IsRectOutOfImage.IsChanged)
            {
                // The reference width slider is disabled only when the reference rectangle is
                // outside the image and the reference image is displayed, in Reference or All
                // mode; in Target mode it stays enabled. The target slider follows the same rule.
                if (state.IsRectOutOfImage.Entity.Reference
                    && state.DispMode.Entity != DispImageMode.Target)
                {
                    IsEnabledReferenceRectWidthSlider = false;
                }
                else
                {
                    IsEnabledReferenceRectWidthSlider = true;
                }
                if (state.IsRectOutOfImage.Entity.Target
                    && state.DispMode.Entity != DispImageMode.Reference)
                {
                    IsEnabledTargetRectWidthSlider = false;
                }
                else
                {
                    IsEnabledTargetRectWidthSlider = true;
                }
            }
        }

        private void InitializeDeltaE()
        {
            // Clears the flag first, so later DeltaE updates keep the placeholders until both
            // rectangle arrays are set again.
            _allowShowDeltaE = false;
            BeforeDeltaEMaxResult = "---";
            BeforeDeltaEMaxSourceChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            BeforeDeltaEMaxTargetChart = new SolidColorBrush(Color.FromArgb(0, 0, 0, 0));
            BeforeDeltaEAverageResult = "---";
        }

        /// <summary>
        /// 自動チャート取得ボタンの実行命令。
        /// </summary>
        private void AutoChartTakingCommandExecute()
        {
            // Does nothing while CanExecute is cleared, for example during a previous run that has
            // not yet been released.
            if (!CanExecute)
            {
                return;
            }

            // CanExecute stays false for the synchronous work below. The reset is queued at
            // ApplicationIdle, so it runs only after this method returns and higher-priority
            // dispatcher work has run.
            CanExecute = false;
            _dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ApplicationIdle, () =>
            {
                CanExecute = true;
            });
            // ScopedIsActive is given this command, and any IsActive change raised on it reaches
            // OnIsActiveChanged and so Busy.
            using (new ScopedIsActive(new IActiveAware[] { AutoChartTakingCommand }))
            {
                // The count is taken before the loop because each DeleteCommand.Execute lowers
                // SelectedPointsCount; a floor of 1 with a count of 3 deletes twice.
                int count = SelectedPointsCount - _selectedPointsCountMin;
                for (int i = 0; i < count; i++)
                {
                    DeleteCommand.Execute();
                }
                // The state is read right after the request, and a missing Reference or Target
                // corner ends the run before anything is drawn.
                _store.Dispatch(new RequestPredictWhereCornerAction());
                CornerPositionData cornerPositionData = _store.GetState().CornerPositionData.Entity;
                if (cornerPositionData.Reference == null
                    || cornerPositionData.Target == null)
                {
                    return;
                }
                // Chart element calculation can leave a corner missing too, so both corners are
                // checked again.
                _store.Dispatch(new RequestCalculateChartElementsAction());
                cornerPositionData = _store.GetState().CornerPositionData.Entity;
                if (cornerPositionData.Reference == null
                    || cornerPositionData.Target == null)
                {
                    return;
                }
                // Widths are calculated and rectangles drawn, then the calculated widths are read
                // from state and sent in the Fetched actions.
                _store.Dispatch(new RequestCalculateRectangleWidthAction());
                _store.Dispatch(new RequestDrawingRectangleAction());
                _store.Dispatch(new CalculatedReferenceRectangleWidthFetchedAction
                {
                    RectangleWidth = _store.GetState().CalculatedReferenceRectangleWidth.Entity,
                });
                _store.Dispatch(new CalculatedTargetRectangleWidthFetchedAction
                {
                    RectangleWidth = _store.GetState().CalculatedTargetRectangleWidth.Entity,
                });
                // The flag is set and then reset at once, so it is true for exactly one dispatch.
                _store.Dispatch(new IsAutoChartTakingExecutedFetchedAction
                {
                    IsAutoChartTakingExecuted = true,
                });
                _store.Dispatch(new IsAutoChartTakingExecutedFetchedAction
                {
                    IsAutoChartTakingExecuted = false,
                });
            }
        }

        private bool CanAutoChartTakingCommandExecute()
        {
            ColorMatchingState state = _store.GetState();
            // Auto chart taking needs both images displayed (DispImageMode.All) and
            // ColorMatchingData with both Source and Target.
            if (state.DispMode.Entity != DispImageMode.All)
            {
                return false;
            }
            if (state.ColorMatchingData.Entity == null)
            {
                return false;
            }
            if (state.ColorMatchingData.Entity.Source == null)
            {
                return false;
            }
            if (state.ColorMatchingData.Entity.Target == null)
            {
                return false;
            }
            return true;
        }

        private void NumUpCommandExecute(ChangeNumber? property)
        {
            // Changes go through the property setters, so their ranges apply: ColorCheckerH stops
            // at ElementsMax, and widths clamp at ElementSizeMax.
            if (!CanExecute)
            {
                return;
            }
            if (property.HasValue)
            {
                switch (property.Value)
                {
                    case ChangeNumber.ColorCheckerH:
                        ColorCheckerH += 1;
                        break;
                    case ChangeNumber.ColorCheckerV:
                        ColorCheckerV += 1;
                        break;
                    case ChangeNumber.ReferenceRectangleWidth:
                        ReferenceRectangleWidth += 1;
                        break;
                    case ChangeNumber.TargetRectangleWidth:
                        TargetRectangleWidth += 1;
                        break;
                    default:
                        break;
                }
            }
        }

        private void NumDownCommandExecute(ChangeNumber? property)
        {
            // Mirror of NumUpCommandExecute: at ElementsMin 2, a step down to 1 is ignored, and
            // widths clamp at ElementSizeMin 10.
            if (!CanExecute)
            {
                return;
            }
            if (property.HasValue)
            {
                switch (property.Value)
                {
                    case ChangeNumber.ColorCheckerH:
                        ColorCheckerH -= 1;
                        break;
                    case ChangeNumber.ColorCheckerV:
                        ColorCheckerV -= 1;
                        break;
                    case ChangeNumber.ReferenceRectangleWidth:
                        ReferenceRectangleWidth -= 1;
                        break;
                    case ChangeNumber.TargetRectangleWidth:
                        TargetRectangleWidth -= 1;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// LUT生成ボタンの実行命令。
        /// </summary>
        private void LutGenCommandExecute()
        {
            // ScopedIsActive is given LutGenCommand, so OnIsActiveChanged updates Busy around
            // generation.
            using (new ScopedIsActive(new IActiveAware[] { LutGenCommand }))
            {
                // NowImportantColorsCount is the rectangle count minus the chart patches: 26
                // source rectangles on a 6 by 4 chart give 2. CanLutGenCommandExecute has already
                // required _sourceRectangles to be non-null.
                _store.Dispatch(new LutGenClickedAction
                {
                    AlgorithmMode = Mode,
                    GenerateLUTSize = (int)LUTGenSize,
                    NowRectanglesCount = _sourceRectangles.Length,
                    NowImportantColorsCount = _sourceRectangles.Length - ColorCheckerH * ColorCheckerV,
                    Weight = (int)Weight,
                });
                // With a message of type None after generation, the simulate window is skipped;
                // any other message type opens it with the target rectangles.
                if (_store.GetState().Message.Entity.MessageType == MessageType.None)
                {
                    return;
                }
                ShowLUTSimulateWindow(_targetRectangles);
            }
        }

        /// <summary>
        /// LUT生成が実行できるかどうか。
        /// </summary>
        /// <returns></returns>
        private bool CanLutGenCommandExecute()
        {
            // Generation needs CanExecute, a non-empty reference RGB list of the same length as
            // BeforeTarget (24 against 23 entries blocks it), both rectangle arrays non-empty with
            // no zero widths, and no error rectangles.
            ColorMatchingState state = _store.GetState();
            if (!CanExecute)
            {
                return false;
            }
            if (state.RGBList.Entity.Reference.Count <= 0)
            {
                return false;
            }
            if (state.RGBList.Entity.Reference.Count != state.RGBList.Entity.BeforeTarget.Count)
            {
                return false;
            }
            if (_sourceRectangles == null || _targetRectangles == null)
            {
                return false;
            }
            if ((_sourceRectangles.Length == 0) || _sourceRectangles.Any(a => a.RectangleWidth == 0))
            {
                return false;
            }
            if ((_targetRectangles.Length == 0) || _targetRectangles.Any(a => a.RectangleWidth == 0))
            {
                return false;
            }
            if (_hasError)
            {
                return false;
            }
            return true;
        }

        private void ShowLUTSimulateWindow(RectangleControl[] rectangles, string lutFileName = "")
        {
            var state = _store.GetState();

            // Opens the dialog registered as LUTSimulateWindow with the rectangles and a .cube
            // path. LUT generation passes the empty default path, simulation passes the chosen
            // file, and no result callback is given.
            _dialogService.ShowDialog("LUTSimulateWindow", new DialogParameters
            {
                { "rectangles", rectangles },
                { "lutFileName", lutFileName }
            }, null);
        }

        private void LutSimCommandExecute()
        {
            // The dialog starts in the log directory taken from the store and lists .cube files
            // first; RestoreDirectory puts the current directory back after the dialog closes.
            var openFileDialog = new OpenFileDialog
            {
                InitialDirectory = _directory,
                Filter = $"{Properties.Resources.cubeFile}(*.cube)|*.cube|{Properties.Resources.allFile}(*.*)|*.*",
                FilterIndex = 1,
                RestoreDirectory = true,
            };

            // ShowDialog returns false or null when cancelled, and only true continues.
            if (openFileDialog.ShowDialog() != true)
            {
                return;
            }
            try
            {
                // The file is read through the store, and the window then gets the target
                // rectangles as stored after the read. A FormatException from this work is only
                // logged with the file name, and no window opens.
                _store.Dispatch(new LUTFileNameReadAction
                {
                    LUTFileName = openFileDialog.FileName,
                });
                var state = _store.GetState();
                ShowLUTSimulateWindow(state.TargetRectanglesData.Entity.Rectangles, openFileDialog.FileName);
            }
            catch (FormatException)
            {
                LogManager.GetCurrentClassLogger().Error($"File: {openFileDialog.FileName}");
            }
        }

        private bool CanLutSimCommandExecute()
        {
            ColorMatchingState state = _store.GetState();
            // Simulation needs both source and target with an image; unlike auto chart taking, it
            // does not depend on the display mode.
            if (state.ColorMatchingData.Entity.Source == null)
            {
                return false;
            }
            if (state.ColorMatchingData.Entity.Source.Image == null)
            {
                return false;
            }
            if (state.ColorMatchingData.Entity.Target == null)
            {
                return false;
            }
            if (state.ColorMatchingData.Entity.Target.Image == null)
            {
                return false;
            }
            return true;
        }

        private void OnIsActiveChanged(object sender, EventArgs e)
        {
            // Only the two commands subscribed in the constructor raise this event. The sender's
            // button is refreshed, and Busy takes the sender's IsActive value.
            var command = sender as DelegateCommandBase;
            command.RaiseCanExecuteChanged();
            Busy = command.IsActive;
        }

        private void InitStandardChartSelectorSource()
        {
            // Two entries, for indexes 0 and 1; only their display names are set.
            StandardChartSelectorSource = new StandardChartSelectorSource[]
            {
                new StandardChartSelectorSource()
                {
                    StandardChartName = Resources.xRiteColor24,
                },
                new StandardChartSelectorSource()
                {
                    StandardChartName = Resources.xRiteColor140,
                },
            };
            // Applies the grid for the current index, 0 at construction, which gives 6 by 4.
            UpdateColorCheckerProperty();
        }

        /// <summary>
        /// チャート選択コンボボックスの変更が加わったとき次にとる操作。
        /// </summary>
        private void UpdateColorCheckerProperty()
        {
            // H is set before V, and each setter dispatches its own size action; every size here
            // lies within the 2 to 15 range, so none is dropped.
            switch (SelectStandardChartIndex)
            {
                case 0:
                    ColorCheckerH = 6;
                    ColorCheckerV = 4;
                    break;
                case 1:
                    ColorCheckerH = 14;
                    ColorCheckerV = 10;
                    break;
                case 2:
                    ColorCheckerH = 2;
                    ColorCheckerV = 2;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 解析画面上の大きさ選択用。
        /// </summary>
        private void InitSelectedRectangleWeightSelectorSource()
        {
            // Display names paired with weight values; the selected Weight is sent as an int in
            // LutGenClickedAction.
            SelectedRectangleWeightSelectorSources = new[]
            {
                new SelectedRectangleWeightSelectorSource()
                {
                    SelectedRectangleWeightName = Resources.low,
                    SelectedRectangleWeight = SelectedRectangleWeight.Low,
                },
                new SelectedRectangleWeightSelectorSource()
                {
                    SelectedRectangleWeightName = Resources.middle,
                    SelectedRectangleWeight = SelectedRectangleWeight.Mid,
                },
                new SelectedRectangleWeightSelectorSource()
                {
                    SelectedRectangleWeightName = Resources.high,
                    SelectedRectangleWeight = SelectedRectangleWeight.High,
                },
            };
        }
    }
}
