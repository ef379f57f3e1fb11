/*
 * Backs a WPF colour-matching screen that shows a reference image and a target image, overlays
 * colour-checker rectangles on each, and requests per-rectangle average pixel values through a
 * Redux store. The store is the source of truth. StateChanged copies each changed slice into
 * bindable properties, and many setters dispatch back only when their value differs from what the
 * store already holds, so values do not bounce between the two. Image loading, display-size
 * changes and the view-mode selector drive ColorMatchingImageSize and the canvas-enable flags,
 * which in turn control rectangle editing and the scale used for rectangle widths. Average-value
 * requests go out whenever rectangles or widths change and that side passes its CanCalc checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using MultiCameraController.Views;
using OpenCvSharp;
using OpenCvSharp.WpfExtensions;
using Prism.Commands;
using Prism.Mvvm;
using Redux;


namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// Setters call SetProperty and ignore its result, so their side effects (dispatches, flag
    /// changes) run even when the assigned value equals the current one.
    /// </summary>
    public class ColorMatchingViewModel : BindableBase
    {
        /// <summary>
        /// Set in the constructor and read by StateChanged and most setters; the members assume it
        /// is non-null after construction.
        /// </summary>
        private readonly IStore<ColorMatchingState>? _store = null;

        // 메인 이미지
        private ColorMatchingImage _sourceImage = new ColorMatchingImage { FileName = "---" };
        /// <summary>
        /// Working images taken from the ColorMatchingData slice. Brightness changes and average
        /// requests are sent for these, not for the DispImage values below, and canvas editing can
        /// only be enabled while they hold an Image.
        /// </summary>
        private ColorMatchingImage _targetImage = new ColorMatchingImage { FileName = "---" };

        /// <summary>
        /// Images shown in the two canvases. A DispImage with a null Image and the file name "---"
        /// counts as an empty slot, and assigning one runs the setter's reset path.
        /// </summary>
        private DispImage _dispReferenceImage = new DispImage { FileName = "---" };
        private DispImage _dispTargetImage = new DispImage { FileName = "---" };

        // 기준 이미지 명암 컨트롤
        private int _imageContrast = 5;

        // 갱신 이미지 명암 컨트롤
        private int _imageTargetContrast = 5;

        // 메인 이미지 명암 컨트롤 활성화 여부
        private bool _isEnabledImageContrast = false;
        /// <summary>
        /// Each flag is true only while the matching displayed image has an Image; while false,
        /// contrast values are stored but not dispatched.
        /// </summary>
        private bool _isEnabledImageTargetContrast = false;

        // 레이아웃 조절
        private bool _isReferenceRectangleOutOfImage = false;
        /// <summary>
        /// Local copies of the two halves of the store's RectangleOutOfImage; each setter writes
        /// both halves back together.
        /// </summary>
        private bool _isTargetRectangleOutOfImage = false;
        private bool _selectedPointExists = false;

        // 차트 인식 버튼
        private bool _shouldUpdateRectanglesInfo = false;

        // 컬러체커 수평 수직
        private int _colorCheckerH = 0;
        /// <summary>
        /// Grid counts copied from the ColorCheckerSize slice, Width to horizontal and Height to
        /// vertical.
        /// </summary>
        private int _colorCheckerV = 0;

        // 기준 사각형 차트 크기
        private int _referenceRectangleWidth = 0;

        // 갱신 사각형 차트 크기
        private int _targetRectangleWidth = 0;

        // 기준 사각형 차트 실 크기
        private int _calculatedReferenceRectangleWidth = 0;

        // 갱신 사각형 차트 실 크기
        private int _calculatedTargetRectangleWidth = 0;

        // 색 재현시 평균값
        private bool _isCheckedMeasureColorButton = false;
        /// <summary>
        /// Last points recorded by the left-click commands; a click that passes a null point leaves
        /// the previous point in place.
        /// </summary>
        private System.Drawing.Point _referenceMeasurePoint;
        private System.Drawing.Point _targetMeasurePoint;

        // 원본 이미지 사이즈
        private ColorMatchingImageSize _referenceImageSize = null;
        /// <summary>
        /// Pixel size of each loaded image together with its last previous and new on-screen sizes.
        /// Null until an image is shown or a size change is seen; the Calculated*Width setters take
        /// their scale from it.
        /// </summary>
        private ColorMatchingImageSize _targetImageSize = null;

        // 사각형 왼쪽 편집 버튼
        private bool _isEnableSourceCanvas = false;
        /// <summary>
        /// Whether rectangle editing is allowed on each canvas; the setters refuse true while the
        /// matching working image has no Image.
        /// </summary>
        private bool _isEnableTargetCanvas = false;

        /// <summary>
        /// Starts false while the reference button starts true, so in the both-images view editing
        /// begins on the reference side.
        /// </summary>
        private bool _isCheckedTargetButton = false;

        // 사각형 저장용
        private RectangleControl[] _oldSourceRectangles;
        /// <summary>
        /// Copies of the last arrays assigned to SourceRectanglesInfo and TargetRectanglesInfo,
        /// built from new RectangleControl objects. StateChanged compares them by reference with
        /// the store's arrays.
        /// </summary>
        private RectangleControl[] _oldTargetRectangles;

        private DispImageModeSource[] _dispImageSelectorSource;
        /// <summary>
        /// Starting selector index; it is cast to DispImageMode in the constructor and picks the
        /// third selector entry, which shows both images.
        /// </summary>
        private int _selectDispImageIndex = 2;
        private RectangleControl[]? _sourceRectanglesInfo;
        private RectangleControl[]? _targetRectanglesInfo;
        private bool _isCheckedReferenceButton = true;
        /// <summary>
        /// Colours keyed by int, replaced as a whole from the ErrorRectanglesData slice.
        /// </summary>
        private Dictionary<int, System.Windows.Media.Color> _sourceErrorRectanglesInfo = new Dictionary<int, System.Windows.Media.Color>();
        private Dictionary<int, System.Windows.Media.Color> _targetErrorRectanglesInfo = new Dictionary<int, System.Windows.Media.Color>();
        /// <summary>
        /// Backing fields for the commands below, filled on first access.
        /// </summary>
        private DelegateCommand? _mouseRightDownCommand;
        private DelegateCommand<System.Drawing.Point?>? _referenceMouseLeftDownCommand;
        private DelegateCommand<System.Drawing.Point?>? _targetMouseLeftDownCommand;
        private DelegateCommand? _averagePixelValueCommand;
        private DelegateCommand? _selectReferenceImageCommand;
        private DelegateCommand? _selectTargetImageCommand;
        private DelegateCommand<SizeChangedEventArgs>? _imageSizeChangedCommand;
        /// <summary>
        /// Subscribes before dispatching, so the state changes from the two initial dispatches
        /// already reach StateChanged. The mode sent is the starting index cast to DispImageMode,
        /// so the selector order and the enum values must line up.
        /// </summary>
        public ColorMatchingViewModel(IStore<ColorMatchingState> store) 
        {
            this._store = store;
            this._store.StateChanged += StateChanged;

            InitDispImageSelectorSource();
            
            _store.Dispatch(new DispImageModeFetchedAction() { Mode = (DispImageMode)this._selectDispImageIndex });
            _store.Dispatch(new DispSSLWarningFetchedAction() { Settings = DispSSLWarning.Enable });
        }

        public DispImage DispReferenceImage
        {
            get { return this._dispReferenceImage; }
            set
            {
                // Captured before SetProperty replaces the field; whether an image was already
                // shown decides below whether the stored pixel size is rebuilt.
                var oldImage = this._dispReferenceImage?.Image != null;
                SetProperty(ref this._dispReferenceImage, value);

                // Disabling contrast also resets ImageContrast to 5.
                IsEnabledImageContrast = value?.Image != null;

                // Editing normally follows image presence. In selector index 2, the entry that
                // shows both images, it follows the reference toggle instead, so only one side is
                // editable at a time. IsEnableSourceCanvas still refuses true if _sourceImage has
                // no Image.
                IsEnableSourceCanvas = value?.Image != null;
                if (SelectDispImageIndex == 2)
                {
                    IsEnableSourceCanvas = IsCheckedReferenceButton;
                }

                // A null value or the "---" placeholder clears the slot. The rectangle count is
                // folded: PrevCount is added into AllCount and reset, so PrevCount 3 with AllCount
                // 10 becomes AllCount 13 with PrevCount 0. Clearing SourceRectanglesInfo then
                // dispatches a null rectangle list.
                if (value == null || (value.Image == null && value.FileName == "---"))
                {
                    var state = _store.GetState();
                    _store.Dispatch(new RectanglesCountFetchedAction() { RectanglesCount = new RectanglesCount() { AllCount = (state.RectanglesCount.Entity.PrevCount + state.RectanglesCount.Entity.AllCount), PrevCount = 0 } });

                    SourceRectanglesInfo = null;

                    return;
                }

                // When one shown image replaces another, the earlier ReferenceImageSize is kept
                // unchanged; only the first image after an empty slot records a pixel size.
                if (oldImage)
                {
                    return;
                }

                // Display sizes already recorded by ImageSizeChangedCommandExecute are carried
                // over, so only ImageSize changes. value.Image must be a BitmapSource for the
                // casts below.
                var previousSize = new System.Drawing.Size();
                var newSize = new System.Drawing.Size();
                if (ReferenceImageSize != null)
                {
                    previousSize = ReferenceImageSize.PreviousSize;
                    newSize = ReferenceImageSize.NewSize;
                }
                ReferenceImageSize = new ColorMatchingImageSize { ImageSize = new System.Drawing.Size(((BitmapSource)value.Image).PixelWidth, ((BitmapSource)value.Image).PixelHeight), PreviousSize = previousSize, NewSize = newSize };
            }
        }

        public DispImage DispTargetImage
        {
            get { return this._dispTargetImage; }
            // Same steps as DispReferenceImage for the target side, using the target contrast
            // flag, IsEnableTargetCanvas, IsCheckedTargetButton, TargetRectanglesInfo and
            // TargetImageSize.
            set
            {
                var oldImage = this._dispTargetImage?.Image != null;
                SetProperty(ref this._dispTargetImage, value);

                IsEnabledImageTargetContrast = value?.Image != null;

                IsEnableTargetCanvas = value?.Image != null;
                if (SelectDispImageIndex == 2)
                {
                    IsEnableTargetCanvas = IsCheckedTargetButton;
                }

                if (value == null || (value.Image == null && value.FileName == "---"))
                {
                    var state = _store.GetState();
                    _store.Dispatch(new RectanglesCountFetchedAction() { RectanglesCount = new RectanglesCount() { AllCount = (state.RectanglesCount.Entity.PrevCount + state.RectanglesCount.Entity.AllCount), PrevCount = 0 } });

                    TargetRectanglesInfo = null;

                    return;
                }

                if (oldImage)
                {
                    return;
                }

                var previousSize = new System.Drawing.Size();
                var newSize = new System.Drawing.Size();
                if (TargetImageSize != null)
                {
                    previousSize = TargetImageSize.PreviousSize;
                    newSize = TargetImageSize.NewSize;
                }
                TargetImageSize = new ColorMatchingImageSize { ImageSize = new System.Drawing.Size(((BitmapSource)value.Image).PixelWidth, ((BitmapSource)value.Image).PixelHeight), PreviousSize = previousSize, NewSize = newSize };
            }
        }

        /// <summary>
        /// 기준 이미지 명암 컨트롤
        /// </summary>
        public int ImageContrast
        {
            get { return this._imageContrast; }
            // The value is always stored, but a brightness change for _sourceImage is dispatched
            // only while contrast is enabled. IsEnabledImageContrast updates its flag before
            // resetting this property to 5, so that reset is never dispatched.
            set
            {
                SetProperty(ref this._imageContrast, value);

                if (IsEnabledImageContrast == false)
                {
                    return;
                }

                _store.Dispatch(new ChangeBrightnessAction() { Image = _sourceImage, Value = ImageContrast });
            }
        }

        /// <summary>
        /// 갱신 이미지 명암 컨트롤
        /// </summary>
        public int ImageTargetContrast
        {
            get { return this._imageTargetContrast; }
            // Same rule as ImageContrast, applied to _targetImage and the target enable flag.
            set
            {
                SetProperty(ref this._imageTargetContrast, value);

                if (IsEnabledImageTargetContrast == false)
                {
                    return;
                }

                _store.Dispatch(new ChangeBrightnessAction() { Image = _targetImage, Value = ImageTargetContrast });
            }
        }

        /// <summary>
        /// 메인 이미지 명암 컨트롤 활성화 여부
        /// </summary>
        public bool IsEnabledImageContrast
        {
            get { return this._isEnabledImageContrast; }
            set
            {
                // The flag is stored first, so the reset to 5 below finds contrast disabled and
                // sends no brightness change.
                SetProperty(ref this._isEnabledImageContrast, value);

                if (value == false)
                {
                    ImageContrast = 5;
                }
            }
        }

        /// <summary>
        /// 갱신 이미지 명암 컨트롤 활성화 여부
        /// </summary>
        public bool IsEnabledImageTargetContrast
        {
            get { return this._isEnabledImageTargetContrast; }
            set
            {
                // Same order as IsEnabledImageContrast: the flag is stored before the reset to 5,
                // so that reset dispatches nothing.
                SetProperty(ref this._isEnabledImageTargetContrast, value);

                if (value == false)
                {
                    ImageTargetContrast = 5;
                }
            }
        }

        public bool IsReferenceRectangleOutOfImage
        {
            get
            {
                return this._isReferenceRectangleOutOfImage;
            }
            // The store holds both flags in one RectangleOutOfImage, so the target half is read
            // back from the store and kept unchanged. The dispatch happens only when the store's
            // reference flag differs, so a value copied in from the store is not sent back.
            set
            {
                SetProperty(ref this._isReferenceRectangleOutOfImage, value);

                if (_store.GetState().IsRectOutOfImage.Entity.Reference != value)
                {
                    var oldTarget = _store.GetState().IsRectOutOfImage.Entity.Target;
                    var rectangleOutOfImage = new RectangleOutOfImage { Reference = value, Target = oldTarget };
                    _store.Dispatch(new IsRectangleOutsideImageFetchedAction() { IsRectangleOutsideImage = rectangleOutOfImage });
                }
            }
        }

        public bool IsTargetRectangleOutOfImage
        {
            get
            {
                return this._isTargetRectangleOutOfImage;
            }
            // Mirror of IsReferenceRectangleOutOfImage; the reference half is read from the store
            // and kept as it is.
            set
            {
                SetProperty(ref this._isTargetRectangleOutOfImage, value);

                if (_store.GetState().IsRectOutOfImage.Entity.Target != value)
                {
                    var oldReference = _store.GetState().IsRectOutOfImage.Entity.Reference;
                    var rectangleOutOfImage = new RectangleOutOfImage { Reference = oldReference, Target = value };
                    _store.Dispatch(new IsRectangleOutsideImageFetchedAction() { IsRectangleOutsideImage = rectangleOutOfImage });
                }
            }
        }

        /// <summary>
        /// Within this class it is written only by StateChanged, from the SelectedPointExists
        /// slice.
        /// </summary>
        public bool SelectedPointExists
        {
            get { return this._selectedPointExists; }
            set { SetProperty(ref this._selectedPointExists, value); }
        }

        /// <summary>
        /// Within this class it is written only by StateChanged, from the IsAutoChartTakingExecuted
        /// slice.
        /// </summary>
        public bool ShouldUpdateRectanglesInfo
        {
            get { return this._shouldUpdateRectanglesInfo; }
            set { SetProperty(ref this._shouldUpdateRectanglesInfo, value); }
        }

        /// <summary>
        /// 컬러체커 수평
        /// </summary>
        public int ColorCheckerH
        {
            get { return this._colorCheckerH; }
            set { SetProperty(ref this._colorCheckerH, value); }
        }

        /// <summary>
        /// 컬러체커 수직
        /// </summary>
        public int ColorCheckerV
        {
            get { return this._colorCheckerV; }
            set { SetProperty(ref this._colorCheckerV, value); }
        }

        /// <summary>
        /// 기준 사각형 차트 크기
        /// </summary>
        public int ReferenceRectangleWidth
        {
            get { return this._referenceRectangleWidth; }
            // Dispatches only when the store disagrees, so when StateChanged copies the store's
            // width in, nothing is sent back.
            set
            {
                SetProperty(ref this._referenceRectangleWidth, value);

                if (_store.GetState().ReferenceRectangleWidth.Entity != value)
                {
                    _store.Dispatch(new ReferenceRectangleWidthFetchedAction { RectangleWidth = value });
                }
            }
        }

        /// <summary>
        /// 갱신 사각형 차트 크기
        /// </summary>
        public int TargetRectangleWidth
        {
            get { return this._targetRectangleWidth; }
            // Same store comparison as ReferenceRectangleWidth, for the target width.
            set
            {
                SetProperty(ref this._targetRectangleWidth, value);

                if (_store.GetState().TargetRectangleWidth.Entity != value)
                {
                    _store.Dispatch(new TargetRectangleWidthFetchedAction { RectangleWidth = value });
                }
            }
        }

        /// <summary>
        /// 기준 사각형 차트 실 크기
        /// </summary>
        public int CalculatedReferenceRectangleWidth
        {
            get { return this._calculatedReferenceRectangleWidth; }
            // Converts a width given in image pixels into displayed pixels and dispatches it as
            // the reference rectangle width. Size is a struct, so the null checks only test that
            // ReferenceImageSize is set. The smaller of the two axis scales is used: a 4000x2000
            // image shown at 1000x600 gives scaleX 0.25 and scaleY 0.3, so a width of 150 becomes
            // floor(37.5) = 37.
            set
            {
                SetProperty(ref this._calculatedReferenceRectangleWidth, value);

                if (ReferenceImageSize?.NewSize != null && ReferenceImageSize?.ImageSize != null)
                {
                    // 이미지가 줄었나 늘었나 판단하기 위해
                    var scaleX = (double)ReferenceImageSize.NewSize.Width / ReferenceImageSize.ImageSize.Width;
                    var scaleY = (double)ReferenceImageSize.NewSize.Height / ReferenceImageSize.ImageSize.Height;

                    var scale = Math.Min(scaleX, scaleY);

                    _store.Dispatch(new ReferenceRectangleWidthFetchedAction { RectangleWidth = (int)Math.Floor(value * scale) });
                }
            }
        }

        /// <summary>
        /// 갱신 사각형 차트 실 크기
        /// </summary>
        public int CalculatedTargetRectangleWidth
        {
            get { return this._calculatedTargetRectangleWidth; }
            // Same conversion as CalculatedReferenceRectangleWidth, using TargetImageSize and
            // dispatching the target width.
            set
            {
                SetProperty(ref this._calculatedTargetRectangleWidth, value);

                if (TargetImageSize?.NewSize != null && TargetImageSize?.ImageSize != null)
                {
                    // 이미지가 줄었나 늘었나 판단하기 위해
                    var scaleX = (double)TargetImageSize.NewSize.Width / TargetImageSize.ImageSize.Width;
                    var scaleY = (double)TargetImageSize.NewSize.Height / TargetImageSize.ImageSize.Height;

                    var scale = Math.Min(scaleX, scaleY);

                    _store.Dispatch(new TargetRectangleWidthFetchedAction { RectangleWidth = (int)Math.Floor(value * scale) });
                }
            }
        }

        /// <summary>
        /// 색 재현시 평균값
        /// </summary>
        public bool IsCheckedMeasureColorButton
        {
            get { return this._isCheckedMeasureColorButton; }
            set { SetProperty(ref this._isCheckedMeasureColorButton, value); }
        }

        public ColorMatchingImageSize ReferenceImageSize
        {
            get { return this._referenceImageSize; }
            set { SetProperty(ref this._referenceImageSize, value); }
        }

        public ColorMatchingImageSize TargetImageSize
        {
            get { return this._targetImageSize; }
            set { SetProperty(ref this._targetImageSize, value); }
        }

        public RectangleControl[]? SourceRectanglesInfo
        {
            get { return this._sourceRectanglesInfo; }
            // Saves a copy in _oldSourceRectangles made of new RectangleControl objects built from
            // each entry's row, column, centre, width, height and selected point. A null value
            // leaves the previous copy in place.
            set
            {
                SetProperty(ref this._sourceRectanglesInfo, value);

                if (value != null)
                {
                    var rects = new List<RectangleControl>();
                    foreach (var info in value)
                    {
                        var temp = new RectangleControl(info.Row, info.Column);
                        temp.CreateRectangle(info.CenterPoint, info.RectangleWidth, info.RectangleHeight, info.SelectedPointNumber);
                        rects.Add(temp);
                    }
                    _oldSourceRectangles = rects.ToArray();
                }

                // The value is then sent to the store unless the store already holds an equal
                // list. Equal means the same length and, at every index, the same CenterPoint and
                // RectangleWidth; heights and other fields are not compared. A null value, or no
                // stored list, always dispatches, which is how clearing reaches the store.
                var rectanglesData = _store.GetState().SourceRectanglesData.Entity;

                if (rectanglesData == null || value == null || rectanglesData.Rectangles == null)
                {
                    _store.Dispatch(new SourceRectangleDataFetchedAction { RectanglesData = new RectanglesData { Rectangles = SourceRectanglesInfo } });
                    return;
                }

                if (rectanglesData.Rectangles.Length != value.Length)
                {
                    _store.Dispatch(new SourceRectangleDataFetchedAction { RectanglesData = new RectanglesData { Rectangles = SourceRectanglesInfo } });
                    return;
                }
                else
                {
                    // Stops at the first index that differs and dispatches the whole current
                    // array.
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (rectanglesData.Rectangles[i].CenterPoint != value[i].CenterPoint)
                        {
                            _store.Dispatch(new SourceRectangleDataFetchedAction { RectanglesData = new RectanglesData { Rectangles = SourceRectanglesInfo } });
                            return;
                        }
                        if (rectanglesData.Rectangles[i].RectangleWidth != value[i].RectangleWidth)
                        {
                            _store.Dispatch(new SourceRectangleDataFetchedAction { RectanglesData = new RectanglesData { Rectangles = SourceRectanglesInfo } });
                            return;
                        }
                    }
                }
            }
        }

        public RectangleControl[]? TargetRectanglesInfo
        {
            get { return this._targetRectanglesInfo; }
            // Same copy-then-compare steps as SourceRectanglesInfo, for the target side and
            // _oldTargetRectangles.
            set
            {
                SetProperty(ref this._targetRectanglesInfo, value);

                if (value != null)
                {
                    var rects = new List<RectangleControl>();
                    foreach (var info in value)
                    {
                        var temp = new RectangleControl(info.Row, info.Column);
                        temp.CreateRectangle(info.CenterPoint, info.RectangleWidth, info.RectangleHeight, info.SelectedPointNumber);
                        rects.Add(temp);
                    }
                    _oldTargetRectangles = rects.ToArray();
                }

                var rectanglesData = _store.GetState().TargetRectanglesData.Entity;
                if (rectanglesData == null || value == null || rectanglesData.Rectangles == null)
                {
                    _store.Dispatch(new TargetRectangleDataFetchedAction { RectanglesData = new RectanglesData { Rectangles = value } });
                    return;
                }

                if (rectanglesData.Rectangles.Length != value.Length)
                {
                    _store.Dispatch(new TargetRectangleDataFetchedAction { RectanglesData = new RectanglesData { Rectangles = TargetRectanglesInfo } });
                    return;
                }
                else
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        if (rectanglesData.Rectangles[i].CenterPoint != value[i].CenterPoint)
                        {
                            _store.Dispatch(new TargetRectangleDataFetchedAction { RectanglesData = new RectanglesData { Rectangles = TargetRectanglesInfo } });
                            return;
                        }
                        if (rectanglesData.Rectangles[i].RectangleWidth != value[i].RectangleWidth)
                        {
                            _store.Dispatch(new TargetRectangleDataFetchedAction { RectanglesData = new RectanglesData { Rectangles = TargetRectanglesInfo } });
                            return;
                        }
                    }
                }
            }
        }

        public Dictionary<int, System.Windows.Media.Color> SourceErrorRectanglesInfo
        {
            get { return this._sourceErrorRectanglesInfo; }
            // Replaced as a whole by StateChanged; entries are not merged.
            set
            {
                SetProperty(ref this._sourceErrorRectanglesInfo, value);
            }
        }

        public Dictionary<int, System.Windows.Media.Color> TargetErrorRectanglesInfo
        {
            get { return this._targetErrorRectanglesInfo; }
            set
            {
                SetProperty(ref this._targetErrorRectanglesInfo, value);
            }
        }

        // 사각형 왼쪽 편집 버튼
        public bool IsEnableSourceCanvas
        {
            get =>
                _isEnableSourceCanvas;

            // A request to enable is ignored while _sourceImage or its Image is null, leaving the
            // flag at its previous value; disabling always applies. The check uses the working
            // image, so editing needs the ColorMatchingData image, not only a displayed one.
            set
            {
                // 이미지가 null 인데도 null 아니라고 체크됨
                if (value)
                {
                    if (_sourceImage == null)
                    {
                        return;
                    }
                    if (_sourceImage.Image == null)
                    {
                        return;
                    }
                }
                SetProperty(ref this._isEnableSourceCanvas, value);
            }
        }

        // 사각형 왼쪽 편집 버튼
        public bool IsEnableTargetCanvas
        {
            get =>
                _isEnableTargetCanvas;

            // Same rule as IsEnableSourceCanvas, checked against _targetImage.
            set
            {
                // 이미지가 null 인데도 null 아니라고 체크됨
                if (value)
                {
                    if (_targetImage == null)
                    {
                        return;
                    }
                    if (_targetImage.Image == null)
                    {
                        return;
                    }
                }
                SetProperty(ref this._isEnableTargetCanvas, value);
            }
        }

        public DispImageModeSource[] DispImageSelectorSource
        {
            get
            {
                return this._dispImageSelectorSource;
            }
            set
            {
                SetProperty(ref this._dispImageSelectorSource, value);
            }
        }

        public int SelectDispImageIndex
        {
            get { return this._selectDispImageIndex; }
            // Every assignment, even re-selecting the same index, reapplies the canvas flags and
            // dispatches the display mode.
            set
            {
                SetProperty(ref this._selectDispImageIndex, value);

                UpdateCanvasEnableProperty();
            }
        }

        /// <summary>
        /// 캔버스 하나만 보기 선택 시 활성화 속성 변경
        /// </summary>
        private void UpdateCanvasEnableProperty()
        {
            // The index is matched against DispImageMode values cast to int. mode starts as
            // Reference and changes only in the Target and All cases, so an index that matches no
            // case dispatches Reference without touching the canvas flags.
            var mode = DispImageMode.Reference;
            switch (SelectDispImageIndex)
            {
                // 기준 이미지
                case (int)((DispImageMode.Reference)):
                    IsEnableSourceCanvas = true;
                    IsEnableTargetCanvas = false;
                    break;
                // 갱신 이미지
                case (int)((DispImageMode.Target)):
                    IsEnableSourceCanvas = false;
                    IsEnableTargetCanvas = true;
                    mode = DispImageMode.Target;
                    break;
                // 둘다 보기
                case (int)((DispImageMode.All)):
                    // In the both-images view only one side is editable, chosen by the reference
                    // toggle.
                    if (IsCheckedReferenceButton == true)
                    {
                        IsEnableSourceCanvas = true;
                        IsEnableTargetCanvas = false;
                    }
                    else
                    {
                        IsEnableSourceCanvas = false;
                        IsEnableTargetCanvas = true;
                    }

                    mode = DispImageMode.All;
                    break;
            }
            _store.Dispatch(new DispImageModeFetchedAction() { Mode = mode });
        }

        public bool IsCheckedReferenceButton
        {
            get { return this._isCheckedReferenceButton; }
            set { SetProperty(ref this._isCheckedReferenceButton, value); }
        }

        public bool IsCheckedTargetButton
        {
            get { return this._isCheckedTargetButton; }
            set { SetProperty(ref this._isCheckedTargetButton, value); }
        }

        /// <summary>
        /// Each command is built on first access and cached, so every binding gets the same
        /// instance.
        /// </summary>
        public DelegateCommand MouseRightDownCommand =>
            _mouseRightDownCommand ?? (_mouseRightDownCommand = new DelegateCommand(MouseRightDownCommandExecute));

        public DelegateCommand<System.Drawing.Point?> ReferenceMouseLeftDownCommand =>
            _referenceMouseLeftDownCommand ?? (_referenceMouseLeftDownCommand = new DelegateCommand<System.Drawing.Point?>(ReferenceMouseLeftDownCommandExecute));

        public DelegateCommand<System.Drawing.Point?> TargetMouseLeftDownCommand =>
            _targetMouseLeftDownCommand ?? (_targetMouseLeftDownCommand = new DelegateCommand<System.Drawing.Point?>(TargetMouseLeftDownCommandExecute));

        public DelegateCommand AveragePixelValueCommand =>
            _averagePixelValueCommand ?? (_averagePixelValueCommand = new DelegateCommand(AveragePixelValueCommandExecute));

        public DelegateCommand SelectReferenceImageCommand =>
            _selectReferenceImageCommand ?? (_selectReferenceImageCommand = new DelegateCommand(SelectReferenceImageCommandExecute));

        public DelegateCommand SelectTargetImageCommand =>
            _selectTargetImageCommand ?? (_selectTargetImageCommand = new DelegateCommand(SelectTargetImageCommandExecute));

        public DelegateCommand<SizeChangedEventArgs> ImageSizeChangedCommand =>
            _imageSizeChangedCommand ?? (_imageSizeChangedCommand = new DelegateCommand<SizeChangedEventArgs>(ImageSizeChangedCommandExecute));

        /// <summary>
        /// Handles every store change, copying only slices whose IsChanged flag is set. Setters
        /// called from here may dispatch again; their checks against the store keep a value that
        /// came from the store from being sent back.
        /// </summary>
        private void StateChanged()
        {
            var state = _store.GetState();

            // Taken as-is; these references decide whether editing can be enabled and which images
            // averages are requested for.
            if (state.ColorMatchingData.IsChanged)
            {
                _sourceImage = state.ColorMatchingData.Entity.Source;
                _targetImage = state.ColorMatchingData.Entity.Target;
            }

            // When the state holds no image, the slot is first set to null, which runs the
            // setter's reset path, and is then replaced with the "---" placeholder, which runs it
            // again. The second fold adds a PrevCount of 0, so PrevCount 3 with AllCount 10 ends
            // as AllCount 13 with PrevCount 0 either way.
            if (state.DispImageData.IsChanged)
            {
                if (DispReferenceImage != state.DispImageData.Entity.Reference)
                {
                    DispReferenceImage = state.DispImageData.Entity.Reference;
                }
                if (state.DispImageData.Entity.Reference == null)
                {
                    DispReferenceImage = new DispImage { FileName = "---" };
                }

                if (DispTargetImage != state.DispImageData.Entity.Target)
                {
                    DispTargetImage = state.DispImageData.Entity.Target;
                }
                if (state.DispImageData.Entity.Target == null)
                {
                    DispTargetImage = new DispImage { FileName = "---" };
                }
            }

            if (state.ColorCheckerSize.IsChanged)
            {
                ColorCheckerH = state.ColorCheckerSize.Entity.Width;
                ColorCheckerV = state.ColorCheckerSize.Entity.Height;
            }

            if (state.ReferenceRectangleWidth.IsChanged)
            {
                // Width changes re-request the reference averages so the values follow the edit
                // while the rectangles are usable.
                ReferenceRectangleWidth = state.ReferenceRectangleWidth.Entity;

                // 평균값메뉴 선택시 실시간으로 값 변동
                if (CanCalcAveragePixelValueOfSource() == true)
                {
                    CalcAveragePixelValueOfSource();
                }
            }

            if (state.TargetRectangleWidth.IsChanged)
            {
                TargetRectangleWidth = state.TargetRectangleWidth.Entity;

                // 평균값메뉴 선택시 실시간으로 값 변동
                if (CanCalcAveragePixelValueOfTarget() == true)
                {
                    CalcAveragePixelValueOfTarget();
                }
            }

            if (state.CalculatedReferenceRectangleWidth.IsChanged)
            {
                // Goes through the setter, which scales the value to display pixels and dispatches
                // a reference width.
                CalculatedReferenceRectangleWidth = state.CalculatedReferenceRectangleWidth.Entity;
            }

            if (state.CalculatedTargetRectangleWidth.IsChanged)
            {
                CalculatedTargetRectangleWidth = state.CalculatedTargetRectangleWidth.Entity;
            }

            // Only a Yes/No message carrying the image-reset text is answered here, forwarding the
            // user's choice; Confirmed must have a value at that point.
            if (state.Message.IsChanged && state.Message.Entity.MessageButtonType == MessageButtonType.YesNo
                    && state.Message.Entity.Sentence == Resources.whetherToResetImage)
            {
                _store.Dispatch(new ConfirmedYesNoAction() { YesNo = state.Message.Entity.Confirmed.Value });
            }

            if (state.ErrorRectanglesData.IsChanged)
            {
                SourceErrorRectanglesInfo = state.ErrorRectanglesData.Entity.SourceErrorRectanglesInfo;
                TargetErrorRectanglesInfo = state.ErrorRectanglesData.Entity.TargetErrorRectanglesInfo;
            }

            // 데이터 저장해서 적용하기
            if (state.SourceRectanglesData.IsChanged == true)
            {
                // _oldSourceRectangles is always a freshly built copy that this class never
                // dispatches, so this reference test passes for any non-null array in the store,
                // including one just sent from the setter. Reassigning it then finds an equal list
                // in the store and sends nothing.
                if (_oldSourceRectangles != state.SourceRectanglesData.Entity.Rectangles)
                {
                    // Returning here leaves StateChanged altogether, so the target-rectangle,
                    // SelectedPointExists and IsAutoChartTakingExecuted blocks are skipped for
                    // this change.
                    if (state.SourceRectanglesData.Entity.Rectangles == null)
                    {
                        return;
                    }
                    SourceRectanglesInfo = state.SourceRectanglesData.Entity.Rectangles;

                    // 평균값메뉴 선택시 실시간으로 값 변동
                    if (CanCalcAveragePixelValueOfSource() == true)
                    {
                        CalcAveragePixelValueOfSource();
                    }
                }
            }

            if (state.TargetRectanglesData.IsChanged == true)
            {
                // Same reference test as on the source side, against _oldTargetRectangles.
                if (_oldTargetRectangles != state.TargetRectanglesData.Entity.Rectangles)
                {
                    // Returning here skips the SelectedPointExists and IsAutoChartTakingExecuted
                    // blocks for this change.
                    if (state.TargetRectanglesData.Entity.Rectangles == null)
                    {
                        return;
                    }

                    TargetRectanglesInfo = state.TargetRectanglesData.Entity.Rectangles;

                    // 평균값메뉴 선택시 실시간으로 값 변동
                    if (CanCalcAveragePixelValueOfTarget() == true)
                    {
                        CalcAveragePixelValueOfTarget();
                    }
                }
            }

            if (state.SelectedPointExists.IsChanged == true)
            {
                SelectedPointExists = state.SelectedPointExists.Entity;
            }

            if (state.IsAutoChartTakingExecuted.IsChanged == true)
            {
                ShouldUpdateRectanglesInfo = state.IsAutoChartTakingExecuted.Entity;
            }
        }

        private void InitDispImageSelectorSource()
        {
            // Array order defines the SelectDispImageIndex values: 0 shows only the reference row,
            // 1 only the target row, and 2 both rows at equal star height. GridLength(0) collapses
            // a row.
            DispImageSelectorSource = new DispImageModeSource[]
            {
                new DispImageModeSource { DispModeName = Resources.showReference, GridHeight = new DispImageGridHeight { Before = new GridLength(1, GridUnitType.Star), After = new GridLength(0) } },
                new DispImageModeSource { DispModeName = Resources.showTarget, GridHeight = new DispImageGridHeight{Before = new GridLength(0), After = new GridLength(1, GridUnitType.Star)}  },
                new DispImageModeSource { DispModeName = Resources.showBoth, GridHeight = new DispImageGridHeight{Before = new GridLength(1, GridUnitType.Star), After = new GridLength(1, GridUnitType.Star)}  }
            };
        }

        private void CalcAveragePixelValueOfSource()
        {
            // Sends the working image and the current rectangles, marked as the reference side.
            _store.Dispatch(new RequestAveragePixelValueAction { IsSelectedReference = true, Image = _sourceImage, RectangleControls = SourceRectanglesInfo });
        }

        /// <summary>
        /// Fails on a missing working image, a null or empty rectangle list, or when every
        /// rectangle has zero width and every rectangle has zero height. The two conditions are
        /// tested across the whole list separately: all widths 0 with a single height of 5 still
        /// passes.
        /// </summary>
        private bool CanCalcAveragePixelValueOfSource()
        {
            if (_sourceImage == null)
            {
                return false;
            }

            if (_sourceImage.Image == null)
            {
                return false;
            }

            if (SourceRectanglesInfo == null)
            {
                return false;
            }

            // 기준 rect 없을 때 error
            if (SourceRectanglesInfo.Length == 0)
            {
                return false;
            }

            // 기준 rect가 모두 0인 상황에서 체크 시 error
            if (SourceRectanglesInfo.All(rect => rect.RectangleWidth == 0) == true)
            {
                if (SourceRectanglesInfo.All(rect => rect.RectangleHeight == 0) == true)
                {
                    return false;
                }
            }

            return true;
        }

        private void CalcAveragePixelValueOfTarget()
        {
            // Same request as CalcAveragePixelValueOfSource, marked as the target side.
            _store.Dispatch(new RequestAveragePixelValueAction { IsSelectedReference = false, Image = _targetImage, RectangleControls = TargetRectanglesInfo });
        }

        /// <summary>
        /// True only when both working images hold an Image; rectangles are not checked.
        /// </summary>
        private bool CanCalcMeasureColorDeltaE()
        {
            // 둘 중 하나라도 이미지가 없을 시
            if (_sourceImage == null)
            {
                return false;
            }
            if (_sourceImage.Image == null)
            {
                return false;
            }

            if (_targetImage == null)
            {
                return false;
            }
            if (_targetImage.Image == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Same checks as CanCalcAveragePixelValueOfSource, applied to the target image and
        /// rectangles.
        /// </summary>
        private bool CanCalcAveragePixelValueOfTarget()
        {
            if (_targetImage == null)
            {
                return false;
            }

            if (_targetImage.Image == null)
            {
                return false;
            }

            if (TargetRectanglesInfo == null)
            {
                return false;
            }

            // 갱신 rect 없을 때 error
            if (TargetRectanglesInfo.Length == 0)
            {
                return false;
            }

            // 갱신 rect가 모두 0인 상황에서 체크 시 error
            if (TargetRectanglesInfo.All(rect => rect.RectangleWidth == 0) == true)
            {
                if (TargetRectanglesInfo.All(rect => rect.RectangleHeight == 0) == true)
                {
                    return false;
                }
            }

            return true;
        }

        private void ImageSizeChangedCommandExecute(SizeChangedEventArgs e)
        {
            // The side that resized is found by comparing the Image control's Source with each
            // displayed image, so a control showing neither image changes nothing. Sizes are
            // rounded to whole pixels, so 799.6 becomes 800.
            var image = e.OriginalSource as System.Windows.Controls.Image;
            var previousSize = new System.Drawing.Size((int)Math.Round(e.PreviousSize.Width), (int)Math.Round(e.PreviousSize.Height));
            var newSize = new System.Drawing.Size((int)Math.Round(e.NewSize.Width), (int)Math.Round(e.NewSize.Height));

            if (DispReferenceImage != null && DispReferenceImage.Image != null && image.Source == DispReferenceImage.Image)
            {
                // An empty 0x0 size, such as the PreviousSize of a first layout pass, falls back
                // to the last recorded NewSize, so the scale in CalculatedReferenceRectangleWidth
                // is not taken from zero.
                if (ReferenceImageSize != null && previousSize == System.Drawing.Size.Empty)
                {
                    previousSize = ReferenceImageSize.NewSize;
                }

                if (ReferenceImageSize != null && newSize == System.Drawing.Size.Empty)
                {
                    newSize = ReferenceImageSize.NewSize;
                }

                // The pixel size is set only by the DispReferenceImage setter and is carried over
                // here unchanged.
                var imageSize = new System.Drawing.Size();
                if (ReferenceImageSize != null)
                {
                    imageSize = ReferenceImageSize.ImageSize;
                }

                ReferenceImageSize = new ColorMatchingImageSize { PreviousSize = previousSize, NewSize = newSize, ImageSize = imageSize };
            }

            if (DispTargetImage != null && DispTargetImage.Image != null && image.Source == DispTargetImage.Image)
            {
                // image에 사각형 비율 비교 때문에 추가
                if (TargetImageSize != null && previousSize == System.Drawing.Size.Empty)
                {
                    previousSize = TargetImageSize.NewSize;
                }

                // image에 사각형 비율 비교 때문에 추가
                if (TargetImageSize != null && newSize == System.Drawing.Size.Empty)
                {
                    newSize = TargetImageSize.NewSize;
                }

                var imageSize = new System.Drawing.Size();
                if (TargetImageSize != null)
                {
                    imageSize = TargetImageSize.ImageSize;
                }

                TargetImageSize = new ColorMatchingImageSize { PreviousSize = previousSize, NewSize = newSize, ImageSize = imageSize };
            }
        }

        private void SelectReferenceImageCommandExecute()
        {
            // Sets both canvas flags and both toggles together so exactly one side is marked;
            // enabling the source canvas is still refused without a source image.
            IsEnableSourceCanvas = true;
            IsEnableTargetCanvas = false;
            IsCheckedReferenceButton = true;
            IsCheckedTargetButton = false;
        }

        private void SelectTargetImageCommandExecute()
        {
            // Mirror of SelectReferenceImageCommandExecute; enabling the target canvas is refused
            // without a target image.
            IsEnableSourceCanvas = false;
            IsEnableTargetCanvas = true;
            IsCheckedReferenceButton = false;
            IsCheckedTargetButton = true;
        }

        private void MouseRightDownCommandExecute()
        {
            // A right click re-requests averages for both sides through the same checks as the
            // average command.
            AveragePixelValueCommandExecute();
        }

        private void ReferenceMouseLeftDownCommandExecute(System.Drawing.Point? point)
        {
            // Only records the point; no request is dispatched here.
            if (point != null)
            {
                _referenceMeasurePoint = point.Value;
            }
        }

        private void TargetMouseLeftDownCommandExecute(System.Drawing.Point? point)
        {
            if (point != null)
            {
                _targetMeasurePoint = point.Value;
            }
        }

        private void AveragePixelValueCommandExecute()
        {
            // Each side is checked and requested separately, so a missing image or rectangle list
            // on one side does not block the other side's request.
            if (CanCalcAveragePixelValueOfSource() == true)
            {
                CalcAveragePixelValueOfSource();
            }

            if (CanCalcAveragePixelValueOfTarget() == true)
            {
                CalcAveragePixelValueOfTarget();
            }
        }
    }
}
