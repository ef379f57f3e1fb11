/*
 * Per-camera view model for a multi-camera monitor grid. It holds camera state (video, tally,
 * pan/tilt/zoom, power, recording, audio levels, mode flags) for data binding, and turns camera
 * metadata into overlay geometry. Detection metadata in 0–10000 units is scaled to display pixels
 * and sorted into observable collections of focus and auto-track frames, with very small frames
 * swapped for fixed-size icons. Crops are kept both as relative values in CropListOriginal and as
 * pixel figures, so ChangeListItemSize can rebuild them and rescale the silhouette when the
 * display area resizes. Crop drags and slider scaling write only the Changing* preview figures,
 * never Crop1Figure or Crop2Figure.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Threading;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows.Media;
using System.Collections.Generic;
using MultiCameraController.Interactions;
using System.Drawing;
using System.Linq;
using Point = System.Drawing.Point;

namespace MultiCameraController.ViewModels;

/// <summary>
/// Every property setter goes through Prism's SetProperty, which raises PropertyChanged only when
/// the value actually changes. Derived values such as Row, IsSelectedCrop1 and DisplayCameraNumber
/// have no field of their own, so the setters that feed them raise their notifications explicitly.
/// </summary>
public class MonitoredCamera : BindableBase
{
    /// <summary>
    /// One-shot timer that removes the touch-focus marker one second after StartTouchFocusDraw. It
    /// is one-shot because ClearTouchFocusDraw, which the tick handler calls, stops the timer
    /// again.
    /// </summary>
    private readonly DispatcherTimer _touchFocusDrawingTimer = new DispatcherTimer()
    {
        Interval = TimeSpan.FromMilliseconds(1000)
    };

    /// <summary>
    /// Pixel sizes for the focus guide markers. The triangle is 6 wide and 9 tall, and the bar
    /// drawn for the unknown state is 3 wide and 9 tall. The 60 margin widens the frame half-width
    /// before the 60° radius and height are computed. Any frame or crop narrower or shorter than
    /// _smallIconSize is drawn as a square icon of that size.
    /// </summary>
    private readonly int _focusGuideTrianglWidth = 6;
    private readonly int _focusGuideTrianglHeight = 9;
    private readonly int _focusGuideRectWidth = 3;
    private readonly int _focusGuideRectHeight = 9;
    private readonly int _focusGuideWidthMargin60 = 4;
    private readonly int _smallIconSize = 10;

    /// <summary>
    /// Reference silhouette outline size. UpdateSilhouette only uses the ratio of the two values,
    /// so every size level keeps the same height-to-width proportion, with height about 3.19 times
    /// width.
    /// </summary>
    private const double _baseSilhouetteWidth = 30;
    private const double _baseSilhouetteHeight = 95.786;

    private string? _cameraName;
    public string CameraName 
    { 
        // A null name is replaced with an empty string on first read, so bindings never receive
        // null. MacAddress and the point-string properties below use the same pattern.
        get => _cameraName ?? (_cameraName = string.Empty); 
        set => SetProperty(ref _cameraName, value);
    }

    private string? _macAddress;
    public string MacAddress
    {
        get => _macAddress ?? (_macAddress = string.Empty);
        set => SetProperty(ref _macAddress, value);
    }

    private VideoStatus _videoStatus = VideoStatus.Unset;
    public VideoStatus VideoStatus 
    { 
        get => _videoStatus; 
        set => SetProperty(ref _videoStatus, value); 
    }

    /// <summary>
    /// Plain auto-properties with no change notification. Replacing or updating the bitmap shows on
    /// screen only after Draw or DummyDraw raises PropertyChanged for them.
    /// </summary>
    public BitmapImage? CameraImage { get; set; }

    public BitmapImage? DummyCameraImage { get; set; }

    private bool _doesContorol;
    public bool DoesControl 
    { 
        get => _doesContorol;
        set => SetProperty(ref _doesContorol, value);
    }

    private int _order;
    public int Order
    {
        get => _order;
        set
        {
            // The SetProperty result is ignored, so the derived number and the layout
            // notifications are raised on every assignment, even an unchanged one.
            // DisplayCameraNumber is the 1-based form of the 0-based order: Order 0 shows as
            // camera 1.
            SetProperty(ref _order, value);
            this.DisplayCameraNumber = this.Order + 1;
            RaiseLayoutChanged();
        }
    }

    private bool _canSelect;
    public bool CanSelect
    {
        get => _canSelect;
        set => SetProperty(ref _canSelect, value);
    }

    private bool _canSelectClickMode;
    public bool CanSelectClickMode
    {
        get => _canSelectClickMode;
        set => SetProperty(ref _canSelectClickMode, value);
    }

    /// <summary>
    /// The grid position is read live from the shared layout table, indexed by this camera's order.
    /// Because these properties have no backing fields, views refresh only when RaiseLayoutChanged
    /// runs, which the Order setter does automatically.
    /// </summary>
    public int Row { get => VideoLayoutManager.Instance.Layouts[this._order].Row; }

    public int RowSpan { get => VideoLayoutManager.Instance.Layouts[this._order].RowSpan; }

    public int Column { get => VideoLayoutManager.Instance.Layouts[this._order].Column; }

    public int ColumnSpan { get => VideoLayoutManager.Instance.Layouts[this._order].ColumnSpan; }

    private TallyLampState _tallyState;
    public TallyLampState TallyStatus
    {
        get => _tallyState;
        set => SetProperty(ref _tallyState, value);
    }

    private ClickImageMode _clickImageMode = ClickImageMode.Off;
    public ClickImageMode ClickImageMode
    {
        get => _clickImageMode;
        set => SetProperty(ref _clickImageMode, value);
    }

    private FocusDetectState _focusSubMode = FocusDetectState.PeopleCatch;
    public FocusDetectState FocusSubMode
    {
        get => _focusSubMode;
        set => SetProperty(ref _focusSubMode, value);
    }

    private int _pan;
    public int Pan
    {
        get => _pan;
        set
        {
            // The setter stores the raw value with no clamping to PanMin/PanMax. Tilt and Zoom
            // below behave the same way, so callers keep values inside the advertised ranges.
            SetProperty(ref _pan, value);
        }
    }

    /// <summary>
    /// Default slider ranges used until the camera reports its own limits: pan ±17000, tilt −1000
    /// to 9000, zoom 64 to 1560, starting at zoom 160.
    /// </summary>
    private int _panMin = -17000;
    public int PanMin
    {
        get => _panMin;
        set => SetProperty(ref _panMin, value);
    }

    private int _panMax = 17000;
    public int PanMax
    {
        get => _panMax;
        set => SetProperty(ref _panMax, value);
    }

    private int _tilt;
    public int Tilt
    {
        get => _tilt;
        set
        {
            SetProperty(ref _tilt, value);
        }
    }

    private int _tiltMin = -1000;
    public int TiltMin
    {
        get => _tiltMin;
        set => SetProperty(ref _tiltMin, value);
    }

    private int _tiltMax = 9000;
    public int TiltMax
    {
        get => _tiltMax;
        set => SetProperty(ref _tiltMax, value);
    }

    private int _zoom = 160;
    public int Zoom
    {
        get => _zoom;
        set => SetProperty(ref _zoom, value);
    }

    private int _zoomMin = 64;
    public int ZoomMin
    {
        get => _zoomMin;
        set => SetProperty(ref _zoomMin, value);
    }

    private int _zoomMax = 1560;
    public int ZoomMax
    {
        get => _zoomMax;
        set => SetProperty(ref _zoomMax, value);
    }

    private int _displayCameraNumber;
    public int DisplayCameraNumber
    {
        get => _displayCameraNumber;
        set => SetProperty(ref _displayCameraNumber, value);
    }

    private string _traceName = string.Empty;
    public string TraceName
    {
        get => _traceName;
        set => SetProperty(ref _traceName, value);
    }

    private string _traceStatus = string.Empty;
    public string TraceStatus
    {
        get => _traceStatus;
        set => SetProperty(ref _traceStatus, value);
    }

    private TrackStatus _autoTrackingStatus = TrackStatus.TrackingStatusReadyStandby;
    public TrackStatus AutoTrackingStatus
    {
        get => _autoTrackingStatus;
        set => SetProperty(ref _autoTrackingStatus, value);
    }

    private string _autoTrackingStatusString = string.Empty;

    public string AutoTrackingStatusString
    {
        get => _autoTrackingStatusString;
        set => SetProperty(ref _autoTrackingStatusString, value);
    }

    private bool _isTraceStatusVisible = false;
    public bool IsTraceStatusVisible
    {
        get => _isTraceStatusVisible;
        set => SetProperty(ref _isTraceStatusVisible, value);
    }

    private bool _isFocusTracking;
    public bool IsFocusTracking
    {
        get => _isFocusTracking;
        set => SetProperty(ref _isFocusTracking, value);
    }

    private bool _isTouchFocus;
    public bool IsTouchFocus
    {
        get => _isTouchFocus;
        set => SetProperty(ref _isTouchFocus, value);
    }

    /// <summary>
    /// Focus overlay collections are bound by the view and only ever appended to by the Add*
    /// methods in this class. Nothing here clears them except TouchFocusFigure, so whoever calls
    /// AddMetaDataDetectObjects must empty them first. Otherwise frames from earlier metadata build
    /// up. Each kind has a full-size collection, using single- or double-line figures, and a *Small
    /// collection holding fixed-size icons.
    /// </summary>
    private ObservableCollection<FocusFigureLineSingle> _metaDataRectangles = new ObservableCollection<FocusFigureLineSingle>();
    public ObservableCollection<FocusFigureLineSingle> MetaDataRectangles
    {
        get => _metaDataRectangles;
        set => SetProperty(ref _metaDataRectangles, value);
    }

    private ObservableCollection<FocusFigureLineSingle> _metaDataRectangleMainTarget = new ObservableCollection<FocusFigureLineSingle>();
    public ObservableCollection<FocusFigureLineSingle> MetaDataRectangleMainTarget
    {
        get => _metaDataRectangleMainTarget;
        set => SetProperty(ref _metaDataRectangleMainTarget, value);
    }

    private ObservableCollection<FocusFigureLineDouble> _metaDataRectangleFocusTracking = new ObservableCollection<FocusFigureLineDouble>();
    public ObservableCollection<FocusFigureLineDouble> MetaDataRectangleFocusTracking
    {
        get => _metaDataRectangleFocusTracking;
        set => SetProperty(ref _metaDataRectangleFocusTracking, value);
    }

    private ObservableCollection<FocusFigureLineSingle> _metaDataRectangleEye = new ObservableCollection<FocusFigureLineSingle>();
    public ObservableCollection<FocusFigureLineSingle> MetaDataRectangleEye
    {
        get => _metaDataRectangleEye;
        set => SetProperty(ref _metaDataRectangleEye, value);
    }

    private ObservableCollection<FocusFigure> _metaDataRectanglesSmall = new ObservableCollection<FocusFigure>();
    public ObservableCollection<FocusFigure> MetaDataRectanglesSmall
    {
        get => _metaDataRectanglesSmall;
        set => SetProperty(ref _metaDataRectanglesSmall, value);
    }

    private ObservableCollection<FocusFigure> _metaDataRectangleMainTargetSmall = new ObservableCollection<FocusFigure>();
    public ObservableCollection<FocusFigure> MetaDataRectangleMainTargetSmall
    {
        get => _metaDataRectangleMainTargetSmall;
        set => SetProperty(ref _metaDataRectangleMainTargetSmall, value);
    }

    private ObservableCollection<FocusFigure> _metaDataRectangleFocusTrackingSmall = new ObservableCollection<FocusFigure>();
    public ObservableCollection<FocusFigure> MetaDataRectangleFocusTrackingSmall
    {
        get => _metaDataRectangleFocusTrackingSmall;
        set => SetProperty(ref _metaDataRectangleFocusTrackingSmall, value);
    }

    private ObservableCollection<FocusFigure> _metaDataRectangleEyeSmall = new ObservableCollection<FocusFigure>();
    public ObservableCollection<FocusFigure> MetaDataRectangleEyeSmall
    {
        get => _metaDataRectangleEyeSmall;
        set => SetProperty(ref _metaDataRectangleEyeSmall, value);
    }

    private ObservableCollection<FocusFigure> _touchFocusFigure = new ObservableCollection<FocusFigure>();
    public ObservableCollection<FocusFigure> TouchFocusFigure
    {
        get => _touchFocusFigure;
        set => SetProperty(ref _touchFocusFigure, value);
    }

    /// <summary>
    /// Auto-tracking overlays follow the same full/small split as the focus frames. The main target
    /// uses a double-line figure and every other target a single-line one.
    /// </summary>
    private ObservableCollection<AutoTrackFigureLineSingle> _autoTrackingRectangles = new ObservableCollection<AutoTrackFigureLineSingle>();
    public ObservableCollection<AutoTrackFigureLineSingle> AutoTrackingRectangles
    {
        get => _autoTrackingRectangles;
        set => SetProperty(ref _autoTrackingRectangles, value);
    }

    private ObservableCollection<AutoTrackFigureLineDouble> _autoTrackingRectangleMainTarget = new ObservableCollection<AutoTrackFigureLineDouble>();
    public ObservableCollection<AutoTrackFigureLineDouble> AutoTrackingRectangleMainTarget
    {
        get => _autoTrackingRectangleMainTarget;
        set => SetProperty(ref _autoTrackingRectangleMainTarget, value);
    }

    private ObservableCollection<AutoTrackFigure> _autoTrackingRectanglesSmall = new ObservableCollection<AutoTrackFigure>();
    public ObservableCollection<AutoTrackFigure> AutoTrackingRectanglesSmall
    {
        get => _autoTrackingRectanglesSmall;
        set => SetProperty(ref _autoTrackingRectanglesSmall, value);
    }

    private ObservableCollection<AutoTrackFigure> _autoTrackingRectangleMainTargetSmall = new ObservableCollection<AutoTrackFigure>();
    public ObservableCollection<AutoTrackFigure> AutoTrackingRectangleMainTargetSmall
    {
        get => _autoTrackingRectangleMainTargetSmall;
        set => SetProperty(ref _autoTrackingRectangleMainTargetSmall, value);
    }

    /// <summary>
    /// Last clicked target position in display coordinates. Until the first click it starts at
    /// (5000, 5000). UpdateTargetCoordinate can change a single axis and keep the other.
    /// </summary>
    private Point _targetCoordinate = new Point(5000, 5000);
    public Point TargetCoordinate
    {
        get => _targetCoordinate;
        set => SetProperty(ref _targetCoordinate, value);
    }

    /// <summary>
    /// Point lists in "x,y x,y ..." form, ready for a WPF Polyline or Polygon Points binding. "0,0"
    /// is a single point, so nothing visible is drawn until the SetFocusGuide* methods fill them
    /// in.
    /// </summary>
    private string _focusGuidePoints = "0,0";
    public string FocusGuidePoints
    {
        get => _focusGuidePoints ?? (_focusGuidePoints = string.Empty);
        set => SetProperty(ref _focusGuidePoints, value);
    }

    private string _focusGuideShadowPoints = "0,0";
    public string FocusGuideShadowPoints
    {
        get => _focusGuideShadowPoints ?? (_focusGuideShadowPoints = string.Empty);
        set => SetProperty(ref _focusGuideShadowPoints, value);
    }

    private string _upTrianglPoints = "0,0";
    public string UpTrianglPoints
    {
        get => _upTrianglPoints ?? (_upTrianglPoints = string.Empty);
        set => SetProperty(ref _upTrianglPoints, value);
    }

    private string _downTrianglPoints = "0,0";
    public string DownTrianglPoints
    {
        get => _downTrianglPoints ?? (_downTrianglPoints = string.Empty);
        set => SetProperty(ref _downTrianglPoints, value);
    }

    /// <summary>
    /// Fill colour string for the focus guide markers. Each SetFocusGuide* method overwrites it
    /// with its own ARGB hex value, so the colour alone tells the three guide states apart.
    /// </summary>
    private string _trianglColor = "White";
    public string TrianglColor
    {
        get => _trianglColor ?? (_trianglColor = string.Empty);
        set => SetProperty(ref _trianglColor, value);
    }

    /// <summary>
    /// Rotation angles for the up and down markers, each with its 360-minus counterpart. Only one
    /// marker is rotated at a time, as chosen in the SetFocusGuide* methods, and the other is held
    /// at 0.
    /// </summary>
    private int _upTrianglAngle;
    public int UpTrianglAngle
    {
        get => _upTrianglAngle;
        set => SetProperty(ref _upTrianglAngle, value);
    }

    private int _downTrianglAngle;
    public int DownTrianglAngle
    {
        get => _downTrianglAngle;
        set => SetProperty(ref _downTrianglAngle, value);
    }

    private int _upTrianglAngleReverse;
    public int UpTrianglAngleReverse
    {
        get => _upTrianglAngleReverse;
        set => SetProperty(ref _upTrianglAngleReverse, value);
    }

    private int _downTrianglAngleReverse;
    public int DownTrianglAngleReverse
    {
        get => _downTrianglAngleReverse;
        set => SetProperty(ref _downTrianglAngleReverse, value);
    }

    /// <summary>
    /// Rotation pivot for the triangles. It is set outside this class, but the unknown and
    /// out-of-focus guide methods mirror its Y value across the frame when they flip the marker
    /// below the frame.
    /// </summary>
    private int _trianglAngleRotateCenterX;
    public int TrianglAngleRotateCenterX
    {
        get => _trianglAngleRotateCenterX;
        set => SetProperty(ref _trianglAngleRotateCenterX, value);
    }

    private int _trianglAngleRotateCenterY;
    public int TrianglAngleRotateCenterY
    {
        get => _trianglAngleRotateCenterY;
        set => SetProperty(ref _trianglAngleRotateCenterY, value);
    }

    private bool _isSupportClickCentering;
    public bool IsSupportClickCentering
    {
        get => _isSupportClickCentering;
        set => SetProperty(ref _isSupportClickCentering, value);
    }

    private bool _isSupportCrop;
    private bool _isSupportFocusGuide;
    public bool IsSupportCrop
    {
        get => _isSupportCrop;
        set => SetProperty(ref _isSupportCrop, value);
    }

    public bool IsSupportFocusGuide
    {
        get => _isSupportFocusGuide;
        set => SetProperty(ref _isSupportFocusGuide, value);
    }

    private bool _isEnableCropMode;
    private bool _isEnableFocusGuide;
    private bool _isEnableAutoTrackMode;
    public bool IsEnableCropMode
    {
        get => _isEnableCropMode;
        set => SetProperty(ref _isEnableCropMode, value);
    }

    private bool _isSelectClickCenteringMode;
    public bool IsSelectClickCenteringMode
    {
        get => _isSelectClickCenteringMode;
        set => SetProperty(ref _isSelectClickCenteringMode, value);
    }

    private bool _isSelectCropMode;
    public bool IsSelectCropMode
    {
        get => _isSelectCropMode;
        set => SetProperty(ref _isSelectCropMode, value);
    }

    public bool IsEnableAutoTrackMode
    {
        get => _isEnableAutoTrackMode;
        set => SetProperty(ref _isEnableAutoTrackMode, value);
    }

    /// <summary>
    /// Mode defaults: touch focus is enabled, and the off mode starts both enabled and selected, so
    /// a new camera begins with no click function active. PeopleCatch is the initially selected
    /// sub-mode, matching the FocusSubMode default.
    /// </summary>
    private bool _isEnableTouchFocus = true;
    public bool IsEnableTouchFocus
    {
        get => _isEnableTouchFocus;
        set => SetProperty(ref _isEnableTouchFocus, value);
    }

    private bool _isSelectTouchFocusMode;
    public bool IsSelectTouchFocusMode
    {
        get => _isSelectTouchFocusMode;
        set => SetProperty(ref _isSelectTouchFocusMode, value);
    }

    public bool IsEnableFocusGuide
    {
        get => _isEnableFocusGuide;
        set => SetProperty(ref _isEnableFocusGuide, value);
    }

    private bool _isEnableOffMode = true;
    public bool IsEnableOffMode
    {
        get => _isEnableOffMode;
        set => SetProperty(ref _isEnableOffMode, value);
    }

    private bool _isSelectFocusGuideMode;
    public bool IsSelectFocusGuideMode
    {
        get => _isSelectFocusGuideMode;
        set => SetProperty(ref _isSelectFocusGuideMode, value);
    }

    private bool _isSelectOffMode = true;
    public bool IsSelectOffMode
    {
        get => _isSelectOffMode;
        set => SetProperty(ref _isSelectOffMode, value);
    }

    private bool _isSelectPeopleCatchMode = true;
    public bool IsSelectPeopleCatchMode
    {
        get => _isSelectPeopleCatchMode;
        set => SetProperty(ref _isSelectPeopleCatchMode, value);
    }

    private bool _isSelectAnimalsCatchMode;
    public bool IsSelectAnimalsCatchMode
    {
        get => _isSelectAnimalsCatchMode;
        set => SetProperty(ref _isSelectAnimalsCatchMode, value);
    }

    private bool _isFocusSubMode;
    public bool IsFocusSubMode
    {
        get => _isFocusSubMode;
        set
        {
            SetProperty(ref _isFocusSubMode, value);
            // Hidden rather than Collapsed, so the sub-mode panel keeps its layout space while
            // invisible and the surrounding layout does not shift when it toggles.
            this.IsFocusSubModeVisible = this.IsFocusSubMode ? Visibility.Visible : Visibility.Hidden;
        }
    }

    private Visibility _isFocusSubModeVisible = Visibility.Hidden;

    public Visibility IsFocusSubModeVisible
    {
        get => _isFocusSubModeVisible;
        set => SetProperty(ref _isFocusSubModeVisible, value);
    }

    private bool _isVisiblePanSlider;

    public bool IsVisiblePanSlider
    {
        get => _isVisiblePanSlider;
        set => SetProperty(ref _isVisiblePanSlider, value);
    }

    private bool _isSelectTrackingtargetMode;
    public bool IsSelectTrackingtargetMode
    {
        get => _isSelectTrackingtargetMode;
        set => SetProperty(ref _isSelectTrackingtargetMode, value);
    }
    private bool _isSelectSilhouetteMode;

    public bool IsSelectSilhouetteMode
    {
        get => _isSelectSilhouetteMode;
        set => SetProperty(ref _isSelectSilhouetteMode, value);
    }

    private bool _isVisibleTiltSlider;

    public bool IsVisibleTiltSlider
    {
        get => _isVisibleTiltSlider;
        set => SetProperty(ref _isVisibleTiltSlider, value);
    }

    private bool _isVisibleZoomSlider;

    public bool IsVisibleZoomSlider
    {
        get => _isVisibleZoomSlider;
        set => SetProperty(ref _isVisibleZoomSlider, value);
    }

    private ObservableShootingInformation _shootingInformations = new ObservableShootingInformation();
    public ObservableShootingInformation ShootingInformations
    {
        get => _shootingInformations;
        set => SetProperty(ref _shootingInformations, value);
    }

    private bool _isVisibleMainFaceCatchSwitchIcon = false;
    public bool IsVisibleMainFaceCatchSwitchIcon
    {
        get => _isVisibleMainFaceCatchSwitchIcon;
        set => SetProperty(ref _isVisibleMainFaceCatchSwitchIcon, value);
    }

    /// <summary>
    /// Left and right arrow icons placed next to the main detected face. They start at zero size
    /// and are positioned by SetMainFaceCatchSwitchCoordinateFromFocusFigure.
    /// </summary>
    private FocusFigure _mainFaceCatchSwitchLeft = new FocusFigure(0, 0, 0, 0);
    public FocusFigure MainFaceCatchSwitchLeft
    {
        get => _mainFaceCatchSwitchLeft;
        set => SetProperty(ref _mainFaceCatchSwitchLeft, value);
    }

    private FocusFigure _mainFaceCatchSwitchRight = new FocusFigure(0, 0, 0, 0);
    public FocusFigure MainFaceCatchSwitchRight
    {
        get => _mainFaceCatchSwitchRight;
        set => SetProperty(ref _mainFaceCatchSwitchRight, value);
    }

    private bool _isVisibleCrop;
    public bool IsVisibleCrop { get => _isVisibleCrop; set => SetProperty(ref _isVisibleCrop, value); }
    
    /// <summary>
    /// Committed crop rectangles in display pixels, rebuilt by UpdateCrop from CropListOriginal.
    /// </summary>
    private CropFigure _crop1Figure = new CropFigure();
    public CropFigure Crop1Figure
    {
        get => _crop1Figure;
        set => SetProperty(ref _crop1Figure, value);
    }

    private CropFigure _crop2Figure = new CropFigure();
    public CropFigure Crop2Figure
    {
        get => _crop2Figure;
        set => SetProperty(ref _crop2Figure, value);
    }

    /// <summary>
    /// Preview crop rectangles shown while a drag or slider change is in progress. Every drag step
    /// or scale value is computed again from the committed figure, not from the previous preview.
    /// </summary>
    private CropFigure _changingCrop1Figure = new CropFigure();
    public CropFigure ChangingCrop1Figure
    {
        get => _changingCrop1Figure;
        set => SetProperty(ref _changingCrop1Figure, value);
    }

    private CropFigure _changingCrop2Figure = new CropFigure();
    public CropFigure ChangingCrop2Figure
    {
        get => _changingCrop2Figure;
        set => SetProperty(ref _changingCrop2Figure, value);
    }

    private Models.States.CropOperation _currentCropOperation = new Models.States.CropOperation();
    public Models.States.CropOperation CurrentCropOperation
    {
        get => _currentCropOperation;
        set
        {
            // IsSelectedCrop1 and IsSelectedCrop2 are read from the new operation, so they are
            // re-raised here. A fresh CropOperation object is also how UpdateCropOperation makes
            // this setter fire.
            SetProperty(ref _currentCropOperation, value);
            RaisePropertyChanged(nameof(IsSelectedCrop1));
            RaisePropertyChanged(nameof(IsSelectedCrop2));
        }
    }

    public bool IsSelectedCrop1
    {
        // Evaluated on each read, and notified only by the CurrentCropOperation setter, so
        // changing SelectedTargetCrop on the existing object does not update the view.
        get => CurrentCropOperation.SelectedTargetCrop == TargetCrop.Crop1;
    }

    public bool IsSelectedCrop2
    {
        get => CurrentCropOperation.SelectedTargetCrop == TargetCrop.Crop2;
    }

    /// <summary>
    /// Crop definitions in the camera's relative units, keyed 1 and 2, matching ToCropNumber.
    /// UpdateCrop refills the dictionary, and ChangeListItemSize and the width limit lookups read
    /// it back to recompute pixel values for the current display size.
    /// </summary>
    private Dictionary<int, Models.States.Crop> _cropListOriginal = new Dictionary<int, Models.States.Crop>();
    public Dictionary<int, Models.States.Crop> CropListOriginal
    {
        get => _cropListOriginal;
        set => SetProperty(ref _cropListOriginal, value);
    }

    private bool _isVisibleSilhouette = false;
    public bool IsVisibleSilhouette
    {
        get => _isVisibleSilhouette;
        set => SetProperty(ref _isVisibleSilhouette, value);
    }

    private bool _isVisibleMovingSilhouette = false;
    public bool IsVisibleMovingSilhouette
    {
        get => _isVisibleMovingSilhouette;
        set => SetProperty(ref _isVisibleMovingSilhouette, value);
    }

    private int _silhouetteOpacity = 1;
    public int SilhouetteOpacity
    {
        get => _silhouetteOpacity;
        set => SetProperty(ref _silhouetteOpacity, value);
    }

    /// <summary>
    /// Plain property with no change notification.
    /// </summary>
    public Models.States.Focus Focus { get; set; }

    /// <summary>
    /// Display area size in pixels, set only by ChangeListItemSize. Every conversion from metadata
    /// or crop units uses these values, so before the first valid size event they are 0 and the
    /// computed figures have zero size.
    /// </summary>
    public int ImageDisplayWidth { get; set; }
    public int ImageDisplayHeight { get; set; }

    /// <summary>
    /// SilhouetteFigure is the committed silhouette and MovingSilhouetteFigure the one being
    /// dragged. Both start at zero size with size level 1. UpdateSilhouette leaves a figure alone
    /// until it has been given a positive position.
    /// </summary>
    private SilhouetteFigure _silhouetteFigure = new SilhouetteFigure(0, 0, 0, 0, 1);
    public SilhouetteFigure SilhouetteFigure
    {
        get => _silhouetteFigure;
        set => SetProperty(ref _silhouetteFigure, value);
    }

    private SilhouetteFigure _movingSilhouetteFigure = new SilhouetteFigure(0, 0, 0, 0, 1);
    public SilhouetteFigure MovingSilhouetteFigure
    {
        get => _movingSilhouetteFigure;
        set => SetProperty(ref _movingSilhouetteFigure, value);
    }

    private DelegateCommand<MouseMoveInfo>? _onDragMouseMove;
    public DelegateCommand<MouseMoveInfo> OnDragMouseMove =>
        _onDragMouseMove ?? (_onDragMouseMove = new DelegateCommand<MouseMoveInfo>(info =>
        {
            // Each drag step rebuilds the preview from the committed figure plus the drag delta,
            // then clamps it inside the display. A target that is neither crop is ignored.
            if (info.CurrentTargetCrop == TargetCrop.Crop1)
            {
                ChangingCrop1Figure = ToMoveChangingCrop(Crop1Figure, info);
            }
            else if (info.CurrentTargetCrop == TargetCrop.Crop2)
            {
                ChangingCrop2Figure = ToMoveChangingCrop(Crop2Figure, info);
            }
        }));

    private DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseMoveInfo>? _onDragMouseMoveSilhouette;
    public DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseMoveInfo> OnDragMouseMoveSilhouette =>
        _onDragMouseMoveSilhouette ?? (_onDragMouseMoveSilhouette = new DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseMoveInfo>(info =>
        {
            // ドラッグしている分の画像枠を移動する。
            MovingSilhouetteFigure.Left += info.Delta.X;
            // Moves the dragged silhouette in place by the step's delta. There is no bounds
            // clamping, unlike crop moves.
            MovingSilhouetteFigure.Top += info.Delta.Y;
        }
        ));

    /// <summary>
    /// Display size from before the latest resize, kept so UpdateSilhouette(true) can scale the
    /// silhouette position by the ratio of new size to old size.
    /// </summary>
    private int _oldImageDisplayWidth;
    private int _oldImageDisplayHeight;
    private bool _isSilhouetteSizeChangeCheckOn = false;
    public bool IsSilhouetteSizeChangeCheckOn
    {
        get => _isSilhouetteSizeChangeCheckOn;
        set => SetProperty(ref _isSilhouetteSizeChangeCheckOn, value);
    }

    private DelegateCommand<ActualSize>? _onImageSizeChanged;
    /// <summary>
    /// Lazily created command bound to the image element's size changes; it forwards to
    /// ChangeListItemSize.
    /// </summary>
    public DelegateCommand<ActualSize> OnImageSizeChanged =>
        _onImageSizeChanged ?? (_onImageSizeChanged = new DelegateCommand<ActualSize>(ChangeListItemSize));

    private string _powerSource = string.Empty;
    public string PowerSource
    {
        get => _powerSource;
        set => SetProperty(ref _powerSource, value);
    }

    private string _powerVolt = string.Empty;
    public string PowerVolt
    {
        get => _powerVolt;
        set => SetProperty(ref _powerVolt, value);
    }

    private string _powerMinute = string.Empty;
    public string PowerMinute
    {
        get => _powerMinute;
        set => SetProperty(ref _powerMinute, value);
    }

    private string _powerPercent = string.Empty;
    public string PowerPercent
    {
        get => _powerPercent;
        set => SetProperty(ref _powerPercent, value);
    }

    private PowerCondition _powerCondition;
    public PowerCondition PowerCondition
    {
        get => _powerCondition;
        set => SetProperty(ref _powerCondition, value);
    }

    private PowerStatus _powerStatus = PowerStatus.PowerChecking;
    public PowerStatus PowerStatus
    {
        get => _powerStatus;
        set => SetProperty(ref _powerStatus, value);
    }

    private string _powerValueText = string.Empty;
    public string PowerValueText
    {
        get => _powerValueText;
        set => SetProperty(ref _powerValueText, value);
    }

    private bool _isVisiblePowerCondition;
    public bool IsVisiblePowerCondition
    {
        get => _isVisiblePowerCondition;
        set => SetProperty(ref _isVisiblePowerCondition, value);
    }

    private bool _isVisiblePowerStatus;
    public bool IsVisiblePowerStatus
    {
        get => _isVisiblePowerStatus;
        set => SetProperty(ref _isVisiblePowerStatus, value);
    }

    private bool _isVisibleAFFrame = false;
    public bool IsVisibleAFFrame
    {
        get => _isVisibleAFFrame;
        set => SetProperty(ref _isVisibleAFFrame, value);
    }


    private string _afFramePointsUpLeft = string.Empty;
    public string AFFramePointsUpLeft
    {
        get => _afFramePointsUpLeft ?? (_afFramePointsUpLeft = string.Empty);
        set => SetProperty(ref _afFramePointsUpLeft, value);
    }

    private string _afFramePointsUpRight = string.Empty;
    public string AFFramePointsUpRight
    {
        get => _afFramePointsUpRight ?? (_afFramePointsUpRight = string.Empty);
        set => SetProperty(ref _afFramePointsUpRight, value);
    }

    private string _afFramePointsDownLeft = string.Empty;
    public string AFFramePointsDownLeft
    {
        get => _afFramePointsDownLeft ?? (_afFramePointsDownLeft = string.Empty);
        set => SetProperty(ref _afFramePointsDownLeft, value);
    }

    private string _afFramePointsDownRight = string.Empty;
    public string AFFramePointsDownRight
    {
        get => _afFramePointsDownRight ?? (_afFramePointsDownRight = string.Empty);
        set => SetProperty(ref _afFramePointsDownRight, value);
    }

    private string _afFrameShadowPointsUpLeft = string.Empty;
    public string AFFrameShadowPointsUpLeft
    {
        get => _afFrameShadowPointsUpLeft ?? (_afFrameShadowPointsUpLeft = string.Empty);
        set => SetProperty(ref _afFrameShadowPointsUpLeft, value);
    }

    private string _afFrameShadowPointsUpRight = string.Empty;
    public string AFFrameShadowPointsUpRight
    {
        get => _afFrameShadowPointsUpRight ?? (_afFrameShadowPointsUpRight = string.Empty);
        set => SetProperty(ref _afFrameShadowPointsUpRight, value);
    }

    private string _afFrameShadowPointsDownLeft = string.Empty;
    public string AFFrameShadowPointsDownLeft
    {
        get => _afFrameShadowPointsDownLeft ?? (_afFrameShadowPointsDownLeft = string.Empty);
        set => SetProperty(ref _afFrameShadowPointsDownLeft, value);
    }

    private string _afFrameShadowPointsDownRight = string.Empty;
    public string AFFrameShadowPointsDownRight
    {
        get => _afFrameShadowPointsDownRight ?? (_afFrameShadowPointsDownRight = string.Empty);
        set => SetProperty(ref _afFrameShadowPointsDownRight, value);
    }

    private MediaRecordingStatus _recordingStatus = MediaRecordingStatus.NoMedia;
    public MediaRecordingStatus RecordingStatus
    {
        get => _recordingStatus;
        set => SetProperty(ref _recordingStatus, value);
    }

    private MediaRecordingContinuousStatus _recordingContinuousStatus = MediaRecordingContinuousStatus.NoMedia;
    public MediaRecordingContinuousStatus RecordingContinuousStatus
    {
        get => _recordingContinuousStatus;
        set => SetProperty(ref _recordingContinuousStatus, value);
    }

    private MediaRecordingMode _recordingMode = MediaRecordingMode.NormalRecordingAutoManual;
    public MediaRecordingMode RecordingMode
    {
        get => _recordingMode;
        set => SetProperty(ref _recordingMode, value);
    }

    private MediaRecordingCommand _recordingCommand = MediaRecordingCommand.RecordingStart;
    public MediaRecordingCommand RecordingCommand
    {
        get => _recordingCommand;
        set => SetProperty(ref _recordingCommand, value);
    }

    private int _mediaRecordingMain;
    public int MediaRecordingMain
    {
        get => _mediaRecordingMain;
        set => SetProperty(ref _mediaRecordingMain, value);
    }

    private MediaRecordingFunctionProxy _recordingFunctionProxy = MediaRecordingFunctionProxy.ProxyRecordingOff;
    public MediaRecordingFunctionProxy RecordingFunctionProxy
    {
        get => _recordingFunctionProxy;
        set => SetProperty(ref _recordingFunctionProxy, value);
    }

    private MediaRecordingFunctionSub _recordingFunctionSub = MediaRecordingFunctionSub.SubRecordingOff;
    public MediaRecordingFunctionSub RecordingFunctionSub
    {
        get => _recordingFunctionSub;
        set => SetProperty(ref _recordingFunctionSub, value);
    }

    private MediaRecordingFunctionAudio _recordingFunctionAudio = MediaRecordingFunctionAudio.Off;
    public MediaRecordingFunctionAudio RecordingFunctionAudio
    {
        get => _recordingFunctionAudio;
        set => SetProperty(ref _recordingFunctionAudio, value);
    }

    private MediaRecordingFunctionChunk _recordingFunctionChunk = MediaRecordingFunctionChunk.Off;
    public MediaRecordingFunctionChunk RecordingFunctionChunk
    {
        get => _recordingFunctionChunk;
        set => SetProperty(ref _recordingFunctionChunk, value);
    }

    private MediaRecordingModeDisplay _recordingModeDisplay = MediaRecordingModeDisplay.Normal;
    public MediaRecordingModeDisplay RecordingModeDisplay
    {
        get => _recordingModeDisplay;
        set => SetProperty(ref _recordingModeDisplay, value);
    }

    private MediaRecordingOnDisplay _recordingOnDisplay = MediaRecordingOnDisplay.Off;
    public MediaRecordingOnDisplay RecordingOnDisplay
    {
        get => _recordingOnDisplay;
        set => SetProperty(ref _recordingOnDisplay, value);
    }

    private MediaRecordingStatusDisplay _recordingStatusDisplay = MediaRecordingStatusDisplay.Stop;
    public MediaRecordingStatusDisplay RecordingStatusDisplay
    {
        get => _recordingStatusDisplay;
        set => SetProperty(ref _recordingStatusDisplay, value);
    }

    private bool _isVisibleAudioLevelMeterCondition;
    public bool IsVisibleAudioLevelMeterCondition
    {
        get => _isVisibleAudioLevelMeterCondition;
        set => SetProperty(ref _isVisibleAudioLevelMeterCondition, value);
    }

    private bool _isVisibleAudioLevelMeter;
    public bool IsVisibleAudioLevelMeter
    {
        get => _isVisibleAudioLevelMeter;
        set => SetProperty(ref _isVisibleAudioLevelMeter, value);
    }

    private int _audioLevelCh1;
    public int AudioLevelCh1
    {
        get => _audioLevelCh1;
        set => SetProperty(ref _audioLevelCh1, value);
    }
    private int _audioLevelCh2;
    public int AudioLevelCh2
    {
        get => _audioLevelCh2;
        set => SetProperty(ref _audioLevelCh2, value);
    }

    private int _audioLevelCh3;
    public int AudioLevelCh3
    {
        get => _audioLevelCh3;
        set => SetProperty(ref _audioLevelCh3, value);
    }
    private int _audioLevelCh4;
    public int AudioLevelCh4
    {
        get => _audioLevelCh4;
        set => SetProperty(ref _audioLevelCh4, value);
    }

    private int _audioLevelCh1Peak;
    public int AudioLevelCh1Peak
    {
        get => _audioLevelCh1Peak;
        set => SetProperty(ref _audioLevelCh1Peak, value);
    }
    private int _audioLevelCh2Peak;
    public int AudioLevelCh2Peak
    {
        get => _audioLevelCh2Peak;
        set => SetProperty(ref _audioLevelCh2Peak, value);
    }

    private int _audioLevelCh3Peak;
    public int AudioLevelCh3Peak
    {
        get => _audioLevelCh3Peak;
        set => SetProperty(ref _audioLevelCh3Peak, value);
    }
    private int _audioLevelCh4Peak;
    public int AudioLevelCh4Peak
    {
        get => _audioLevelCh4Peak;
        set => SetProperty(ref _audioLevelCh4Peak, value);
    }

    private bool _isLimitAutoTrackingMode;
    public bool IsLimitAutoTrackingMode
    {
        get => _isLimitAutoTrackingMode;
        set => SetProperty(ref _isLimitAutoTrackingMode, value);
    }

    private bool _isLimitControlSilhouetteMode;
    public bool IsLimitControlSilhouetteMode
    {
        get => _isLimitControlSilhouetteMode;
        set => SetProperty(ref _isLimitControlSilhouetteMode, value);
    }

    private bool _isEnableTrackSelectMode;
    public bool IsEnableTrackSelectMode
    {
        get => _isEnableTrackSelectMode;
        set => SetProperty(ref _isEnableTrackSelectMode, value);
    }

    private bool _isEnableControlSilhouetteMode;
    public bool IsEnableControlSilhouetteMode
    {
        get => _isEnableControlSilhouetteMode;
        set => SetProperty(ref _isEnableControlSilhouetteMode, value);
    }

    /// <summary>
    /// 画像の表示を更新するためにPropertyChangedの発火を行う
    /// </summary>
    public void Draw()
    {
        // CameraImage has no setter notification, so whoever replaces or updates the frame bitmap
        // calls this to make the view re-read it.
        RaisePropertyChanged(nameof(CameraImage));
    }

    /// <summary>
    /// ダミー画像の表示を更新するためにPropertyChangedの発火を行う
    /// </summary>
    public void DummyDraw()
    {
        // The crop figures are re-raised together with the dummy image so that their overlays are
        // drawn again over the replacement picture.
        RaisePropertyChanged(nameof(DummyCameraImage));
        RaisePropertyChanged(nameof(Crop1Figure));
        RaisePropertyChanged(nameof(Crop2Figure));
    }

    /// <summary>
    /// クリック位置を取得し更新するメソッド
    /// </summary>
    /// <param name="x">クリック位置のX座標</param>
    /// <param name="y">クリック位置のY座標</param>
    public void UpdateTargetCoordinate(int x, int y)
    {
        // -1 for an axis means keep the current value. Example: from (5000, 5000), a call with
        // (-1, 300) gives (5000, 300).
        TargetCoordinate = new Point(x == -1 ? TargetCoordinate.X : x,
            y == -1 ? TargetCoordinate.Y : y
        );
    }

    /// <summary>
    /// クリックモードを変更するメソッド
    /// </summary>
    /// <param name="changeClickImageMode">変更後のクリックモード</param>
    public void UpdateClickMode(ClickImageMode changeClickImageMode)
    {
        ClickImageMode = changeClickImageMode;
    }

    public void UpdateFocusSubMode(FocusDetectState changeFocusSubMode)
    {
        FocusSubMode = changeFocusSubMode;
    }

    public void UpdateVisibleCrop()
    {
        // The crop overlay is shown only when crop mode is enabled and one of the crop,
        // tracking-target or silhouette modes is selected. If crop mode is disabled, it stays
        // hidden whatever the selection.
        IsVisibleCrop = (IsSelectCropMode || IsSelectTrackingtargetMode || IsSelectSilhouetteMode) && IsEnableCropMode;
    }

    public void UpdateCropOperation(CropOperation op, CameraInformation info)
    {
        // In tracking-target or silhouette mode, a crop is shown only if the camera's current
        // output source list contains that crop. Otherwise its visibility is forced to false,
        // whatever op requests. The selection and usability flags are copied unchanged in both
        // branches.
        if (IsSelectTrackingtargetMode || IsSelectSilhouetteMode)
        {
            // A new object is assigned, not the existing one edited, so the setter runs and raises
            // the IsSelectedCrop notifications.
            CurrentCropOperation = new CropOperation
            {
                SelectedTargetCrop = op.SelectedTargetCrop,
                IsVisibleCrop1 = info.CurrentOutputSourceCropList.Entity.Any(e => e.Value == OutputSourceCrop.Crop1) ? op.IsVisibleCrop1 : false,
                IsVisibleCrop2 = info.CurrentOutputSourceCropList.Entity.Any(e => e.Value == OutputSourceCrop.Crop2) ? op.IsVisibleCrop2 : false,
                CanUseCrop1 = op.CanUseCrop1,
                CanUseCrop2 = op.CanUseCrop2,
            };
        }
        else
        {
            CurrentCropOperation = new CropOperation
            {
                SelectedTargetCrop = op.SelectedTargetCrop,
                IsVisibleCrop1 = op.IsVisibleCrop1,
                IsVisibleCrop2 = op.IsVisibleCrop2,
                CanUseCrop1 = op.CanUseCrop1,
                CanUseCrop2 = op.CanUseCrop2,
            };
        }
    }

    public void UpdateCrop(Dictionary<int, Models.States.Crop> cropList)
    {
        if (IsSupportCrop)
        {
            // The originals are cleared before anything else, so a null list or a list without
            // keys 1 and 2 leaves nothing to rebuild from on the next resize. Keys other than 1
            // and 2 are ignored.
            CropListOriginal.Clear();
            if (cropList is null)
            {
                Crop1Figure = new CropFigure();
                Crop2Figure = new CropFigure();
                return;
            }

            if (cropList.ContainsKey(1))
            {
                var crop = cropList[1];
                // Converts the crop from relative units to display pixels, using the display size
                // at the time of the call. A copy of the relative crop is stored next, so later
                // resizes can repeat this conversion at the new size.
                var rect = Models.States.Crop.ToAbsoluteRect(crop.CenterX, crop.CenterY, crop.Width, crop.Height, ImageDisplayWidth, ImageDisplayHeight);
                var left = rect.Item1;
                var top = rect.Item2;
                var width = rect.Item3;
                var height = rect.Item4;

                Crop1Figure = new CropFigure(left, top, width, height, crop.IsFixed);

                CropListOriginal.Add(1, new Models.States.Crop(crop));
            }
            else
            {
                Crop1Figure = new CropFigure();
            }

            if (cropList.ContainsKey(2))
            {
                var crop = cropList[2];
                var rect = Models.States.Crop.ToAbsoluteRect(crop.CenterX, crop.CenterY, crop.Width, crop.Height, ImageDisplayWidth, ImageDisplayHeight);
                var left = rect.Item1;
                var top = rect.Item2;
                var width = rect.Item3;
                var height = rect.Item4;

                Crop2Figure = new CropFigure(left, top, width, height, crop.IsFixed);

                CropListOriginal.Add(2, new Models.States.Crop(crop));
            }
            else
            {
                Crop2Figure = new CropFigure();
            }
        }
        else
        {
            // Without crop support both figures are reset to empty, and CropListOriginal is left
            // untouched.
            Crop1Figure = new CropFigure();
            Crop2Figure = new CropFigure();
        }
    }

    public void UpdateCropScale(CropSliderOperation op)
    {
        if (op.SelectedTargetCrop == TargetCrop.Crop1)
        {
            var target = Crop1Figure;
            // The slider scale is applied to the committed figure, inside display bounds and the
            // crop's stored min and max widths in pixels. The result goes only into the preview,
            // so the committed crop is unchanged until it is replaced elsewhere.
            var rect = MonitoredCameraDragSizeChange.ToScaleRect(
                new Rect(target.Left, target.Top, target.Width, target.Height),
                op.Scale,
                ImageDisplayWidth, ImageDisplayHeight,
                GetAbsoluteWidthMin(op.SelectedTargetCrop), GetAbsoluteWidthMax(op.SelectedTargetCrop)
            );
            ChangingCrop1Figure = new CropFigure(rect.Left, rect.Top, rect.Width, rect.Height, target.IsFixed);
        }
        else if (op.SelectedTargetCrop == TargetCrop.Crop2)
        {
            var target = Crop2Figure;
            var rect = MonitoredCameraDragSizeChange.ToScaleRect(
                new Rect(target.Left, target.Top, target.Width, target.Height),
                op.Scale,
                ImageDisplayWidth, ImageDisplayHeight,
                GetAbsoluteWidthMin(op.SelectedTargetCrop), GetAbsoluteWidthMax(op.SelectedTargetCrop)
            );
            ChangingCrop2Figure = new CropFigure(rect.Left, rect.Top, rect.Width, rect.Height, target.IsFixed);
        }
    }

    private CropFigure ToMoveChangingCrop(CropFigure cropFigure, MouseMoveInfo info)
    {
        // Offsets the committed crop by the delta and keeps it fully inside the display. Example:
        // display 1920×1080, crop 400×300 at top 700, delta Y +200 gives 900, which is over tmax
        // 780 and so becomes 780. A negative left becomes 0. If the crop is taller than the
        // display, tmax is negative: a negative top becomes 0 and a positive one becomes tmax.
        var top = cropFigure.Top + info.Delta.Y;
        var tmax = ImageDisplayHeight - cropFigure.Height;
        if (top < 0)
            top = 0;
        else if (tmax < top)
            top = tmax;

        var left = cropFigure.Left + info.Delta.X;
        var lmax = ImageDisplayWidth - cropFigure.Width;
        if (left < 0)
            left = 0;
        else if (lmax < left)
            left = lmax;

        return new CropFigure(left, top, cropFigure.Width, cropFigure.Height, cropFigure.IsFixed);
    }

    public void UpdateSilhouette(bool isDisplaySizeUpdate)
    {
        // Runs only once the silhouette has a positive position on both axes. A figure still at
        // the origin, or at 0 on either axis, is neither moved nor resized.
        if (SilhouetteFigure.Left > 0 && SilhouetteFigure.Top > 0)
        {
            if (isDisplaySizeUpdate)
            {
                // The position is rescaled in proportion to the display change. Example: left 200
                // with width going from 800 to 1200 gives 300. When the old size is 0, as on the
                // first resize, that axis is left as is.
                if (_oldImageDisplayWidth > 0)
                {
                    var widthScale = (double)ImageDisplayWidth / _oldImageDisplayWidth;
                    SilhouetteFigure.Left = SilhouetteFigure.Left * widthScale;
                }
                if (_oldImageDisplayHeight > 0)
                {
                    var heightScale = (double)ImageDisplayHeight / _oldImageDisplayHeight;
                    SilhouetteFigure.Top = SilhouetteFigure.Top * heightScale;
                }
            }
            var scaleBaseSize = 0.0;
            // Size levels 1 to 5 set the silhouette width as a growing fraction of the display
            // width, and height follows from the base aspect. Example: display width 1000 at level
            // 1 gives width 136, scale 136 / 30 ≈ 4.533, height ≈ 95.786 × 4.533 ≈ 434.2. Any
            // other level keeps the current width and height.
            switch (SilhouetteFigure.SilhouetteSizeLevel)
            {
                case 1:
                    var silhouetteAbsoluteWidth = ImageDisplayWidth * 0.136;
                    scaleBaseSize = silhouetteAbsoluteWidth / _baseSilhouetteWidth;
                    SilhouetteFigure.Width = silhouetteAbsoluteWidth;
                    SilhouetteFigure.Height = _baseSilhouetteHeight * scaleBaseSize;
                    break;
                case 2:
                    var silhouetteAbsoluteWidth2 = ImageDisplayWidth * 0.168;
                    scaleBaseSize = silhouetteAbsoluteWidth2 / _baseSilhouetteWidth;
                    SilhouetteFigure.Width = silhouetteAbsoluteWidth2;
                    SilhouetteFigure.Height = _baseSilhouetteHeight * scaleBaseSize;
                    break;
                case 3:
                    var silhouetteAbsoluteWidth3 = ImageDisplayWidth * 0.224;
                    scaleBaseSize = silhouetteAbsoluteWidth3 / _baseSilhouetteWidth;
                    SilhouetteFigure.Width = silhouetteAbsoluteWidth3;
                    SilhouetteFigure.Height = _baseSilhouetteHeight * scaleBaseSize;
                    break;
                case 4:
                    var silhouetteAbsoluteWidth4 = ImageDisplayWidth * 0.303;
                    scaleBaseSize = silhouetteAbsoluteWidth4 / _baseSilhouetteWidth;
                    SilhouetteFigure.Width = silhouetteAbsoluteWidth4;
                    SilhouetteFigure.Height = _baseSilhouetteHeight * scaleBaseSize;
                    break;
                case 5:
                    var silhouetteAbsoluteWidth5 = ImageDisplayWidth * 0.397;
                    scaleBaseSize = silhouetteAbsoluteWidth5 / _baseSilhouetteWidth;
                    SilhouetteFigure.Width = silhouetteAbsoluteWidth5;
                    SilhouetteFigure.Height = _baseSilhouetteHeight * scaleBaseSize;
                    break;
            }
            // The moving figure is rebuilt from the committed one after every resize, so any drag
            // in progress restarts from the rescaled position.
            MovingSilhouetteFigure = new SilhouetteFigure(SilhouetteFigure);
        }
    }

    public void DragMouseDown(MouseDownInfo info)
    {
        // At the start of a move or size-change drag, the preview is seeded from the committed
        // figure, so the preview drawn before the first move step matches the current crop.
        if (info.CurrentCropDragMode is CropDragMode.CropMove or CropDragMode.CropSizeChange)
        {
            if (info.CurrentTargetCrop == TargetCrop.Crop1)
            {
                ChangingCrop1Figure = new CropFigure(Crop1Figure);
            }
            else if (info.CurrentTargetCrop == TargetCrop.Crop2)
            {
                ChangingCrop2Figure = new CropFigure(Crop2Figure);
            }
        }
    }

    public void DragMouseSizeChange(MouseSizeChangeInfo info)
    {
        if (info.CurrentTargetCrop == TargetCrop.Crop1)
        {
            ChangingCrop1Figure = ToSizeChangeChangingCrop(Crop1Figure, info);
        }
        else if (info.CurrentTargetCrop == TargetCrop.Crop2)
        {
            ChangingCrop2Figure = ToSizeChangeChangingCrop(Crop2Figure, info);
        }
    }

    private CropFigure ToSizeChangeChangingCrop(CropFigure cropFigure, MouseSizeChangeInfo info)
    {
        var original = new Rect(cropFigure.Left, cropFigure.Top, cropFigure.Width, cropFigure.Height);

        // The delta is the whole distance from the drag's start point to its current point, and it
        // is applied to the committed figure. Each step is therefore absolute, not added to the
        // previous preview. ToDragRect limits the result to the display and to the crop's pixel
        // width range.
        var deltaX = info.EndPoint.X - info.StartPoint.X;
        var deltaY = info.EndPoint.Y - info.StartPoint.Y;
        var rect = MonitoredCameraDragSizeChange.ToDragRect(original, info.CurrentDirection, deltaX, deltaY, ImageDisplayWidth, ImageDisplayHeight, GetAbsoluteWidthMin(info.CurrentTargetCrop), GetAbsoluteWidthMax(info.CurrentTargetCrop));
        return new CropFigure(rect.Left, rect.Top, rect.Width, rect.Height, cropFigure.IsFixed);
    }

    public double GetCropScale(TargetCrop target)
    {
        if (target == TargetCrop.Crop1)
        {
            // The preview's width as a fraction of the largest allowed width, inverted. Example:
            // max 800 px and preview width 400 give 2.0. With no stored crop the maximum is 0, so
            // the result is 0 for any non-zero width. A target that is neither crop returns 0.
            return GetAbsoluteWidthMax(target) / ChangingCrop1Figure.Width;
        }
        if (target == TargetCrop.Crop2)
        {
            return GetAbsoluteWidthMax(target) / ChangingCrop2Figure.Width;
        }

        return 0;
    }

    public void StartTouchFocusDraw()
    {
        // The handler clears the marker and stops the timer, so the marker stays visible for one
        // interval after each start.
        _touchFocusDrawingTimer.Tick += (s, e) =>
        {
            ClearTouchFocusDraw();
        };
        _touchFocusDrawingTimer.Start();
    }

    public void ClearTouchFocusDraw()
    {
        // フォーカスを合わせた場合のタッチ位置を示すアイコンの描画をクリア
        IsTouchFocus = false;
        // The marker is removed by emptying the bound collection; the collection instance itself
        // is kept.
        TouchFocusFigure.Clear();

        _touchFocusDrawingTimer.Stop();
    }

    public void RaiseLayoutChanged()
    {
        // Row, RowSpan, Column and ColumnSpan have no backing fields, so this is the only way
        // views learn that the shared layout or this camera's order has changed.
        RaisePropertyChanged(nameof(Row));
        RaisePropertyChanged(nameof(RowSpan));
        RaisePropertyChanged(nameof(Column));
        RaisePropertyChanged(nameof(ColumnSpan));
    }

    public (int x, int y, int w, int h) CalculateRectangleCoordinateFromMetaData(int centerX, int centerY, int width, int height, int canvasWidth, int canvasHeight)
    {
        // Metadata gives a centre and size in units of 1/10000 of the image. Integer math scales
        // them to the canvas and turns the centre into a top-left corner. Example: centre X 5000,
        // width 2000 on a 1920 canvas gives w = 384 and x = 960 − 192 = 768. Each division
        // truncates toward zero.
        var w = width * canvasWidth / 10000;
        var h = height * canvasHeight / 10000;
        var x = (centerX * canvasWidth / 10000) - w / 2;
        var y = (centerY * canvasHeight / 10000) - h / 2;
        return (x, y, w, h);
    }

    public Point CalculateTriangleTopPointFromMetaData(int centerX, int centerY, int width, int height, int canvasWidth, int canvasHeight)
    {
        // Returns the frame's horizontal centre, and a Y equal to the frame top minus the bar
        // height minus the 60° radius plus the 60° height. Example: centre Y 5000, height 1000 and
        // canvas height 1080 give a top of 540 − 54 = 486. With a 40 px wide frame, radius 27 and
        // height 13 give 486 − 9 − 27 + 13 = 463.
        var w = width * canvasWidth / 10000;
        var h = height * canvasHeight / 10000;
        var x = (centerX * canvasWidth / 10000);
        var radius = CalculateRadius60(w);
        var height60 = CalculateHeight60(w);
        var y = (centerY * canvasHeight / 10000) - h / 2 - _focusGuideRectHeight - radius + height60;
        return new Point(x, y);
    }

    public Point CalculateRectTopPointFromMetaData(int centerX, int centerY, int width, int height, int canvasWidth, int canvasHeight)
    {
        // Same computation as CalculateTriangleTopPointFromMetaData: the frame's horizontal
        // centre, with Y offset above the frame top by the bar height and the 60° radius, minus
        // the 60° height.
        var w = width * canvasWidth / 10000;
        var h = height * canvasHeight / 10000;
        var x = (centerX * canvasWidth / 10000);
        var radius = CalculateRadius60(w);
        var height60 = CalculateHeight60(w);
        var y = (centerY * canvasHeight / 10000) - h / 2 - _focusGuideRectHeight - radius + height60;
        return new Point(x, y);
    }

    public int CalculateRadius60(int w)
    {
        // Half the frame width plus a 4 px margin, divided by sin 60°, cast to int, which drops
        // the fraction. Example: w 40 gives 24 / 0.8660 ≈ 27.7, so 27.
        return (int)((w / 2.0 + _focusGuideWidthMargin60) / Math.Sin(Math.PI / 3.0));
    }

    public int CalculateHeight60(int w)
    {
        // The same half-width plus margin divided by tan 60°. Example: w 40 gives 24 / 1.7321 ≈
        // 13.9, so 13.
        return (int)((w / 2.0 + _focusGuideWidthMargin60) / Math.Tan(Math.PI / 3.0));
    }

    public void SetFocusGuideFrameItem(int x, int y, int w, int h)
    {
        // Closed outline: the fifth point repeats the first. Example: (10, 20, 30, 40) gives
        // "10,20 40,20 40,60 10,60 10,20". The shadow is the same outline moved 1 px right and
        // down.
        FocusGuidePoints = $"{x},{y} {x + w},{y} {x + w},{y + h} {x},{y + h} {x},{y}";
        FocusGuideShadowPoints = $"{x + 1},{y + 1} {x + w + 1},{y + 1} {x + w + 1},{y + h + 1} {x + 1},{y + h + 1} {x + 1},{y + 1}";
    }

    public void SetFocusGuideUnknownItem(System.Drawing.Point triangleTopPoint, int angle, int rectY, int rectHeight)
    {
        var reverseFlg = false;
        // When the marker would sit within one bar height of the top edge, it is mirrored to the
        // same distance below the frame's bottom. Example: frame Y 20, height 100, marker Y 5
        // gives (20 − 5) × 2 + 100 + 5 = 135. The rotation pivot is reflected about the frame's
        // vertical middle, so repeating the call with the same frame flips the pivot back.
        if (triangleTopPoint.Y <= _focusGuideRectHeight)
        {
            // Point is a struct, so this change only affects the local copy used to build the
            // strings below.
            triangleTopPoint.Y = (rectY - triangleTopPoint.Y) * 2 + rectHeight + triangleTopPoint.Y;

            var center = rectY + rectHeight / 2;
            TrianglAngleRotateCenterY += (center - TrianglAngleRotateCenterY) * 2;

            reverseFlg = true;
        }

        var driftRect = _focusGuideRectWidth / 2.0;
        TrianglColor = "#ff808080";
        // Draws bars, not triangles: 3 px wide rectangles centred on X, extending 9 px above the
        // point for the up bar and 9 px below it for the down bar.
        UpTrianglPoints = $"{triangleTopPoint.X - driftRect},{triangleTopPoint.Y} {triangleTopPoint.X - driftRect},{triangleTopPoint.Y - _focusGuideRectHeight} {triangleTopPoint.X + driftRect},{triangleTopPoint.Y - _focusGuideRectHeight} {triangleTopPoint.X + driftRect},{triangleTopPoint.Y} {triangleTopPoint.X - driftRect},{triangleTopPoint.Y}";
        DownTrianglPoints = $"{triangleTopPoint.X - driftRect},{triangleTopPoint.Y} {triangleTopPoint.X - driftRect},{triangleTopPoint.Y + _focusGuideRectHeight} {triangleTopPoint.X + driftRect},{triangleTopPoint.Y + _focusGuideRectHeight} {triangleTopPoint.X + driftRect},{triangleTopPoint.Y} {triangleTopPoint.X - driftRect},{triangleTopPoint.Y}";
        // Only one bar is rotated: the up one when mirrored below the frame, otherwise the down
        // one. The other is held at 0. Example: angle 30 gives 30 and a reverse of 330.
        if (reverseFlg)
        {
            UpTrianglAngle = angle;
            UpTrianglAngleReverse = 360 - angle;
            DownTrianglAngle = 0;
            DownTrianglAngleReverse = 0;
        }
        else
        {
            UpTrianglAngle = 0;
            UpTrianglAngleReverse = 0;
            DownTrianglAngle = angle;
            DownTrianglAngleReverse = 360 - angle;
        }
    }

    public void SetFocusGuideOutFocusItem(System.Drawing.Point triangleTopPoint, int angle, MetaData.PintDirection dir, int rectY, int rectHeight)
    {
        var reverseFlg = false;
        // Same mirroring as the unknown state, but the limit here is the triangle height. Both
        // values are 9 with the current constants.
        if (triangleTopPoint.Y <= _focusGuideTrianglHeight)
        {
            triangleTopPoint.Y = (rectY - triangleTopPoint.Y) * 2 + rectHeight + triangleTopPoint.Y;

            var center = rectY + rectHeight / 2;
            TrianglAngleRotateCenterY += (center - TrianglAngleRotateCenterY) * 2;

            reverseFlg = true;
        }

        var driftTrianl = _focusGuideTrianglWidth / 2.0;
        TrianglColor = "#ffffffff";
        // Each triangle has its tip at the point and a 6 px wide base 9 px away, above the point
        // for up and below it for down. The polygon closes back on the tip.
        UpTrianglPoints = $"{triangleTopPoint.X},{triangleTopPoint.Y} {triangleTopPoint.X - driftTrianl},{triangleTopPoint.Y - _focusGuideTrianglHeight} {triangleTopPoint.X + driftTrianl},{triangleTopPoint.Y - _focusGuideTrianglHeight} {triangleTopPoint.X},{triangleTopPoint.Y}";
        DownTrianglPoints = $"{triangleTopPoint.X},{triangleTopPoint.Y} {triangleTopPoint.X - driftTrianl},{triangleTopPoint.Y + _focusGuideTrianglHeight} {triangleTopPoint.X + driftTrianl},{triangleTopPoint.Y + _focusGuideTrianglHeight} {triangleTopPoint.X},{triangleTopPoint.Y}";
        // The focus direction and the mirroring each swap which triangle is rotated. Front with no
        // mirroring rotates the down triangle, and any other direction rotates the up one.
        // Mirroring reverses both choices.
        if (dir == MetaData.PintDirection.Front)
        {
            if (reverseFlg)
            {
                UpTrianglAngle = angle;
                UpTrianglAngleReverse = 360 - angle;
                DownTrianglAngle = 0;
                DownTrianglAngleReverse = 0;
            }
            else
            {
                UpTrianglAngle = 0;
                UpTrianglAngleReverse = 0;
                DownTrianglAngle = angle;
                DownTrianglAngleReverse = 360 - angle;
            }
        }
        else
        {
            if (reverseFlg)
            {
                UpTrianglAngle = 0;
                UpTrianglAngleReverse = 0;
                DownTrianglAngle = angle;
                DownTrianglAngleReverse = 360 - angle;
            }
            else
            {
                UpTrianglAngle = angle;
                UpTrianglAngleReverse = 360 - angle;
                DownTrianglAngle = 0;
                DownTrianglAngleReverse = 0;
            }
        }
    }

    public void SetFocusGuideFocusItem(System.Drawing.Point triangleTopPoint, int angle, int rectY, int rectHeight)
    {
        // The point is mirrored below the frame, as in the other guide states, but the rotation
        // pivot is left unchanged. Only UpTrianglAngle and DownTrianglAngle are reset to 0 here;
        // the Reverse values stay as they were.
        if (triangleTopPoint.Y <= _focusGuideTrianglHeight)
        {
            triangleTopPoint.Y = (rectY - triangleTopPoint.Y) * 2 + rectHeight + triangleTopPoint.Y;
        }
        var driftTrianl = _focusGuideTrianglWidth / 2.0;
        TrianglColor = "#ff2eda33";
        UpTrianglPoints = $"{triangleTopPoint.X},{triangleTopPoint.Y} {triangleTopPoint.X - driftTrianl},{triangleTopPoint.Y - _focusGuideTrianglHeight} {triangleTopPoint.X + driftTrianl},{triangleTopPoint.Y - _focusGuideTrianglHeight} {triangleTopPoint.X},{triangleTopPoint.Y}";
        DownTrianglPoints = $"{triangleTopPoint.X},{triangleTopPoint.Y} {triangleTopPoint.X - driftTrianl},{triangleTopPoint.Y + _focusGuideTrianglHeight} {triangleTopPoint.X + driftTrianl},{triangleTopPoint.Y + _focusGuideTrianglHeight} {triangleTopPoint.X},{triangleTopPoint.Y}";

        UpTrianglAngle = 0;
        DownTrianglAngle = 0;
    }

    public void AddMetaDataDetectObjects(List<MetaData.Detect> detectObjects, bool canUseFocusTarget)
    {
        FocusFigure? mainFigure = null;
        // Set once for the whole batch. In the branch for metadata without display hints, a main
        // target is drawn as a main frame only when no eye was detected in the same batch.
        var hasEye = detectObjects.Any(d => d.Type == MetaData.DetectionType.Eye);

        // If even one detection lacks display hints, the whole batch is sorted by detection flags;
        // otherwise every item is sorted by its hints. An empty list goes to the hint branch and
        // adds nothing.
        if (detectObjects.Any(o => o.Disp == null))
        {
            foreach (var target in detectObjects)
            {
                var rect = CalculateRectangleCoordinateFromMetaData(target.RectanglCoordinate.XPosition, target.RectanglCoordinate.YPosition, target.RectanglCoordinate.Width, target.RectanglCoordinate.Height, ImageDisplayWidth, ImageDisplayHeight);
                var x = rect.x;
                var y = rect.y;
                var w = rect.w;
                var h = rect.h;

                var figure = new FocusFigure(x, y, w, h);
                // Order of precedence: tracking beats eye, eye beats main target, and everything
                // else is a plain frame. An eye that is also the main target is drawn only as an
                // eye and never becomes the arrow anchor.
                if (target.IsTracking)
                {
                    AddMetaDataRectangleFocusTracking(figure);
                }
                else if (target.Type == MetaData.DetectionType.Eye)
                {
                    AddMetaDataRectangleEye(figure);
                }
                else if (target.IsMainTarget)
                {
                    mainFigure = figure;
                    if (hasEye == false)
                    {
                        AddMetaDataRectangleMainTarget(mainFigure);
                    }
                }
                else
                {
                    AddMetaDataRectangles(figure);
                }
            }

            // The switch arrows appear only if there is at least one other frame to switch to.
            // That count includes frames already in the collections from earlier calls, because
            // this method never clears them.
            if (mainFigure is not null && MetaDataRectangles.Count() + MetaDataRectanglesSmall.Count() >= 1 && canUseFocusTarget)
            {
                SetMainFaceCatchSwitchCoordinateFromFocusFigure(mainFigure);
            }
        }
        else
        {
            foreach (var target in detectObjects)
            {
                var rect = CalculateRectangleCoordinateFromMetaData(target.RectanglCoordinate.XPosition, target.RectanglCoordinate.YPosition, target.RectanglCoordinate.Width, target.RectanglCoordinate.Height, ImageDisplayWidth, ImageDisplayHeight);
                var x = rect.x;
                var y = rect.y;
                var w = rect.w;
                var h = rect.h;

                var figure = new FocusFigure(x, y, w, h);
                // With display hints, IsFrame decides whether any frame is drawn, and the first
                // matching category wins. Eye detections have no category of their own here.
                // IsArrow together with IsMainTarget sets the arrow anchor independently, even for
                // an item with no frame, and the last such item in the list wins.
                if (target.Disp.IsFrame && target.IsTracking)
                {
                    AddMetaDataRectangleFocusTracking(figure);
                }
                else if (target.Disp.IsFrame && target.IsMainTarget)
                {
                    AddMetaDataRectangleMainTarget(figure);
                }
                else if (target.Disp.IsFrame && !target.IsMainTarget)
                {
                    AddMetaDataRectangles(figure);
                }
                if (target.Disp.IsArrow && target.IsMainTarget)
                {
                    mainFigure = figure;
                }
            }

            // Unlike the branch without hints, the arrows do not need any other frame to be
            // present.
            if (mainFigure is not null && canUseFocusTarget)
            {
                SetMainFaceCatchSwitchCoordinateFromFocusFigure(mainFigure);
            }
        }
    }

    public void AddMetaDataDetectObjectsForTraceConfig(List<MetaData.Detect> detectObjects, bool isFocusTracking, bool canUseFocusTarget, int imageDisplayWidth, int imageDisplayHeight)
    {
        FocusFigure? mainFigure = null;
        var hasEye = detectObjects.Any(d => d.Type == MetaData.DetectionType.Eye);

        if (detectObjects.Any(o => o.Disp == null))
        {
            foreach (var target in detectObjects)
            {
                // Sized with the explicitly passed dimensions rather than ImageDisplayWidth and
                // ImageDisplayHeight, so the figures can be built for a view of a different size.
                var rect = CalculateRectangleCoordinateFromMetaData(target.RectanglCoordinate.XPosition, target.RectanglCoordinate.YPosition, target.RectanglCoordinate.Width, target.RectanglCoordinate.Height, imageDisplayWidth, imageDisplayHeight);
                var x = rect.x;
                var y = rect.y;
                var w = rect.w;
                var h = rect.h;

                var figure = new FocusFigure(x, y, w, h);
                // When isFocusTracking is true, every detection is drawn as a focus-tracking frame
                // and no main target is chosen in this branch, so the switch arrows stay as they
                // were.
                if (isFocusTracking)
                {
                    AddMetaDataRectangleFocusTracking(figure);
                }
                else if (target.Type == MetaData.DetectionType.Eye)
                {
                    AddMetaDataRectangleEye(figure);
                }
                else if (target.IsMainTarget)
                {
                    mainFigure = figure;
                    if (hasEye == false)
                    {
                        AddMetaDataRectangleMainTarget(mainFigure);
                    }
                }
                else
                {
                    AddMetaDataRectangles(figure);
                }
            }

            if (mainFigure is not null && MetaDataRectangles.Count() + MetaDataRectanglesSmall.Count() >= 1 && canUseFocusTarget)
            {
                SetMainFaceCatchSwitchCoordinateFromFocusFigure(mainFigure);
            }
        }
        else
        {
            foreach (var target in detectObjects)
            {
                var rect = CalculateRectangleCoordinateFromMetaData(target.RectanglCoordinate.XPosition, target.RectanglCoordinate.YPosition, target.RectanglCoordinate.Width, target.RectanglCoordinate.Height, imageDisplayWidth, imageDisplayHeight);
                var x = rect.x;
                var y = rect.y;
                var w = rect.w;
                var h = rect.h;

                var figure = new FocusFigure(x, y, w, h);
                // Same as the hint branch of AddMetaDataDetectObjects, except the caller's
                // isFocusTracking replaces each detection's own tracking flag.
                if (target.Disp.IsFrame && isFocusTracking)
                {
                    AddMetaDataRectangleFocusTracking(figure);
                }
                else if (target.Disp.IsFrame && target.IsMainTarget)
                {
                    AddMetaDataRectangleMainTarget(figure);
                }
                else if (target.Disp.IsFrame && !target.IsMainTarget)
                {
                    AddMetaDataRectangles(figure);
                }
                if (target.Disp.IsArrow && target.IsMainTarget)
                {
                    mainFigure = figure;
                }
            }

            if (mainFigure is not null && canUseFocusTarget)
            {
                SetMainFaceCatchSwitchCoordinateFromFocusFigure(mainFigure);
            }
        }
    }

    public void SetAFFrameItem(int x, int y, int w, int h)
    {
        // Draws four corner brackets instead of a full outline. Each is a three-point polyline
        // whose legs are a quarter of the width and height. Example: (100, 50, 80, 40) gives
        // UpLeft "100,60 100,50 120,50". Shadows use the same points shifted by 1 px on each axis.
        var wLength = w / 4;
        var hLength = h / 4;
        var pointsUpLeft = new List<Point>() { new Point(x, y + hLength), new Point(x, y), new Point(x + wLength, y) };
        var pointsUpRight = new List<Point>() { new Point(x + w - wLength, y), new Point(x + w, y), new Point(x + w, y + hLength) };
        var pointsDownLeft = new List<Point>() { new Point(x, y + h - hLength), new Point(x, y + h), new Point(x + wLength, y + h) };
        var pointsDownRight = new List<Point>() { new Point(x + w - wLength, y + h), new Point(x + w, y + h), new Point(x + w, y + h - hLength) };
        AFFramePointsUpLeft = string.Join(" ", pointsUpLeft.Select(p => $"{p.X},{p.Y}"));
        AFFramePointsUpRight = string.Join(" ", pointsUpRight.Select(p => $"{p.X},{p.Y}"));
        AFFramePointsDownLeft = string.Join(" ", pointsDownLeft.Select(p => $"{p.X},{p.Y}"));
        AFFramePointsDownRight = string.Join(" ", pointsDownRight.Select(p => $"{p.X},{p.Y}"));
        AFFrameShadowPointsUpLeft = string.Join(" ", pointsUpLeft.Select(p => $"{p.X + 1},{p.Y + 1}"));
        AFFrameShadowPointsUpRight = string.Join(" ", pointsUpRight.Select(p => $"{p.X + 1},{p.Y + 1}"));
        AFFrameShadowPointsDownLeft = string.Join(" ", pointsDownLeft.Select(p => $"{p.X + 1},{p.Y + 1}"));
        AFFrameShadowPointsDownRight = string.Join(" ", pointsDownRight.Select(p => $"{p.X + 1},{p.Y + 1}"));
    }

    public void AddAutoTrackDetectObjects(List<TrackDetect> detectObjects, int mainTargetId)
    {
        foreach (var target in detectObjects)
        {
            var rect = CalculateRectangleCoordinateFromMetaData(target.TrackingRect.XPosition, target.TrackingRect.YPosition, target.TrackingRect.Width, target.TrackingRect.Height, ImageDisplayWidth, ImageDisplayHeight);
            var x = rect.x;
            var y = rect.y;
            var w = rect.w;
            var h = rect.h;

            var autoTrackFigure = new AutoTrackFigure(x, y, w, h, target.Id);
            // Targets are matched by Id. Every target whose Id equals mainTargetId is drawn as the
            // main, double-line frame and the rest as single-line frames. With no match, there is
            // no main frame.
            if (target.Id == mainTargetId)
            {
                AddAutoTrackingRectangleMainTarget(autoTrackFigure);
            }
            else
            {
                AddAutoTrackingRectangles(autoTrackFigure);
            }
        }
    }

    public void AddAutoTrackDetectObjectsMainOnly(List<TrackDetect> detectObjects, int mainTargetId)
    {
        foreach (var target in detectObjects)
        {
            var rect = CalculateRectangleCoordinateFromMetaData(target.TrackingRect.XPosition, target.TrackingRect.YPosition, target.TrackingRect.Width, target.TrackingRect.Height, ImageDisplayWidth, ImageDisplayHeight);
            var x = rect.x;
            var y = rect.y;
            var w = rect.w;
            var h = rect.h;

            var autoTrackFigure = new AutoTrackFigure(x, y, w, h, target.Id);
            // Only the first detection with the main Id is drawn, and the loop stops there. If
            // none matches, nothing is added.
            if (target.Id == mainTargetId)
            {
                AddAutoTrackingRectangleMainTarget(autoTrackFigure);
                return;
            }
        }
    }

    private void AddMetaDataRectangles(FocusFigure figure)
    {
        // Each Add* helper chooses between the icon collection and the full-frame collection with
        // the same size test. That keeps any one detection in just one of the pair.
        if (CanUseSmallIcon(figure))
        {
            MetaDataRectanglesSmall.Add(ToSmallFigure(figure));
        }
        else
        {
            MetaDataRectangles.Add(new FocusFigureLineSingle(figure));
        }
    }
    private void AddMetaDataRectangleMainTarget(FocusFigure figure)
    {
        if (CanUseSmallIcon(figure))
        {
            MetaDataRectangleMainTargetSmall.Add(ToSmallFigure(figure));
        }
        else
        {
            MetaDataRectangleMainTarget.Add(new FocusFigureLineSingle(figure));
        }
    }
    private void AddMetaDataRectangleFocusTracking(FocusFigure figure)
    {
        if (CanUseSmallIcon(figure))
        {
            MetaDataRectangleFocusTrackingSmall.Add(ToSmallFigure(figure));
        }
        else
        {
            MetaDataRectangleFocusTracking.Add(new FocusFigureLineDouble(figure));
        }
    }
    private void AddMetaDataRectangleEye(FocusFigure figure)
    {
        if (CanUseSmallIcon(figure))
        {
            MetaDataRectangleEyeSmall.Add(ToSmallFigure(figure));
        }
        else
        {
            MetaDataRectangleEye.Add(new FocusFigureLineSingle(figure));
        }
    }

    private void AddAutoTrackingRectangles(AutoTrackFigure figure)
    {
        // The auto-track figure is wrapped in a FocusFigure only to reuse the shared size test.
        if (CanUseSmallIcon(new FocusFigure(figure.Left, figure.Top, figure.Width, figure.Height)))
        {
            AutoTrackingRectanglesSmall.Add(ToSmallAutoTrackFigure(figure));
        }
        else
        {
            AutoTrackingRectangles.Add(new AutoTrackFigureLineSingle(figure));
        }
    }
    private void AddAutoTrackingRectangleMainTarget(AutoTrackFigure figure)
    {
        if (CanUseSmallIcon(new FocusFigure(figure.Left, figure.Top, figure.Width, figure.Height)))
        {
            AutoTrackingRectangleMainTargetSmall.Add(ToSmallAutoTrackFigure(figure));
        }
        else
        {
            AutoTrackingRectangleMainTarget.Add(new AutoTrackFigureLineDouble(figure));
        }
    }

    private bool CanUseSmallIcon(FocusFigure figure)
    {
        // A frame becomes an icon when either side is at most 10 px. Example: 8 × 30 qualifies
        // because the width is small, and 12 × 12 does not.
        return figure.Height <= _smallIconSize || figure.Width <= _smallIconSize;
    }
    private FocusFigure ToSmallFigure(FocusFigure originalFigure)
    {
        // Centres a 10 × 10 icon on the original frame. Example: left 100, top 40, width 8, height
        // 30 gives centre (104, 55) and icon (99, 50, 10, 10).
        var x = originalFigure.Left + originalFigure.Width / 2;
        var y = originalFigure.Top + originalFigure.Height / 2;
        return new FocusFigure(x - _smallIconSize / 2, y - _smallIconSize / 2, _smallIconSize, _smallIconSize);
    }
    private AutoTrackFigure ToSmallAutoTrackFigure(AutoTrackFigure originalFigure)
    {
        // The same centring as ToSmallFigure, keeping the target Id so the icon can still be
        // matched to its detection.
        var x = originalFigure.Left + originalFigure.Width / 2;
        var y = originalFigure.Top + originalFigure.Height / 2;
        return new AutoTrackFigure(x - _smallIconSize / 2, y - _smallIconSize / 2, _smallIconSize, _smallIconSize, originalFigure.Id);
    }

    private void SetMainFaceCatchSwitchCoordinateFromFocusFigure(FocusFigure mainFigure)
    {
        FocusFigure focusFigure;
        // The arrows are placed around the icon when the face is drawn as one, so they sit next to
        // what is actually on screen.
        if (CanUseSmallIcon(mainFigure))
        {
            focusFigure = ToSmallFigure(mainFigure);
        }
        else
        {
            focusFigure = mainFigure;
        }
        // Arrows are 8 × 14, centred vertically on the face (half of 14 is 7), with a 2 px gap on
        // each side. Example: face (200, 100, 60, 40) gives arrow Y 113, left arrow at X 190 and
        // right arrow at X 262.
        var arrowYCoordinate = focusFigure.Top + focusFigure.Height / 2 - 7;
        var leftXCoordinate = focusFigure.Left - 8 - 2;
        var rightXCoordinate = focusFigure.Left + focusFigure.Width + 2;
        IsVisibleMainFaceCatchSwitchIcon = true;
        MainFaceCatchSwitchLeft = new FocusFigure(leftXCoordinate, arrowYCoordinate, 8, 14);
        MainFaceCatchSwitchRight = new FocusFigure(rightXCoordinate, arrowYCoordinate, 8, 14);
    }

    private void ChangeListItemSize(ActualSize size)
    {
        // Zero or negative sizes, as seen while an element is collapsed or not yet measured, are
        // ignored, so the last real size and the figures built from it are kept.
        if ((int)size.Width > 0 && (int)size.Height > 0)
        {
            _oldImageDisplayWidth = ImageDisplayWidth;
            _oldImageDisplayHeight = ImageDisplayHeight;
            ImageDisplayWidth = (int)size.Width;
            ImageDisplayHeight = (int)size.Height;

            // 保持していたCropListOriginalの値からCropFigureを更新し直すことで追従させる
            var dic = CropListOriginal.ToDictionary(kv => kv.Key, kv => kv.Value);
            UpdateCrop(dic);

            // シルエット追従サイズ
            UpdateSilhouette(true);
        }
    }

    private double GetAbsoluteWidthMin(TargetCrop target)
    {
        double result = 0;
        // A crop's stored minimum width in pixels at the current display width, or 0 if that crop
        // has never been loaded.
        if (CropListOriginal.TryGetValue(ToCropNumber(target), out var crop))
        {
            result = Models.States.Crop.ToAbsolute(crop.WidthMin, ImageDisplayWidth);
        }
        return result;
    }

    private double GetAbsoluteWidthMax(TargetCrop target)
    {
        double result = 0;
        // The pixel maximum matching GetAbsoluteWidthMin. It is 0 when the crop is missing, which
        // also makes GetCropScale return 0.
        if (CropListOriginal.TryGetValue(ToCropNumber(target), out var crop))
        {
            result = Models.States.Crop.ToAbsolute(crop.WidthMax, ImageDisplayWidth);
        }
        return result;
    }

    private int ToCropNumber(TargetCrop target)
    {
        // Maps the crop target to its CropListOriginal key. Any other target maps to 0, a key
        // UpdateCrop never stores, so lookups with it find nothing.
        return target switch
        {
            TargetCrop.Crop1 => 1,
            TargetCrop.Crop2 => 2,
            _ => 0
        };
    }
}
