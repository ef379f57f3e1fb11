/*
 * Drives the grid of live camera tiles. It listens to five slices of a store, rebuilds or patches
 * one MonitoredCamera per layout slot, and turns clicks, drags and mode buttons into store
 * actions. Full rebuilds go through ApplyChange or RestoreImageList, which create new
 * MonitoredCamera objects; ApplyChange carries drawing state over from the old tile with the same
 * MAC address. InfoStateChanged, VideoStateChanged and the auto-track handlers then patch those
 * objects field by field, guided by each field's IsChanged flag. Two dispatcher timers repeatedly
 * clear and redraw the focus and auto-tracking overlays from current store state.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Threading;
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Interactions;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// Bound to the camera image list view. ImageAreas holds one tile per layout slot, with Order
    /// running from 0 to VideoLayoutManager.Instance.VideoCount minus one, and nearly every handler
    /// finds its tile by MAC address.
    /// </summary>
    public class CameraImageListViewModel : BindableBase
    {
        /// <summary>
        /// Width and height given to every touch focus frame built here, whether from a click in
        /// OnMouseUp or from the camera-reported frame in UpdateTouchFocusFrame.
        /// DrawTouchFocusFrame centres a box of this size on the target point.
        /// </summary>
        private const int TouchFocusFrameWidth = 50;
        private const int TouchFocusFrameHeight = 50;
        private readonly IStore<State> _store;
        /// <summary>
        /// Captured at construction and used by both timers to post redraws. The null-forgiving
        /// operator hides a null Current, so the instance has to be created on a thread that has a
        /// synchronization context, such as the WPF UI thread.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current!;
        /// <summary>
        /// Drives UpdateMetaDateRectangles about every 65 ms. Each tick clears and refills the
        /// focus metadata overlays of all tiles, so anything put into those collections elsewhere
        /// lasts at most until the next tick.
        /// </summary>
        private readonly DispatcherTimer _drawingTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(65)};
        /// <summary>
        /// Drives UpdateAutoTrackingRectangles about every 100 ms. That method clears and rebuilds
        /// the auto-tracking rectangle collections of each tile.
        /// </summary>
        private readonly DispatcherTimer _autoTrackingDrawingTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(100) };
        /// <summary>
        /// True while the pointer is over the focus sub-mode combo box. While it is set,
        /// OnTouchFocusModeClicked does nothing.
        /// </summary>
        private bool _isOnSubComboBox;
        /// <summary>
        /// Layout sizes start at 500 and keep that value until the view reports its real size
        /// through OnListSizeChanged.
        /// </summary>
        private double _userControlHeight = 500;
        private double _userControlWidth = 500;
        private double _listViewHeight = 500;
        /// <summary>
        /// ApplyChange, RestoreImageList and ClearImageAreas replace this collection as a whole
        /// rather than editing it in place, so views must rebind through the ImageAreas change
        /// notification. Several handlers read this backing field directly. Inside ApplyChange's
        /// projection it still holds the previous tiles, because the new collection is assigned
        /// only after it is fully built.
        /// </summary>
        private ObservableCollection<MonitoredCamera> _imageAreas = new ObservableCollection<MonitoredCamera>();

        /// <summary>
        /// Subscribes to five state slices, runs one trace pass and one focus pass, then starts the
        /// two overlay timers. Each subscription wraps its slice in an anonymous type, and
        /// anonymous types compare by their property values. DistinctUntilChanged therefore passes
        /// a notification only when the slice differs from the last one seen. The handlers then
        /// read fresh state from the store and do not use the projected value.
        /// </summary>
        public CameraImageListViewModel(IStore<State> store)
        {
            _store = store;

            _store
                .Select(state => new { state.ApplicationState })
                .DistinctUntilChanged()
                .Subscribe(_ => StateChanged());

            _store
                .Select(state => new { state.VideoState })
                .DistinctUntilChanged()
                .Subscribe(_ => VideoStateChanged());

            _store
                .Select(state => new { state.InformationState })
                .DistinctUntilChanged()
                .Subscribe(_ => InfoStateChanged());

            _store
                .Select(state => new { state.AutoTrackConfigState })
                .DistinctUntilChanged()
                .Subscribe(_ => AutoTrackConfigStateChanged());

            _store
                .Select(state => new { state.AutoTrackInfoState })
                .DistinctUntilChanged()
                .Subscribe(_ => AutoTrackInfoStateChanged());

            // At this point ImageAreas is still the empty initial collection, so these calls touch
            // no tile. UpdateImageAreasFocus still reads the group list, and its Single call needs
            // exactly one selected group.
            UpdateTraceStatus();
            UpdateImageAreasFocus();
            // The tick handler already runs on the dispatcher thread. Posting through the captured
            // context queues the redraw as a separate work item instead of running it inside the
            // handler.
            _drawingTimer.Tick += (s, e) =>
            {
                _context.Post(_ => UpdateMetaDateRectangles(), null);
            };

            _drawingTimer.Start();

            _autoTrackingDrawingTimer.Tick += (s, e) =>
            {
                _context.Post(_ => UpdateAutoTrackingRectangles(), null);
            };

            _autoTrackingDrawingTimer.Start();
        }

        /// <summary>
        /// Set by OnTouchFocusSubModeOnHover. SetProperty raises PropertyChanged only when the
        /// value actually changes.
        /// </summary>
        public bool IsOnSubComboBox
        {
            get => _isOnSubComboBox;
            set => SetProperty(ref _isOnSubComboBox, value);
        }

        /// <summary>
        /// Set by ChangeListItemSize from the reported size. UpdateListViewHeight caps the list
        /// height against this value.
        /// </summary>
        public double UserControlHeight
        {
            get => _userControlHeight;
            set => SetProperty(ref _userControlHeight, value);
        }

        /// <summary>
        /// Set in ChangeListItemSize to the reported width minus 10. UpdateListViewHeight derives
        /// the 16:9 image height from it.
        /// </summary>
        public double UserControlWidth
        {
            get => _userControlWidth;
            set => SetProperty(ref _userControlWidth, value);
        }

        /// <summary>
        /// Holds the result of UpdateListViewHeight. It is recomputed on every size change and
        /// every display type change.
        /// </summary>
        public double ListViewHeight
        {
            get => _listViewHeight;
            set => SetProperty(ref _listViewHeight, value);
        }
        /// <summary>
        /// Follows the system menu drop alignment: when SystemParameters.MenuDropAlignment is true,
        /// context menus open to the right, otherwise to the left. The value is computed on each
        /// read and raises no change notification.
        /// </summary>
        public PlacementMode ContextMenuPlacement => SystemParameters.MenuDropAlignment ? PlacementMode.Right : PlacementMode.Left; 

        private DelegateCommand<string>? _onClickModeButtonClicked;

        /// <summary>
        /// The MAC argument is ignored. Pressing any click-mode button first stops pan, tilt, zoom
        /// and focus movement through StopPTZF.
        /// </summary>
        public DelegateCommand<string> OnClickModeButtonClicked =>
            _onClickModeButtonClicked ??= new(mac =>
            {
                StopPTZF();
            });


        private DelegateCommand<ActualSize>? _onListSizeChaged;

        /// <summary>
        /// Like every command here, it is created on first read and cached by ??=, so bindings get
        /// the same instance from then on.
        /// </summary>
        public DelegateCommand<ActualSize> OnListSizeChanged =>
            _onListSizeChaged ??= new(ChangeListItemSize);

        public ObservableCollection<MonitoredCamera> ImageAreas
        {
            get => _imageAreas;
            set => SetProperty(ref _imageAreas, value);
        }

        private DelegateCommand<string>? _onControlCheckboxChanged;

        public DelegateCommand<string> OnControlCheckboxChanged =>
            _onControlCheckboxChanged ??= new(mac =>
            {
                // Single needs exactly one selected group in the application state and throws
                // otherwise.
                var camValues = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl)
                    .Select(g => g.MacAddress).ToList();

                if (camValues.Count() == 0 || !camValues.Any(t => t == mac))
                {
                    camValues.Add(mac);
                }
                else
                {
                    camValues.Remove(mac);
                }
                // Only the MAC address goes with the action. The store's reducer decides the
                // camera's new control state.
                _store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });

            });

        private DelegateCommand<string>? _onClickCenteringModeClicked;

        /// <summary>
        /// Each mode button takes the same two steps. It sets the tile's mode locally, then calls
        /// DispatchClickModeChangeAction, which reads that mode back from the tile to choose the
        /// action to send. The order matters: dispatching first would report the old mode.
        /// </summary>
        public DelegateCommand<string> OnClickCenteringModeClicked =>
            _onClickCenteringModeClicked ??= new(mac =>
            {
                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateClickMode(ClickImageMode.ClickCentering);
                DispatchClickModeChangeAction(mac);
            });

        private DelegateCommand<string>? _onCropModeClicked;

        /// <summary>
        /// Entering crop mode also makes DispatchClickModeChangeAction call ConfirmCrop.
        /// ConfirmCrop copies this camera's crop operation and crop list from state onto the tile.
        /// </summary>
        public DelegateCommand<string> OnCropModeClicked =>
            _onCropModeClicked ??= new(mac =>
            {
                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateClickMode(ClickImageMode.Crop);
                DispatchClickModeChangeAction(mac);
            });

        private DelegateCommand<string>? _onTouchFocusModeClicked;

        public DelegateCommand<string> OnTouchFocusModeClicked =>
            _onTouchFocusModeClicked ??= new(mac =>
            {
                // Returns without change while IsOnSubComboBox is true; hover events from the
                // sub-mode combo box drive that flag.
                if(IsOnSubComboBox)
                {
                    return;
                }

                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateClickMode(ClickImageMode.Focus);
                // This is the same tile as found above, looked up again with SingleOrDefault,
                // which throws if two tiles share a MAC address.
                var old = _imageAreas.SingleOrDefault(i => i.MacAddress == mac);
                if(old != null)
                {
                    DispatchClickModeChangeAction(mac);

                    // IsFocusSubMode is true only for cameras that list both people and animal
                    // detection. For those cameras the current sub mode is sent again after the
                    // mode change.
                    if(old.IsFocusSubMode)
                    {
                        DispatchFocusSubModeChangeAction(mac);
                    }
                }
            });

        private DelegateCommand<string>? _onTouchFocusSubModeOnHover;

        public DelegateCommand<string> OnTouchFocusSubModeOnHover =>
            _onTouchFocusSubModeOnHover ??= new(isOnSubComboBox =>
            {
                // The parameter arrives as a string. Only the exact lower-case text "true" sets
                // the flag; any other value, including "True" or null, clears it.
                IsOnSubComboBox = isOnSubComboBox == "true" ? true : false;
            });

        private DelegateCommand<string>? _onFocusGuideModeClicked;

        public DelegateCommand<string> OnFocusGuideModeClicked =>
            _onFocusGuideModeClicked ??= new(mac =>
            {
                // Focus guide marks are drawn only for tiles in this mode whose camera is in
                // manual focus; see UpdateMetaDateRectangles.
                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateClickMode(ClickImageMode.FocusGuide);
                DispatchClickModeChangeAction(mac);
            });

        private DelegateCommand<string>? _onClickOffModeClicked;

        public DelegateCommand<string> OnClickOffModeClicked =>
            _onClickOffModeClicked ??= new(mac =>
            {
                // Off mode lands in the last branch of DispatchClickModeChangeAction and sends
                // OffModeStartedAction. ConfirmSilhouetteDisplay then hides the silhouette and
                // drops the frozen frame.
                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateClickMode(ClickImageMode.Off);
                DispatchClickModeChangeAction(mac);
            });

        private DelegateCommand<string>? _onClickFocusSubPeopleModeClicked;

        public DelegateCommand<string> OnClickFocusSubPeopleModeClicked =>
            _onClickFocusSubPeopleModeClicked ??= new(mac =>
            {
                // Sub-mode buttons change FocusSubMode, not ClickImageMode.
                // DispatchFocusSubModeChangeAction sends the started action only while the tile is
                // in Focus mode, but sends the click action in any mode.
                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateFocusSubMode(FocusDetectState.PeopleCatch);
                DispatchFocusSubModeChangeAction(mac);
            });

        private DelegateCommand<string>? _onClickFocusSubAnimalModeClicked;

        public DelegateCommand<string> OnClickFocusSubAnimalModeClicked =>
            _onClickFocusSubAnimalModeClicked ??= new(mac =>
            {
                // Same flow as the people sub mode, with AnimalsCatch.
                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateFocusSubMode(FocusDetectState.AnimalsCatch);
                DispatchFocusSubModeChangeAction(mac);
            });

        private DelegateCommand<string>? _onClickSelectTrackTargetModeClicked;

        public DelegateCommand<string> OnClickSelectTrackTargetModeClicked =>
            _onClickSelectTrackTargetModeClicked ??= new(mac =>
            {
                // Entering target selection places the silhouette from the camera's auto-track
                // config, unless a silhouette drag is in progress; see
                // DispatchClickModeChangeAction.
                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateClickMode(ClickImageMode.SelectTracktarget);
                DispatchClickModeChangeAction(mac);
            });

        private DelegateCommand<string>? _onClickSilhouetteModeClicked;

        public DelegateCommand<string> OnClickSilhouetteModeClicked =>
            _onClickSilhouetteModeClicked ??= new(mac =>
            {
                // Through ConfirmSilhouetteDisplay, silhouette mode also copies the current camera
                // image into DummyCameraImage and draws it.
                var area = ImageAreas.FirstOrDefault(i => i.MacAddress == mac);
                area?.UpdateClickMode(ClickImageMode.Silhouette);
                DispatchClickModeChangeAction(mac);
            });

        private DelegateCommand<ChangedOrder>? _onListItemDropped;

        public DelegateCommand<ChangedOrder> OnListItemDropped =>
            _onListItemDropped ??= new(order =>
            {
                // Sends the drag-and-drop reorder as From and To indices. When the group list
                // later reports an OrderChanged change, ApplyChangeGroupList rebuilds the tiles.
                _store.Dispatch(new ImageListItemDroppedAction { From = order.From, To = order.To });
            });

        private DelegateCommand<ClickedInfo>? _onMouseUp;

        /// <summary>
        /// Handles a click on a tile according to its ClickImageMode. Clicks are ignored when the
        /// tile is missing or not under control, or when it is in one of the three Off variants.
        /// Plain Off passes the guard but matches no branch, so nothing happens. Positions are sent
        /// as relative values: the pixel coordinate and the area size are each truncated to int,
        /// then coordinate times Constants.RelativeMaximum is divided by size. A click at x 320 in
        /// a 640-wide area gives RelativeMaximum / 2. The command runs only while
        /// CanExecuteClickCentering is true.
        /// </summary>
        public DelegateCommand<ClickedInfo> OnMouseUp =>
            _onMouseUp ??= new DelegateCommand<ClickedInfo>(info =>
            {
                var area = _imageAreas.SingleOrDefault(i => i.MacAddress == info.MacAddress);
                if (area == null || area.DoesControl == false || area.ClickImageMode == ClickImageMode.OffFocusGuide || area.ClickImageMode == ClickImageMode.OffTouchFocus || area.ClickImageMode == ClickImageMode.OffCrop)
                {
                    return;
                }

                if (area.ClickImageMode == ClickImageMode.ClickCentering)
                {
                    DispatchClickCenteringAction(info);
                }
                else if (area.ClickImageMode == ClickImageMode.Crop)
                {
                    // A crop click moves the selected crop only when that crop is visible. Clicks
                    // while the selected crop is hidden are dropped.
                    if ((area.CurrentCropOperation.SelectedTargetCrop == TargetCrop.Crop1 && area.CurrentCropOperation.IsVisibleCrop1) ||
                        (area.CurrentCropOperation.SelectedTargetCrop == TargetCrop.Crop2 && area.CurrentCropOperation.IsVisibleCrop2))
                    {
                        DispatchCropClickedAction(info, area);
                    }
                }
                else if (area.ClickImageMode == ClickImageMode.Focus)
                {
                    // In auto focus, a click toggles focus tracking. The metadata shows whether
                    // any detected object is being tracked, and DispatchFocusTrackingClickedAction
                    // stops or starts tracking to match. If the camera has no metadata entry,
                    // nothing is sent.
                    if (area.Focus!.FocusMode == Focus.Mode.Auto)
                    {
                        if (_store.GetState().MetaDataState.MetaDataTable.TryGetValue(area.MacAddress!, out var macAddress))
                        {
                            // Null metadata or a null object list counts as not tracking.
                            var isFocusTracking = (macAddress!.MetaData.Entity?.DetectObjects?.Any(d => d.IsTracking)) ?? false;

                            DispatchFocusTrackingClickedAction(isFocusTracking, info);
                        }
                    }
                    else
                    {
                        // Manual focus path. Any earlier touch frame is cleared and IsTouchFocus
                        // is set first, because DrawTouchFocusFrame draws only on a tile whose
                        // IsTouchFocus is true.
                        area.ClearTouchFocusDraw();
                        area.IsTouchFocus = true;
                        DispatchTouchFocusClickedAction(info);

                        // The frame is drawn locally only for the three hardware names held in
                        // fields. For each, the stored version string must compare greater than or
                        // equal to the camera's firmware string under string CompareTo. Other
                        // cameras still receive the touch focus action but get no frame here.
                        // UpdateTouchFocusFrame can draw one later from the camera-reported frame.
                        if (_store.GetState().InformationState.CameraInformationTable.TryGetValue(info.MacAddress, out var camera) && (
                            ((camera.HardwareName.Entity == _c70_HardwareName) && (_touchAFViewVersion_C70.CompareTo(camera.FirmwareVersion.Entity) >= 0)) ||
                            ((camera.HardwareName.Entity == _c300_HardwareName) && (_touchAFViewVersion_C300MK3.CompareTo(camera.FirmwareVersion.Entity) >= 0)) ||
                            ((camera.HardwareName.Entity == _c500_HardwareName) && (_touchAFViewVersion_C500MK2.CompareTo(camera.FirmwareVersion.Entity) >= 0))
                            ))
                        {
                            string target = info.MacAddress;
                            // The frame centre uses the same relative conversion as the touch
                            // focus action, so the drawn box and the position sent to the camera
                            // agree.
                            var focusFrame = new FocusFrame()
                            {
                                XPosition = ((int)info.Position.X) * Constants.RelativeMaximum / (int)info.ImageSize.Width,
                                YPosition = ((int)info.Position.Y) * Constants.RelativeMaximum / (int)info.ImageSize.Height,
                                Width = TouchFocusFrameWidth,
                                Height = TouchFocusFrameHeight,
                            };

                            DrawTouchFocusFrame(target, focusFrame);
                        }
                    }
                }
                else if (area.ClickImageMode == ClickImageMode.FocusGuide)
                {
                    // Focus guide clicks are sent only in manual focus, and only once the camera
                    // has a metadata entry.
                    if (area.Focus!.FocusMode == Focus.Mode.Manual)
                    {
                        if (_store.GetState().MetaDataState.MetaDataTable.TryGetValue(area.MacAddress, out var macAddress))
                        {
                            DispatchFocusGuideClickedAction(info);
                        }
                    }
                }
                else if (area.ClickImageMode == ClickImageMode.SelectTracktarget)
                {
                    // Target picking is skipped entirely when the auto-track config limits target
                    // selection.
                    if (area.IsLimitAutoTrackingMode == false)
                    {
                        // Hit test in display coordinates, with inclusive edges. The first
                        // rectangle that contains the point wins and its Id is sent. With
                        // overlapping boxes, the one earlier in AutoTrackingRectangles is chosen.
                        foreach (var rec in area.AutoTrackingRectangles)
                        {
                            if (info.Position.X >= rec.Left && info.Position.X <= (rec.Left + rec.Width) &&
                               info.Position.Y >= rec.Top && info.Position.Y <= (rec.Top + rec.Height))
                            {
                                _store.Dispatch(new InsideAutoTrackingDetectClickedAction()
                                {
                                    MacAddress = info.MacAddress,
                                    Id = rec.Id,
                                });

                                return;
                            }
                        }


                        // A click that hits no detected box is sent as a relative position
                        // instead.
                        _store.Dispatch(new OutSideAutoTrackingDetectClickedAction()
                        {
                            MacAddress = info.MacAddress,
                            XPosition = ((int)info.Position.X) * Constants.RelativeMaximum / (int)info.ImageSize.Width,
                            YPosition = ((int)info.Position.Y) * Constants.RelativeMaximum / (int)info.ImageSize.Height,
                        });
                    }
                }
                else if (area.ClickImageMode == ClickImageMode.Silhouette)
                {
                    // Commits the dragged silhouette. The moving copy is hidden, its figure
                    // becomes the fixed figure at full opacity, and its top-left corner is sent as
                    // relative coordinates against the click area's size.
                    area.IsVisibleMovingSilhouette = false;
                    area.SilhouetteFigure = area.MovingSilhouetteFigure;
                    area.SilhouetteOpacity = 1;

                    _store.Dispatch(new AutoTrackingSilhouetteMovedAction()
                    {
                        MacAddress = info.MacAddress,
                        XPosition = ((int)area.MovingSilhouetteFigure.Left) * Constants.RelativeMaximum / (int)info.ImageSize.Width,
                        YPosition = ((int)area.MovingSilhouetteFigure.Top) * Constants.RelativeMaximum / (int)info.ImageSize.Height,
                    });
                }
            },
            _ => CanExecuteClickCentering)
           .ObservesProperty(() => CanExecuteClickCentering);

        private DelegateCommand? _onSelectControlAllCameras;

        public DelegateCommand OnSelectControlAllCameras =>
            _onSelectControlAllCameras ??= new DelegateCommand(() =>
            {
               // Single needs exactly one selected group.
               var controlTargetSet = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => 0 <= i.Order)
                    .Select(g => g.MacAddress);

                var controlTargetCameraList = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.State == CameraState.Connectable && c.IsControlEnabled)
                    .Select(g => g.MacAddress).ToList();

                var controlTargetCameraListRefine = new List<string>();
                foreach (var camera in controlTargetCameraList)
                {
                    if (controlTargetSet.Any(c => c == camera))
                    {
                        controlTargetCameraListRefine.Add(camera);
                    }
                }

                // The action carries no payload. Which cameras become controlled is decided in the
                // store.
                _store.Dispatch(new AllControlCameraSelectionSelectedAction());
            });



        private DelegateCommand<MouseUpInfo>? _onDragMouseUp;

        /// <summary>
        /// Finishes a crop drag. The in-progress figure of the dragged crop is converted by
        /// Crop.ToRelativeRect into a relative centre and size, the figure is reset to an empty
        /// CropFigure, and the result is sent. A move sends only the centre; a resize also sends
        /// the width, and the relative height is discarded. Drags on any target other than the two
        /// crops send nothing.
        /// </summary>
        public DelegateCommand<MouseUpInfo> OnDragMouseUp =>
            _onDragMouseUp ??= new DelegateCommand<MouseUpInfo>(info =>
            {

                var area = _imageAreas.SingleOrDefault(i => i.MacAddress == info.MacAddress);
                if (area is null)
                {
                    return;
                }

                (int cropCenterX, int cropCenterY, int cropWidth, int cropHeight) ToRelativeRect(CropFigure cropFigure)
                {
                    // Local helper bound to this tile's displayed image size, so both crops
                    // convert against the same area.
                    return Crop.ToRelativeRect(cropFigure.Left, cropFigure.Top, cropFigure.Width, cropFigure.Height, area.ImageDisplayWidth, area.ImageDisplayHeight);
                }

                if (info.CurrentCropDragMode == CropDragMode.CropMove)
                {
                    if (info.CurrentTargetCrop == TargetCrop.Crop1 || info.CurrentTargetCrop == TargetCrop.Crop2)
                    {
                        int cropCenterX;
                        int cropCenterY;
                        if (info.CurrentTargetCrop == TargetCrop.Crop1)
                        {
                            (cropCenterX, cropCenterY, _, _) = ToRelativeRect(area.ChangingCrop1Figure);
                            // Reset only after its values are read; resetting first would send the
                            // empty figure's values.
                            area.ChangingCrop1Figure = new CropFigure();
                        }
                        else 
                        {
                            (cropCenterX, cropCenterY, _, _) = ToRelativeRect(area.ChangingCrop2Figure);
                            // Same reset for the second crop, again after its values are read.
                            area.ChangingCrop2Figure = new CropFigure();
                        }
                        _store.Dispatch(new CropPositionChangeAction()
                        {
                            MacAddress = info.MacAddress,
                            SelectedTargetCrop = info.CurrentTargetCrop,
                            CenterX = cropCenterX,
                            CenterY = cropCenterY,
                        });

                        return;
                    }
                }
                else if(info.CurrentCropDragMode == CropDragMode.CropSizeChange) 
                {
                    if (info.CurrentTargetCrop == TargetCrop.Crop1 || info.CurrentTargetCrop == TargetCrop.Crop2)
                    {
                        int cropCenterX;
                        int cropCenterY;
                        int cropWidth;
                        if (info.CurrentTargetCrop == TargetCrop.Crop1)
                        {
                            (cropCenterX, cropCenterY, cropWidth, _) = ToRelativeRect(area.ChangingCrop1Figure);
                            // Reset after reading, as in the move case.
                            area.ChangingCrop1Figure = new CropFigure();
                            _store.Dispatch(new CropChangeAction()
                            {
                                MacAddress = info.MacAddress,
                                SelectedTargetCrop = info.CurrentTargetCrop,
                                CenterX = cropCenterX,
                                CenterY = cropCenterY,
                                Width = cropWidth,
                            });

                        }
                        else
                        {
                            (cropCenterX, cropCenterY, cropWidth, _) = ToRelativeRect(area.ChangingCrop2Figure); ;
                            area.ChangingCrop2Figure = new CropFigure();
                            _store.Dispatch(new CropChangeAction()
                            {
                                MacAddress = info.MacAddress,
                                SelectedTargetCrop = info.CurrentTargetCrop,
                                CenterX = cropCenterX,
                                CenterY = cropCenterY,
                                Width = cropWidth,
                            });

                        }
                    }
                }

            });

        private DelegateCommand<MouseDownInfo>? _onDragMouseDown;

        /// <summary>
        /// The crop under the pointer is selected in the store before the tile records the drag
        /// start, so the store's selected crop matches the crop being dragged.
        /// </summary>
        public DelegateCommand<MouseDownInfo> OnDragMouseDown =>
            _onDragMouseDown ??= new DelegateCommand<MouseDownInfo>(info =>
            {

                var area = _imageAreas.SingleOrDefault(i => i.MacAddress == info.MacAddress);
                if (area is null)
                {
                    return;
                }

                _store.Dispatch(new TargetCropButtonClickedAction()
                {
                    MacAddress = info.MacAddress,
                    SelectedTargetCrop = info.CurrentTargetCrop,
                });


                area.DragMouseDown(info);
            });

        private DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseUpInfo>? _onDragMouseUpSilhouette;

        /// <summary>
        /// Ends a silhouette drag; only tiles in Silhouette mode react. Unlike the click path in
        /// OnMouseUp, the relative position divides by the tile's ImageDisplayWidth and
        /// ImageDisplayHeight, not by the click area's size.
        /// </summary>
        public DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseUpInfo> OnDragMouseUpSilhouette =>
            _onDragMouseUpSilhouette ??= new DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseUpInfo>(info =>
            {
                var area = _imageAreas.SingleOrDefault(i => i.MacAddress == info.MacAddress);

                if (area.ClickImageMode == ClickImageMode.Silhouette)
                {
                    area.IsVisibleMovingSilhouette = false;
                    area.SilhouetteFigure = area.MovingSilhouetteFigure;
                    area.SilhouetteOpacity = 1;

                    _store.Dispatch(new AutoTrackingSilhouetteMovedAction()
                    {
                        MacAddress = info.MacAddress,
                        XPosition = ((int)area.MovingSilhouetteFigure.Left) * Constants.RelativeMaximum / area.ImageDisplayWidth,
                        YPosition = ((int)area.MovingSilhouetteFigure.Top) * Constants.RelativeMaximum / area.ImageDisplayHeight,
                    });
                }
            });



        private DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseDownInfo>? _onDragMouseDownSilhouette;

        /// <summary>
        /// Starts a silhouette drag. The moving copy is shown at the pointer, and the fixed
        /// silhouette is hidden through zero opacity until OnDragMouseUpSilhouette or OnMouseUp
        /// commits the drag.
        /// </summary>
        public DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseDownInfo> OnDragMouseDownSilhouette =>
            _onDragMouseDownSilhouette ??= new DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseDownInfo>(info =>
            {
                var area = _imageAreas.SingleOrDefault(i => i.MacAddress == info.MacAddress);

                if (area.ClickImageMode == ClickImageMode.Silhouette)
                {
                    area.IsVisibleMovingSilhouette = true;
                    area.SilhouetteOpacity = 0;
                    area.MovingSilhouetteFigure.Left = info.ClickPoint.X;
                    area.MovingSilhouetteFigure.Top = info.ClickPoint.Y;
                }

            });



        private DelegateCommand<MouseSizeChangeInfo>? _onDragMouseSizeChange;

        /// <summary>
        /// The tile resizes the dragged crop first, and the resulting scale is then read from it
        /// for CropSizeChangeOperationAction. Swapping the two steps would send the previous scale.
        /// </summary>
        public DelegateCommand<MouseSizeChangeInfo> OnDragMouseSizeChange =>
            _onDragMouseSizeChange ??= new DelegateCommand<MouseSizeChangeInfo>(info =>
            {

                var area = _imageAreas.SingleOrDefault(i => i.MacAddress == info.MacAddress);
                if (area is null)
                {
                    return;
                }


                area.DragMouseSizeChange(info);
                _store.Dispatch(new CropSizeChangeOperationAction()
                {
                    Scale = area.GetCropScale(info.CurrentTargetCrop),
                });

            });


        /// <summary>
        /// Audio meter scaling. Levels run from 0 to 99 and ConvertAudioLevelToAudioLevelMeterValue
        /// maps them onto 12 meter steps.
        /// </summary>
        private float _audioLevelMinValue;
        private float _audioLevelMaxValue = 99;
        private int _audioLevelStep = 12;

        /// <summary>
        /// Hardware names and firmware version strings used by OnMouseUp to decide whether a
        /// clicked touch focus frame is drawn locally. They are compared as plain strings, not
        /// parsed as version numbers.
        /// </summary>
        private string _c70_HardwareName = "EOS C70";
        private string _c300_HardwareName = "EOS C300 Mark III";
        private string _c500_HardwareName = "EOS C500 Mark II";
        private string _touchAFViewVersion_C70 = "1.0.7";
        private string _touchAFViewVersion_C300MK3 = "1.0.6";
        private string _touchAFViewVersion_C500MK2 = "1.0.8";

        /// <summary>
        /// Feeds OnMouseUp's CanExecute. The command re-queries it whenever this property raises a
        /// change.
        /// </summary>
        private bool _canExecuteClickCentering = true;

        public bool CanExecuteClickCentering
        {
            get => _canExecuteClickCentering;
            set => SetProperty(ref _canExecuteClickCentering, value);
        }


        /// <summary>
        /// Starting tracking sends the click as relative coordinates plus a detection mode. The
        /// mode defaults to FaceCatch. If the camera's detection list contains PeopleCatch, the sub
        /// mode selected for that camera in the camera list is used instead.
        /// </summary>
        private void DispatchFocusTrackingClickedAction(bool isFocusTracking, ClickedInfo clickedInfo)
        {
            //false->グレーアウトorフォーカス機能無し -> add
            //true->フォーカストラッキング中 -> remove
            if (isFocusTracking == true)
            {
                _store.Dispatch(new StopFocusTrackingClickedAction
                {
                    MacAddress = clickedInfo.MacAddress,
                });
            }
            else
            {
                var focusMode = FocusDetectState.FaceCatch;
                // On a dictionary, SingleOrDefault returns a default pair when the key is missing.
                // Its null Value makes the whole chain null, and the is true test below treats
                // null as false.
                var isPeopleMode = _store.GetState().InformationState.CameraInformationTable.SingleOrDefault(c => c.Key == clickedInfo.MacAddress).Value?.FocusDetectList.Entity.Contains(FocusDetectState.PeopleCatch);
                if (isPeopleMode is true)
                {
                    // Single throws unless the camera list holds exactly one entry for this MAC.
                    focusMode = _store.GetState().ApplicationState.CameraList.Entity.Single(c => c.MacAddress == clickedInfo.MacAddress).FocusSubModeSelected;
                }
                
                _store.Dispatch(new StartFocusTrackingClickedAction()
                {
                    MacAddress = clickedInfo.MacAddress,
                    XPosition = (int)clickedInfo.Position.X * Constants.RelativeMaximum / (int)clickedInfo.ImageSize.Width,
                    YPosition = (int)clickedInfo.Position.Y * Constants.RelativeMaximum / (int)clickedInfo.ImageSize.Height,
                    FocusDetectMode = focusMode,
                });
            }
        }

        /// <summary>
        /// Relative touch focus position. A click at y 90 in a 360-high area gives RelativeMaximum
        /// / 4. The casts truncate both the coordinate and the size before the scaling.
        /// </summary>
        private void DispatchTouchFocusClickedAction(ClickedInfo clickedInfo)
        {     
            _store.Dispatch(new TouchFocusClickedAction
            {
                MacAddress = clickedInfo.MacAddress,
                XPosition = (int)clickedInfo.Position.X * Constants.RelativeMaximum / (int)clickedInfo.ImageSize.Width,
                YPosition = (int)clickedInfo.Position.Y * Constants.RelativeMaximum / (int)clickedInfo.ImageSize.Height,
            });
        }

        /// <summary>
        /// Same relative conversion as touch focus, sent as a focus guide click.
        /// </summary>
        private void DispatchFocusGuideClickedAction(ClickedInfo clickedInfo)
        {
            _store.Dispatch(new FocusGuideClickedAction
            {
                MacAddress = clickedInfo.MacAddress,
                XPosition = (int)clickedInfo.Position.X * Constants.RelativeMaximum / (int)clickedInfo.ImageSize.Width,
                YPosition = (int)clickedInfo.Position.Y * Constants.RelativeMaximum / (int)clickedInfo.ImageSize.Height,
            });
        }
        /// <summary>
        /// Unlike the other click conversions, the crop centre uses Crop.ToRelative against the
        /// tile's displayed image size. It moves whichever crop is selected in the tile's current
        /// crop operation.
        /// </summary>
        private void DispatchCropClickedAction(ClickedInfo clickedInfo, MonitoredCamera area)
        {
            var cropCenterX = (int)Crop.ToRelative(clickedInfo.Position.X, area.ImageDisplayWidth);
            var cropCenterY = (int)Crop.ToRelative(clickedInfo.Position.Y, area.ImageDisplayHeight);

            _store.Dispatch(new CropPositionChangeAction()
            {
                MacAddress = clickedInfo.MacAddress,
                SelectedTargetCrop = area.CurrentCropOperation.SelectedTargetCrop,
                CenterX = cropCenterX,
                CenterY = cropCenterY,
            });
        }
        /// <summary>
        /// Reads the tile's current ClickImageMode and sends the matching started action. It then
        /// refreshes the mode buttons, the crop data and the silhouette display. Off and all three
        /// Off variants fall into the last branch and send OffModeStartedAction. Callers set the
        /// mode with UpdateClickMode before calling this.
        /// </summary>
        private void DispatchClickModeChangeAction(string macAddress)
        {
            MonitoredCamera area = _imageAreas.SingleOrDefault(i => i.MacAddress == macAddress);
            if (area is not null && area.ClickImageMode == ClickImageMode.Focus)
            {
                _store.Dispatch(new TouchFocusStartedAction { MacAddress = macAddress });
            }
            else if (area is not null && area.ClickImageMode == ClickImageMode.FocusGuide)
            {
                _store.Dispatch(new FocusGuideStartedAction { MacAddress = macAddress });
            }
            else if (area is not null && area.ClickImageMode == ClickImageMode.ClickCentering)
            {
                _store.Dispatch(new ClickCenteringStartedAction() { MacAddress = macAddress });
            }
            else if (area is not null && area.ClickImageMode == ClickImageMode.Crop)
            {
                _store.Dispatch(new CropStartedAction() { MacAddress = macAddress });
            }
            else if (area is not null && area.ClickImageMode == ClickImageMode.SelectTracktarget)
            {
                // When the camera's focus detection is off, touch focus is started before the
                // target selection action is sent.
                if (_store.GetState().InformationState.CameraInformationTable.TryGetValue(macAddress, out var camera) && camera.FocusDetect.Entity == FocusDetectState.Off)
                {
                    _store.Dispatch(new TouchFocusStartedAction { MacAddress = macAddress });
                }

                _store.Dispatch(new SelectTracktargetModeStartedAction() { MacAddress = macAddress });

                // Places the silhouette at the auto-track target position, converted from relative
                // units to display pixels: X times display width over RelativeMaximum. A target at
                // RelativeMaximum / 2 on a 640-wide tile lands at 320. The size level comes from
                // the config only when zoom control is on; otherwise
                // Constants.SilhouetteDefaultLevel is used. This step is skipped while the moving
                // silhouette is visible, so a drag in progress is not overwritten.
                if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(macAddress, out var config))
                {
                    if (area.IsVisibleMovingSilhouette == false)
                    {
                        area.SilhouetteFigure = new SilhouetteFigure(config.TargetPosition.Entity.XPosition * area.ImageDisplayWidth / Constants.RelativeMaximum, config.TargetPosition.Entity.YPosition * area.ImageDisplayHeight / Constants.RelativeMaximum, 0, 0, config.ZoomControlEnable.Entity ? config.TargetSizeLevel.Entity : Constants.SilhouetteDefaultLevel);
                        area.MovingSilhouetteFigure = new SilhouetteFigure(config.TargetPosition.Entity.XPosition * area.ImageDisplayWidth / Constants.RelativeMaximum, config.TargetPosition.Entity.YPosition * area.ImageDisplayHeight / Constants.RelativeMaximum, 0, 0, config.ZoomControlEnable.Entity ? config.TargetSizeLevel.Entity : Constants.SilhouetteDefaultLevel);
                        area.UpdateSilhouette(false);
                    }
                }
            }
            else if (area is not null && area.ClickImageMode == ClickImageMode.Silhouette)
            {
                // Same setup as target selection, except that SilhouetteModeStartedAction is sent.
                if (_store.GetState().InformationState.CameraInformationTable.TryGetValue(macAddress, out var camera) && camera.FocusDetect.Entity == FocusDetectState.Off)
                {
                    _store.Dispatch(new TouchFocusStartedAction { MacAddress = macAddress });
                }

                _store.Dispatch(new SilhouetteModeStartedAction() { MacAddress = macAddress });

                if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(macAddress, out var config))
                {
                    if (area.IsVisibleMovingSilhouette == false)
                    {
                        area.SilhouetteFigure = new SilhouetteFigure(config.TargetPosition.Entity.XPosition * area.ImageDisplayWidth / Constants.RelativeMaximum, config.TargetPosition.Entity.YPosition * area.ImageDisplayHeight / Constants.RelativeMaximum, 0, 0, config.ZoomControlEnable.Entity ? config.TargetSizeLevel.Entity : Constants.SilhouetteDefaultLevel);
                        area.MovingSilhouetteFigure = new SilhouetteFigure(config.TargetPosition.Entity.XPosition * area.ImageDisplayWidth / Constants.RelativeMaximum, config.TargetPosition.Entity.YPosition * area.ImageDisplayHeight / Constants.RelativeMaximum, 0, 0, config.ZoomControlEnable.Entity ? config.TargetSizeLevel.Entity : Constants.SilhouetteDefaultLevel);
                        area.UpdateSilhouette(false);
                    }
                }
            }
            else if (area is not null)
            {
                _store.Dispatch(new OffModeStartedAction() { MacAddress = macAddress });
            }


            // Order matters. Button flags are set first, then crop data, then silhouette
            // visibility, which in Silhouette mode also snapshots the current frame.
            ConfirmDisplayType(macAddress);
            ConfirmCrop(area);
            ConfirmSilhouetteDisplay(macAddress);
        }

        /// <summary>
        /// Clears all seven selection flags, then sets the one for the current mode. Each Off
        /// variant selects the button of the mode it disables, so that button stays marked. A mode
        /// not listed in the switch leaves all seven false.
        /// </summary>
        private void ConfirmDisplayType(string macAddress)
        {
            var area = _imageAreas.SingleOrDefault(i => i.MacAddress == macAddress);
            if (area is not null)
            {
                area.IsSelectClickCenteringMode = area.IsSelectCropMode = area.IsSelectTouchFocusMode = area.IsSelectFocusGuideMode = area.IsSelectOffMode = area.IsSelectSilhouetteMode = area.IsSelectTrackingtargetMode = false;

                switch (area.ClickImageMode)
                {
                    case ClickImageMode.ClickCentering:
                        area.IsSelectClickCenteringMode = true;
                        break;

                    case ClickImageMode.Crop:
                    case ClickImageMode.OffCrop:
                        area.IsSelectCropMode = true;
                        break;

                    case ClickImageMode.Focus:
                    case ClickImageMode.OffTouchFocus:
                        area.IsSelectTouchFocusMode = true;
                        break;

                    case ClickImageMode.FocusGuide:
                    case ClickImageMode.OffFocusGuide:
                        area.IsSelectFocusGuideMode = true;
                        break;

                    case ClickImageMode.Off:
                        area.IsSelectOffMode = true;
                        break;
                    case ClickImageMode.SelectTracktarget:
                        area.IsSelectTrackingtargetMode = true;
                        break;
                    case ClickImageMode.Silhouette:
                        area.IsSelectSilhouetteMode = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Every mode outside auto tracking hides the silhouette and drops the frozen frame, then
        /// redraws. Target selection shows the silhouette when the camera list marks it On, but
        /// keeps any frozen frame; ApplyUpdatedImage fills one in if none exists. Silhouette mode
        /// shows it the same way and freezes the current camera image as DummyCameraImage. Both
        /// auto-tracking branches need a camera list entry for this MAC.
        /// </summary>
        private void ConfirmSilhouetteDisplay(string macAddress)
        {
            var area = _imageAreas.SingleOrDefault(i => i.MacAddress == macAddress);

            if (area is not null)
            {
                switch (area.ClickImageMode)
                {
                    case ClickImageMode.ClickCentering:
                        area.IsVisibleSilhouette = false;
                        area.DummyCameraImage = null;
                        area.DummyDraw();
                        break;

                    case ClickImageMode.Crop:
                    case ClickImageMode.OffCrop:
                        area.IsVisibleSilhouette = false;
                        area.DummyCameraImage = null;
                        area.DummyDraw();
                        break;

                    case ClickImageMode.Focus:
                    case ClickImageMode.OffTouchFocus:
                        area.IsVisibleSilhouette = false;
                        area.DummyCameraImage = null;
                        area.DummyDraw();
                        break;

                    case ClickImageMode.FocusGuide:
                    case ClickImageMode.OffFocusGuide:
                        area.IsVisibleSilhouette = false;
                        area.DummyCameraImage = null;
                        area.DummyDraw();
                        break;

                    case ClickImageMode.Off:
                        area.IsVisibleSilhouette = false;
                        area.DummyCameraImage = null;
                        area.DummyDraw();
                        break;
                    case ClickImageMode.SelectTracktarget:
                        area.IsVisibleSilhouette = _store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(l => l.MacAddress == macAddress).Silhouette == SilhouetteDisplay.On;
                        break;

                    case ClickImageMode.Silhouette:
                        area.IsVisibleSilhouette = _store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(l => l.MacAddress == macAddress).Silhouette == SilhouetteDisplay.On;
                        area.DummyCameraImage = area.CameraImage;
                        area.DummyDraw();

                        break;

                }
            }
        }
        /// <summary>
        /// Works in two stages. While the tile is in Focus mode, the sub-mode started action is
        /// sent and the mode buttons are refreshed. Then, in any mode, the matching click action is
        /// sent and the sub-mode flags are refreshed. A FaceCatch sub mode sends neither action.
        /// The second stage reads area without a null check, so the tile must exist.
        /// </summary>
        private void DispatchFocusSubModeChangeAction(string macAddress)
        {
            var area = _imageAreas.SingleOrDefault(i => i.MacAddress == macAddress);

            if (area is not null && area.ClickImageMode == ClickImageMode.Focus)
            {
                if (area.FocusSubMode == FocusDetectState.PeopleCatch)
                {
                    _store.Dispatch(new FocusSubPeopleCatchStartedAction() { MacAddress = macAddress });
                }
                else if (area.FocusSubMode == FocusDetectState.AnimalsCatch)
                {
                    _store.Dispatch(new FocusSubAnimalsCatchStartedAction() { MacAddress = macAddress });
                }

                ConfirmDisplayType(macAddress);

            }

            if (area.FocusSubMode == FocusDetectState.PeopleCatch)
            {
                _store.Dispatch(new FocusSubPeopleCatchClickAction() { MacAddress = macAddress });
            }
            else if (area.FocusSubMode == FocusDetectState.AnimalsCatch)
            {
                _store.Dispatch(new FocusSubAnimalsCatchClickAction() { MacAddress = macAddress });
            }

            ConfirmFocusSubModeDisplayType(macAddress);
        }

        /// <summary>
        /// Clears both flags, then sets the one for the current sub mode. FaceCatch leaves both
        /// false.
        /// </summary>
        private void ConfirmFocusSubModeDisplayType(string macAddress)
        {
            var area = _imageAreas.SingleOrDefault(i => i.MacAddress == macAddress);
            if (area is not null)
            {
                area.IsSelectPeopleCatchMode = area.IsSelectAnimalsCatchMode = false;

                switch (area.FocusSubMode)
                {
                    case FocusDetectState.PeopleCatch:
                        area.IsSelectPeopleCatchMode = true;
                        break;
                    case FocusDetectState.AnimalsCatch:
                        area.IsSelectAnimalsCatchMode = true;
                        break;
                }
            }
        }

        /// <summary>
        /// True when at least one output passes CanSelectOutPutCrop; null or empty input gives
        /// false. Example: output 1 with only Overview and output 2 with Overview plus another
        /// source give true, because output 2 qualifies.
        /// </summary>
        private bool CanSelectAnyOuputCrop(Dictionary<int, List<OutputSourceCrop>> outputSourceCropSelectableItemsList)
        {
            if (outputSourceCropSelectableItemsList is null || outputSourceCropSelectableItemsList.Count == 0)
            {
                return false;
            }

            var result = outputSourceCropSelectableItemsList.Values.All(i => CanSelectOutPutCrop(i) is false);
            return !result;
        }

        /// <summary>
        /// An output counts as selectable unless its list is empty or holds only Overview. A single
        /// non-Overview entry, or Overview together with anything else, gives true.
        /// </summary>
        static internal bool CanSelectOutPutCrop(List<OutputSourceCrop> outputList)
        {
            if (outputList.Count == 0)
            {
                return false;
            }
            else if (outputList.Count == 1 && outputList.First() == OutputSourceCrop.Overview)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Refreshes crop visibility first. Then, only when both a crop operation for this MAC and
        /// a camera information entry exist, copies the operation and the camera's crop list onto
        /// the tile.
        /// </summary>
        private void ConfirmCrop(MonitoredCamera area)
        {
            area.UpdateVisibleCrop();

            var state = _store.GetState();

            var cropOperationModel = state.ApplicationState.CropOperationList.Entity.FirstOrDefault(c => c.MacAddress == area.MacAddress);
            var cameraInformationTable = state.InformationState.CameraInformationTable;

            if (cropOperationModel is not null && cameraInformationTable.TryGetValue(area.MacAddress, out var cameraInformation))
            {
                area.UpdateCropOperation(cropOperationModel, cameraInformation);
                area.UpdateCrop(cameraInformation.CropList.Entity);
            }
        }

        /// <summary>
        /// Pushes the display type into VideoLayoutManager before rebuilding, because ApplyChange
        /// sizes the tile list from the manager's VideoCount.
        /// </summary>
        private void ChangeLayout()
        {
            ApplyLayout();
            ApplyChange(_store.GetState().ApplicationState.CameraList.Entity,
                        _store.GetState().ApplicationState.GroupList.Entity,
                        _store.GetState().InformationState,
                        _store.GetState().AutoTrackConfigState,
                        _store.GetState().AutoTrackInfoState);
        }

        private void ApplyLayout()
        {
            var state = _store.GetState();
            // VideoLayoutManager.Instance is shared. ApplyChange, RestoreImageList and
            // UpdateListViewHeight read VideoCount and Resolution from it after this call.
            VideoLayoutManager.Instance.LayoutType = state.ApplicationState.DisplayType.Entity;

        }

        /// <summary>
        /// Called with the list's reported size. Ten is taken off the width before it feeds the
        /// 16:9 height in UpdateListViewHeight. The layout is applied again first, so Resolution
        /// matches the current display type.
        /// </summary>
        private void ChangeListItemSize(ActualSize size)
        {
            ApplyLayout();
            UserControlWidth = size.Width - 10;
            UserControlHeight = size.Height;
            ListViewHeight = UpdateListViewHeight();
        }

        /// <summary>
        /// Example with width 800 and Resolution 1: 800 * 9 / 16 = 450, plus 43 + 67 = 110, gives
        /// 560. If UserControlHeight is 500 the result is 498; if it is above 560 the result is
        /// 560.
        /// </summary>
        private double UpdateListViewHeight()
        {
            var totalHeight = UserControlWidth * 9 / 16 + 43 * VideoLayoutManager.Instance.Resolution + 67 * VideoLayoutManager.Instance.Resolution; // スクロールバー幅, 非表示高さ, 表示高さ
           
            if (totalHeight < UserControlHeight)
            {
                return totalHeight;
            }

            return UserControlHeight - 2;// メカ3列の破線の箇所が見切れるので2px上に変更
        }

        /// <summary>
        /// Each sub-slice has its own IsChanged flag, so one notification can run several of the
        /// handlers below, in this order. A group list change can rebuild the tiles, and a camera
        /// list change in the same notification rebuilds them again.
        /// </summary>
        private void StateChanged()
        {
            var state = _store.GetState();

            if (state.ApplicationState.GroupList.IsChanged)
            {
                ApplyChangeGroupList(state.ApplicationState.CameraList, state.ApplicationState.GroupList, state.InformationState, state.AutoTrackConfigState, state.AutoTrackInfoState);
            }

            if (state.ApplicationState.CameraList.IsChanged)
            {
                // Names are patched before the rebuild and silhouette visibility after it, so the
                // silhouette pass acts on the new tiles.
                ApplyChangeCameraName(state.ApplicationState.CameraList);
                ApplyChange(state.ApplicationState.CameraList.Entity, state.ApplicationState.GroupList.Entity, state.InformationState, state.AutoTrackConfigState, state.AutoTrackInfoState);
                ApplyChangeSilhouetteDisplay(state.ApplicationState.CameraList);
            }



            if (state.ApplicationState.DisplayType.IsChanged)
            {
                // ChangeLayout rebuilds the tiles for the new layout. The list height is
                // recomputed afterwards, from the Resolution set during that rebuild.
                ChangeLayout();
                ListViewHeight = UpdateListViewHeight();
            }

            if (state.ApplicationState.CropOperationList.IsChanged)
            {
                ApplyChangeCropOperationList(state.ApplicationState.CropOperationList);
            }

            if (state.ApplicationState.CurrentCropSliderOperation.IsChanged)
            {
                ApplyChangeCropScale(state.ApplicationState.CurrentCropSliderOperation.Entity);
            }

            if (state.ApplicationState.IsVisiblePowerCondition.IsChanged)
            {
                ApplyChangeVisiblePowerCondition(state.ApplicationState.IsVisiblePowerCondition.Entity);
            }

            if (state.ApplicationState.IsVisibleAudioLevelCondition.IsChanged)
            {
                ApplyChangeVisibleAudioLevelMeterCondition(state.ApplicationState.IsVisibleAudioLevelCondition.Entity);
            }
        }

        /// <summary>
        /// Branches on the image list's ChangeType. Initial empties the grid. ValueChanged maps
        /// each camera's fetch state onto tile status and blanks the image. Video pushes new
        /// frames. Restored does nothing here.
        /// </summary>
        private void VideoStateChanged()
        {
            var image = _store.GetState().VideoState.ImageList;

            if (image.IsChanged)
            {
                switch (image.ChangeType)
                {
                    case ChangeType.Initial:
                        ClearImageAreas();
                        break;
                    case ChangeType.ValueChanged:
                        ApplyUnconnectedImage(image.Entity);
                        ApplyStandbyImage(image.Entity);
                        ApplySwitchStandbyImage(image.Entity);
                        ApplySwitchIdleImage(image.Entity);
                        ApplyConnectingImage(image.Entity);
                        // Tracking status is refreshed on every ValueChanged image update, as well
                        // as on auto-track info changes.
                        UpdateTrackingStatus();
                        break;

                    case ChangeType.Restored:
                        break;

                    case ChangeType.Video:
                        ApplyUpdatedImage(image.Entity);
                        break;


                }
            }
        }

        /// <summary>
        /// Runs only for a ValueChanged camera list. The Select with ToList is used only for its
        /// side effect of setting each name; a tile whose MAC is not in the list gets a null name.
        /// </summary>
        private void ApplyChangeCameraName(DetectChanged<List<Camera>> cameraList)
        {

            if (cameraList.ChangeType == ChangeType.ValueChanged)
            {
                ImageAreas.Select(i =>
                {
                    i.CameraName = cameraList.Entity.SingleOrDefault(c => c.MacAddress == i.MacAddress)?.CameraName;
                    return i;
                }).ToList();
            }
        }

        /// <summary>
        /// Runs over every tile. Tiles without a crop operation or a camera information entry are
        /// left unchanged.
        /// </summary>
        private void ApplyChangeCropOperationList(DetectChanged<List<CropOperation>> cropOperationList)
        {
            foreach (var area in ImageAreas)
            {
                var cropOperationModel = cropOperationList.Entity.FirstOrDefault(c => c.MacAddress == area.MacAddress);
                var cameraInformationTable = _store.GetState().InformationState.CameraInformationTable;

                if (cropOperationModel is not null && cameraInformationTable.TryGetValue(area.MacAddress, out var cameraInformation))
                {
                    area.UpdateCropOperation(cropOperationModel, cameraInformation);
                }
            }
        }

        /// <summary>
        /// Crop scaling from the slider acts only when exactly one tile is under control; with none
        /// or several the change is ignored. While the slider moves, the tile previews the new
        /// scale. On release, the selected crop's in-progress figure is converted to a relative
        /// centre and width, reset, and sent as CropChangeAction.
        /// </summary>
        private void ApplyChangeCropScale(CropSliderOperation op)
        {
            var targets = ImageAreas.Where(a => a.DoesControl).ToList();

            if (targets.Count == 1)
            {
                var area = targets.First();

                (int cropCenterX, int cropCenterY, int cropWidth, int cropHeight) ToRelativeRect(CropFigure cropFigure)
                {
                    return Crop.ToRelativeRect(cropFigure.Left, cropFigure.Top, cropFigure.Width, cropFigure.Height, area.ImageDisplayWidth, area.ImageDisplayHeight);
                }

                if (op.IsChanging)
                {
                    area.UpdateCropScale(op);
                }
                else if (op.SelectedTargetCrop == TargetCrop.Crop1 || op.SelectedTargetCrop == TargetCrop.Crop2)
                {
                    int cropCenterX;
                    int cropCenterY;
                    int cropWidth;
                    if (op.SelectedTargetCrop == TargetCrop.Crop1)
                    {
                        (cropCenterX, cropCenterY, cropWidth, _) = ToRelativeRect(area.ChangingCrop1Figure);
                        area.ChangingCrop1Figure = new CropFigure();
                    }
                    else
                    {
                        (cropCenterX, cropCenterY, cropWidth, _) = ToRelativeRect(area.ChangingCrop2Figure);
                        area.ChangingCrop2Figure = new CropFigure();
                    }
                    _store.Dispatch(new CropChangeAction()
                    {
                        MacAddress = area.MacAddress,
                        SelectedTargetCrop = op.SelectedTargetCrop,
                        CenterX = cropCenterX,
                        CenterY = cropCenterY,
                        Width = cropWidth,
                    });
                }
            }
        }

        private void ApplyChangeGroupList(DetectChanged<List<Camera>> cameraList, DetectChanged<List<Group>> cameraGroup, InformationState infomationList, AutoTrackConfigState autoTrackConfigList, AutoTrackInfoState autoTrackInfoList)
        {
            // Restored rebuilds from scratch without carrying over old tile state. ValueChanged,
            // Decreased and OrderChanged rebuild with carry-over. Any other change type is
            // ignored.
            switch (cameraGroup.ChangeType)
            {
                case ChangeType.Restored:
                    RestoreImageList(cameraList.Entity, cameraGroup.Entity, infomationList, autoTrackConfigList);
                    break;
                case ChangeType.ValueChanged:
                case ChangeType.Decreased:
                case ChangeType.OrderChanged:
                    ApplyChange(cameraList.Entity, cameraGroup.Entity, infomationList, autoTrackConfigList ,autoTrackInfoList);
                    break;
            }
        }

        /// <summary>
        /// Pushes the option onto every tile. ApplyChange copies the same flag from state when it
        /// builds new tiles, and UpdateInfoParameters turns it off for tiles without video.
        /// </summary>
        private void ApplyChangeVisiblePowerCondition(bool isVisible)
        {
            foreach (var area in ImageAreas)
            {
                area.IsVisiblePowerCondition = isVisible;
            }
        }

        /// <summary>
        /// Same pattern as the power condition option, for the audio level meter.
        /// </summary>
        private void ApplyChangeVisibleAudioLevelMeterCondition(bool isVisible)
        {
            foreach(var area in ImageAreas)
            {
                area.IsVisibleAudioLevelMeterCondition = isVisible;
            }
        }

        /// <summary>
        /// Builds one new tile for each layout slot e, from 0 to VideoCount minus one. The slot
        /// maps to the selected group's camera with Order e, and from there to the camera list
        /// entry with that MAC. Drawing state is carried over from the old tile with the same MAC,
        /// while the live image comes from the old tile in the same slot. UpdateInfoParameters then
        /// fills in the live camera values and trace status.
        /// </summary>
        private void ApplyChange(List<Camera> cameraList, List<Group> groupList, InformationState infomationList, AutoTrackConfigState autoTrackConfigList, AutoTrackInfoState autoTrackInfoList)
        {
            var layoutManager = VideoLayoutManager.Instance;
            ImageAreas = new ObservableCollection<MonitoredCamera>(
                Enumerable.Range(0, layoutManager.VideoCount).Select(e =>
                {
                    // Single needs exactly one selected group. A slot with no group camera gives a
                    // null MAC, and therefore no camera.
                    var targetGroupe = groupList.Single(g => g.IsSelected).GroupCameraList.FirstOrDefault(c => c.Order == e);
                    var targetMacAddress = targetGroupe?.MacAddress;
                    var camera = cameraList.FirstOrDefault(c => c.MacAddress == targetMacAddress);
                    // A listed camera must also have entries in the information, auto-track config
                    // and auto-track info tables, because these indexers throw
                    // KeyNotFoundException when the key is missing.
                    var info = camera is not null ? infomationList.CameraInformationTable[camera.MacAddress] : null;
                    var autoTrackConfig = camera is not null ? autoTrackConfigList.AutoTrackConfigTable[camera.MacAddress] : null;
                    var autoTrackInfo = camera is not null ? autoTrackInfoList.AutoTrackInfoTable[camera.MacAddress] : null;

                    var previousArea = _imageAreas.FirstOrDefault(a => a.MacAddress == targetMacAddress);
                    var previousOrderArea = _imageAreas.FirstOrDefault(a => a.Order == e);
                    var newStatus = ConvertCameraStateToVideoStatus(camera);

                    // When a camera's old tile was not showing video and the camera now is, its
                    // click mode is sent again. This runs against the old tile, because the new
                    // one does not exist yet.
                    if (previousArea is not null && previousArea.VideoStatus != VideoStatus.Video && newStatus == VideoStatus.Video)
                    {
                        DispatchClickModeChangeAction(previousArea.MacAddress);
                    }

                    // Power source prefers the old tile's value, then the camera information, then
                    // an empty string; IsVisiblePowerStatus hides the power status for an empty
                    // string.
                    string powerSource = previousArea?.PowerSource ?? info?.PowerSource.Entity ?? string.Empty;

                    var powerStatus = PowerStatus.PowerChecking;
                    var powerValueText = string.Empty;

                    // Power status and text are computed fresh from the camera information.
                    // Without it, the tile shows PowerChecking with no text.
                    if (info is not null)
                    {
                        (powerStatus, powerValueText) = UpdatePowerCondition(info.PowerSource.Entity, info.PowerVolt.Entity, info.PowerPercent.Entity, info.PowerMinute.Entity, info.PowerCondition.Entity);
                    }
                    else
                    {
                        powerValueText = string.Empty;
                        powerStatus = PowerStatus.PowerChecking;
                    }

                    var recordingMode = MediaRecordingModeDisplay.Hidden;
                    var recordingOnDisplay = MediaRecordingOnDisplay.Off;
                    var recordingStatusDisplay = MediaRecordingStatusDisplay.Hidden;

                    // Media statuses are taken from the record information list in its enumeration
                    // order. UpdateMediaRecordingCondition then indexes that list by slot number.
                    if (info is not null)
                    {
                        (recordingMode, recordingOnDisplay, recordingStatusDisplay) = UpdateMediaRecordingCondition(info.RecordingStatus.Entity, info.RecordingContinuousStatus.Entity, info.RecordingMode.Entity, info.RecordingCommand.Entity, info.RecordingFunctionProxy.Entity, info.RecordingFunctionSub.Entity, info.RecordingFunctionAudio.Entity, info.RecordingFunctionChunk.Entity, info.MediaRecordingMain.Entity, info.MediaRecordInformationList.Entity.Select(s => s.Value.MediaStatus).ToList());
                    }
                    else
                    {
                        recordingMode = MediaRecordingModeDisplay.Hidden;
                        recordingOnDisplay = MediaRecordingOnDisplay.Off;
                        recordingStatusDisplay = MediaRecordingStatusDisplay.Hidden;
                    }

                    // Fields based on previousArea come from the old tile with the same MAC.
                    // Support and enable flags are recomputed from camera information and
                    // auto-track config on every rebuild. Without a camera, the tile gets
                    // VideoStatus.Hidden, Off click mode, target coordinate (5000, 5000),
                    // IsSelectOffMode true and IsSelectPeopleCatchMode true. The AF frame is
                    // visible only when an old tile existed. Auto-tracking status is shown only
                    // while the camera's standby state is Idle.
                    return new MonitoredCamera()
                    {
                        CameraImage = previousOrderArea?.CameraImage,
                        DoesControl = targetGroupe?.DoesControl ?? false,
                        Order = e,
                        VideoStatus = camera is not null ? (ConvertCameraStateToVideoStatus(camera)) : VideoStatus.Hidden,
                        CanSelect = camera is not null && ConvertCameraStateToVideoStatus(camera) == VideoStatus.Video  && camera.IsControlEnabled,
                        CanSelectClickMode = camera is not null && ConvertCameraStateToVideoStatus(camera) == VideoStatus.Video && camera.IsControlEnabled && info is not null && !info.ColorbarMode.Entity,
                        MacAddress = camera is not null ? camera.MacAddress : previousArea is not null ? previousArea.MacAddress : string.Empty,
                        CameraName = camera is not null ? camera.CameraName : string.Empty,
                        ImageDisplayWidth = previousArea is not null ? previousArea.ImageDisplayWidth : 0,
                        ImageDisplayHeight = previousArea is not null ? previousArea.ImageDisplayHeight : 0,
                        MetaDataRectangles = previousArea is not null ? previousArea.MetaDataRectangles : new ObservableCollection<FocusFigureLineSingle>(),
                        MetaDataRectangleMainTarget = previousArea is not null ? previousArea.MetaDataRectangleMainTarget : new ObservableCollection<FocusFigureLineSingle>(),
                        MetaDataRectangleFocusTracking = previousArea is not null ? previousArea.MetaDataRectangleFocusTracking : new ObservableCollection<FocusFigureLineDouble>(),
                        MetaDataRectangleEye = previousArea is not null ? previousArea.MetaDataRectangleEye : new ObservableCollection<FocusFigureLineSingle>(),
                        MetaDataRectanglesSmall = previousArea is not null ? previousArea.MetaDataRectanglesSmall : new ObservableCollection<FocusFigure>(),
                        MetaDataRectangleMainTargetSmall = previousArea is not null ? previousArea.MetaDataRectangleMainTargetSmall : new ObservableCollection<FocusFigure>(),
                        MetaDataRectangleFocusTrackingSmall =  previousArea is not null ? previousArea.MetaDataRectangleFocusTrackingSmall : new ObservableCollection<FocusFigure>(),
                        MetaDataRectangleEyeSmall = previousArea is not null ? previousArea.MetaDataRectangleEyeSmall : new ObservableCollection<FocusFigure>(),
                        TouchFocusFigure = previousArea is not null ? previousArea.TouchFocusFigure : new ObservableCollection<FocusFigure>(),
                        ClickImageMode = previousArea is not null ? previousArea.ClickImageMode : ClickImageMode.Off,
                        TargetCoordinate = previousArea is not null ? previousArea.TargetCoordinate : new System.Drawing.Point(5000,5000),
                        IsTouchFocus = previousArea is not null ? previousArea.IsTouchFocus : false,
                        Focus = info?.Focus.Entity,
                        IsEnableTouchFocus =  info is not null && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.TouchFocus) == CanUseStatus.Enable,
                        IsEnableFocusGuide = info is not null && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.FocusGuide) == CanUseStatus.Enable,
                        IsEnableCropMode = info is not null && CanSelectAnyOuputCrop(info.OutputSourceCropSelectableItemsList.Entity),
                        IsEnableAutoTrackMode = autoTrackConfig is not null && autoTrackConfig.IsExecuteAutoTrack.Entity,
                        IsLimitAutoTrackingMode = autoTrackConfig is not null ? autoTrackConfig.IsLimitSelectAutoTracking.Entity : false,
                        IsLimitControlSilhouetteMode = autoTrackConfig is not null ? autoTrackConfig.IsLimitControlSilhouette.Entity : false,
                        IsEnableTrackSelectMode = autoTrackConfig is not null ? !autoTrackConfig.IsLimitSelectAutoTracking.Entity : false,
                        IsEnableControlSilhouetteMode = autoTrackConfig is not null ? !autoTrackConfig.IsLimitControlSilhouette.Entity : false,
                        IsSilhouetteSizeChangeCheckOn = autoTrackConfig is not null ? autoTrackConfig.ZoomControlEnable.Entity : false,
                        IsSupportClickCentering = info is not null && info.CanUseClickCentering.Entity == true,
                        IsSupportFocusGuide = info is not null && (info.CanUseFocusGuideOnOff.Entity == true || info.CanUseAssistFocusGuideOnOff.Entity == true),
                        IsSupportCrop = info is not null && info.CanUseCrop.Entity == true,
                        IsSelectClickCenteringMode = previousArea is not null && previousArea.IsSelectClickCenteringMode == true,
                        IsSelectTouchFocusMode = previousArea is not null && previousArea.IsSelectTouchFocusMode == true,
                        IsSelectFocusGuideMode = previousArea is not null && previousArea.IsSelectFocusGuideMode == true,
                        IsSelectCropMode = previousArea is not null && previousArea.IsSelectCropMode == true,
                        IsSelectOffMode = previousArea is null || previousArea.IsSelectOffMode == true,
                        IsSelectPeopleCatchMode = camera is null || camera.FocusSubModeSelected == FocusDetectState.PeopleCatch,
                        IsSelectAnimalsCatchMode = camera is not null && camera.FocusSubModeSelected == FocusDetectState.AnimalsCatch,
                        IsFocusSubMode = info is not null && (info.FocusDetectList.Entity.Contains(FocusDetectState.PeopleCatch) && info.FocusDetectList.Entity.Contains(FocusDetectState.AnimalsCatch)),
                        FocusSubMode = previousArea is not null ? previousArea.FocusSubMode : FocusDetectState.FaceCatch,
                        IsSelectSilhouetteMode = previousArea is not null && previousArea.IsSelectSilhouetteMode == true,
                        IsSelectTrackingtargetMode = previousArea is not null && previousArea.IsSelectTrackingtargetMode == true,
                        FocusGuidePoints = previousArea is not null ? previousArea.FocusGuidePoints : "0,0",
                        FocusGuideShadowPoints = previousArea is not null ? previousArea.FocusGuideShadowPoints : "0,0",
                        UpTrianglPoints = previousArea is not null ? previousArea.UpTrianglPoints : "0,0",
                        DownTrianglPoints = previousArea is not null ? previousArea.DownTrianglPoints : "0,0",
                        TrianglColor = previousArea is not null ? previousArea.TrianglColor : "White",
                        TrianglAngleRotateCenterX = previousArea is not null ? previousArea.TrianglAngleRotateCenterX : 0,
                        TrianglAngleRotateCenterY = previousArea is not null ? previousArea.TrianglAngleRotateCenterY : 0,
                        UpTrianglAngle = previousArea is not null ? previousArea.UpTrianglAngle : 0,
                        UpTrianglAngleReverse = previousArea is not null ? previousArea.UpTrianglAngleReverse : 0,
                        DownTrianglAngle = previousArea is not null ? previousArea.DownTrianglAngle : 0,
                        DownTrianglAngleReverse = previousArea is not null ? previousArea.DownTrianglAngleReverse : 0,
                        IsVisiblePanSlider = info is not null && info.CanUsePanSlider.Entity == true,
                        IsVisibleTiltSlider = info is not null && info.CanUseTiltSlider.Entity == true,
                        IsVisibleZoomSlider = info is not null && info.CanUseZoomSlider.Entity == true,
                        IsVisibleMainFaceCatchSwitchIcon = previousArea is not null ? previousArea.IsVisibleMainFaceCatchSwitchIcon : false,
                        MainFaceCatchSwitchLeft = previousArea is not null ? previousArea.MainFaceCatchSwitchLeft : new FocusFigure(0,0,0,0),
                        MainFaceCatchSwitchRight = previousArea is not null ? previousArea.MainFaceCatchSwitchRight : new FocusFigure(0, 0, 0, 0),
                        IsVisibleCrop = previousArea is not null ? previousArea.IsVisibleCrop : false,
                        Crop1Figure = previousArea is not null ? previousArea.Crop1Figure : new CropFigure(),
                        Crop2Figure = previousArea is not null ? previousArea.Crop2Figure : new CropFigure(),
                        ChangingCrop1Figure = previousArea is not null ? previousArea.ChangingCrop1Figure : new CropFigure(),
                        ChangingCrop2Figure = previousArea is not null ? previousArea.ChangingCrop2Figure : new CropFigure(),
                        CurrentCropOperation = previousArea is not null ? previousArea.CurrentCropOperation : new CropOperation(),
                        CropListOriginal = previousArea is not null ? previousArea.CropListOriginal :new Dictionary<int, Crop>(),
                        AutoTrackingStatus = autoTrackInfo is not null && info is not null && info.Standby.Entity == Standby.Status.Idle ? autoTrackInfo.TrackingStatus.Entity : TrackStatus.Off,
                        AutoTrackingStatusString = ConvertTrackStatusToString(autoTrackInfo is not null && info is not null && info.Standby.Entity == Standby.Status.Idle ? autoTrackInfo.TrackingStatus.Entity : TrackStatus.Off),
                        IsVisibleSilhouette = previousArea is not null ? previousArea.IsVisibleSilhouette : false,
                        SilhouetteFigure = previousArea is not null ? previousArea.SilhouetteFigure : new SilhouetteFigure(0,0,0,0,1),
                        MovingSilhouetteFigure = previousArea is not null ? previousArea.MovingSilhouetteFigure : new SilhouetteFigure(0,0,0,0,1),
                        PowerSource = powerSource,
                        PowerVolt = previousArea is not null ? previousArea.PowerVolt : info is not null ? info.PowerVolt.Entity : string.Empty,
                        PowerMinute = previousArea is not null ? previousArea.PowerMinute : info is not null ? info.PowerMinute.Entity : string.Empty,
                        PowerPercent = previousArea is not null ? previousArea.PowerPercent : info is not null ? info.PowerPercent.Entity : string.Empty,
                        PowerCondition = previousArea is not null ? previousArea.PowerCondition : info is not null ? info.PowerCondition.Entity : PowerCondition.None,
                        PowerStatus = powerStatus,
                        PowerValueText = powerValueText,
                        IsVisiblePowerCondition = _store.GetState().ApplicationState.IsVisiblePowerCondition.Entity,
                        IsVisiblePowerStatus = IsVisiblePowerStatus(powerSource),
                        IsVisibleAFFrame = previousArea is not null ? true : false,
                        AFFramePointsUpLeft = previousArea is not null ? previousArea.AFFramePointsUpLeft : "0,0",
                        AFFramePointsUpRight = previousArea is not null ? previousArea.AFFramePointsUpRight : "0,0",
                        AFFramePointsDownLeft = previousArea is not null ? previousArea.AFFramePointsDownLeft : "0,0",
                        AFFramePointsDownRight = previousArea is not null ? previousArea.AFFramePointsDownRight : "0,0",
                        AFFrameShadowPointsUpLeft = previousArea is not null ? previousArea.AFFrameShadowPointsUpLeft : "0,0",
                        AFFrameShadowPointsUpRight = previousArea is not null ? previousArea.AFFrameShadowPointsUpRight : "0,0",
                        AFFrameShadowPointsDownLeft = previousArea is not null ? previousArea.AFFrameShadowPointsDownLeft : "0,0",
                        AFFrameShadowPointsDownRight = previousArea is not null ? previousArea.AFFrameShadowPointsDownRight : "0,0",
                        RecordingStatus = previousArea is not null ? previousArea.RecordingStatus : info is not null ? info.RecordingStatus.Entity : MediaRecordingStatus.Idle,
                        RecordingContinuousStatus  = previousArea is not null ? previousArea.RecordingContinuousStatus : info is not null ? info.RecordingContinuousStatus.Entity : MediaRecordingContinuousStatus.Idle,
                        RecordingMode = previousArea is not null ? previousArea.RecordingMode : info is not null ? info.RecordingMode.Entity : MediaRecordingMode.Normal,
                        RecordingCommand = previousArea is not null ? previousArea.RecordingCommand : info is not null ? info.RecordingCommand.Entity : MediaRecordingCommand.Off,
                        MediaRecordingMain = previousArea is not null ? previousArea.MediaRecordingMain : info is not null ? info.MediaRecordingMain.Entity : default,
                        RecordingModeDisplay = recordingMode,
                        RecordingOnDisplay = recordingOnDisplay,
                        RecordingStatusDisplay = recordingStatusDisplay,
                        IsVisibleAudioLevelMeterCondition = _store.GetState().ApplicationState.IsVisibleAudioLevelCondition.Entity,
                        IsVisibleAudioLevelMeter = previousArea is not null ? previousArea.IsVisibleAudioLevelMeter : info is not null ? !string.IsNullOrEmpty(info.AudioLevelInfo.Entity) : false,
                        AudioLevelCh1 = previousArea is not null ? previousArea.AudioLevelCh1 : default,
                        AudioLevelCh2 = previousArea is not null ? previousArea.AudioLevelCh2 : default,
                        AudioLevelCh3 = previousArea is not null ? previousArea.AudioLevelCh3 : default,
                        AudioLevelCh4 = previousArea is not null ? previousArea.AudioLevelCh4 : default,
                        AudioLevelCh1Peak = previousArea is not null ? previousArea.AudioLevelCh1Peak : default,
                        AudioLevelCh2Peak = previousArea is not null ? previousArea.AudioLevelCh2Peak : default,
                        AudioLevelCh3Peak = previousArea is not null ? previousArea.AudioLevelCh3Peak : default,
                        AudioLevelCh4Peak = previousArea is not null ? previousArea.AudioLevelCh4Peak : default,
                    };
                }));

            // Pan, tilt, zoom, tally and shooting information are not set in the initializer
            // above; this call fills them onto the new tiles.
            UpdateInfoParameters();
        }

        /// <summary>
        /// Rebuild used when the group list is restored. Only identity and capability fields are
        /// set: no image, no control flag, and nothing carried over from old tiles, so modes and
        /// overlays start from MonitoredCamera's own defaults. As in ApplyChange, a listed camera
        /// needs entries in the information and auto-track config tables.
        /// </summary>
        private void RestoreImageList(List<Camera> cameras, List<Group> groupList, InformationState infomationList, AutoTrackConfigState autoTrackConfigList)
        {
            ApplyLayout();

            var layoutManager = VideoLayoutManager.Instance;
            ImageAreas = new ObservableCollection<MonitoredCamera>(
                Enumerable.Range(0, layoutManager.VideoCount).Select(e =>
                {
                    var targetGroupe = groupList.Single(g => g.IsSelected).GroupCameraList.FirstOrDefault(c => c.Order == e);
                    var targetMacAddress = targetGroupe?.MacAddress;
                    var camera = cameras.FirstOrDefault(c => c.MacAddress == targetMacAddress);
                    var info = camera is not null ? infomationList.CameraInformationTable[camera.MacAddress] : null;
                    var autoTrackConfig = camera is not null ? autoTrackConfigList.AutoTrackConfigTable[camera.MacAddress] : null;

                    return new MonitoredCamera()
                    {
                        CameraImage = null,
                        DoesControl = false,
                        Order = e,
                        VideoStatus = camera is not null ? (ConvertCameraStateToVideoStatus(camera)) : VideoStatus.Hidden,
                        CanSelect = camera is not null && ConvertCameraStateToVideoStatus(camera) == VideoStatus.Video && camera.IsControlEnabled,
                        CanSelectClickMode = camera is not null && ConvertCameraStateToVideoStatus(camera) == VideoStatus.Video && camera.IsControlEnabled && info is not null && !info.ColorbarMode.Entity,
                        MacAddress = camera is not null ? camera.MacAddress : string.Empty,
                        CameraName = camera is not null ? camera.CameraName : string.Empty,
                        Focus = info is not null ? info.Focus.Entity : null,
                        IsEnableTouchFocus = info is not null && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.TouchFocus) == CanUseStatus.Enable,
                        IsEnableFocusGuide = info is not null && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.FocusGuide) == CanUseStatus.Enable,
                        IsEnableCropMode = info is not null && CanSelectAnyOuputCrop(info.OutputSourceCropSelectableItemsList.Entity),
                        IsSupportClickCentering = info is not null ? info.CanUseClickCentering.Entity : false,
                        IsSupportFocusGuide = info is not null && (info.CanUseFocusGuideOnOff.Entity || info.CanUseAssistFocusGuideOnOff.Entity),
                        IsSupportCrop = info is not null ? info.CanUseCrop.Entity : false,
                        IsEnableAutoTrackMode = autoTrackConfig is not null && autoTrackConfig.IsExecuteAutoTrack.Entity,
                        IsLimitAutoTrackingMode = autoTrackConfig is not null ? autoTrackConfig.IsLimitSelectAutoTracking.Entity : false,
                        IsLimitControlSilhouetteMode = autoTrackConfig is not null ? autoTrackConfig.IsLimitControlSilhouette.Entity : false,
                        IsEnableTrackSelectMode = autoTrackConfig is not null ? !autoTrackConfig.IsLimitSelectAutoTracking.Entity : false,
                        IsEnableControlSilhouetteMode = autoTrackConfig is not null ? !autoTrackConfig.IsLimitControlSilhouette.Entity : false,
                    };
                }));

            UpdateInfoParameters();
        }

        /// <summary>
        /// Maps a camera's state to a tile status. The video fetch state matters only for
        /// Unconnectable cameras, which show Connecting while their fetch is still connecting.
        /// SwitchIdle is shown as SwitchStandby, and any state not listed shows Unconnected. A null
        /// camera gives Unset.
        /// </summary>
        private VideoStatus ConvertCameraStateToVideoStatus(Camera? camera)
        {
            if(camera is null)
            {
                return VideoStatus.Unset;
            }

            var fetchState = _store.GetState().VideoState.ImageList.Entity.SingleOrDefault(i => i.MacAddress == camera.MacAddress)?.State;

            var status = (camera.State) switch
            {
                CameraState.Initial => VideoStatus.Connecting,
                CameraState.Connectable => VideoStatus.Video,
                CameraState.Standby => VideoStatus.Standby,
                CameraState.Unconnectable => fetchState == FetchState.Connecting ? VideoStatus.Connecting : VideoStatus.Unconnected,
                CameraState.SwitchStandby => VideoStatus.SwitchStandby,
                CameraState.SwitchIdle => VideoStatus.SwitchStandby,

                _ => VideoStatus.Unconnected
            };

            return status;
        }

        /// <summary>
        /// Copies live camera values onto every tile that has an information entry. Tiles with
        /// video also get the full shooting information panel. Tiles without video have that panel
        /// cleared and their power, audio, AF frame and silhouette overlays hidden. The method ends
        /// with a trace status refresh.
        /// </summary>
        private void UpdateInfoParameters()
        {
            var info = _store.GetState().InformationState.CameraInformationTable;

            ImageAreas.ToList().ForEach(i =>
            {
                if (info.TryGetValue(i.MacAddress, out var camera))
                {
                    i.Pan = camera.Pan.Entity.Value;
                    i.PanMax = camera.Pan.Entity.Max;
                    i.PanMin = camera.Pan.Entity.Min;
                    i.Tilt = camera.Tilt.Entity.Value;
                    i.TiltMax = camera.Tilt.Entity.Max;
                    i.TiltMin = camera.Tilt.Entity.Min;
                    i.Zoom = camera.Zoom.Entity.Value;
                    i.ZoomMax = camera.Zoom.Entity.Max;
                    i.ZoomMin = camera.Zoom.Entity.Min;
                    // Tally shows the lamp mode only while the lamp is on, and Off otherwise.
                    i.TallyStatus = camera.TallyLamp.Entity ? camera.TallyLampMode.Entity
                        : TallyLampState.Off;
                    i.PowerSource = camera.PowerSource.Entity;
                    i.PowerVolt = camera.PowerVolt.Entity;
                    i.PowerMinute = camera.PowerMinute.Entity;
                    i.PowerPercent = camera.PowerPercent.Entity;
                    i.PowerCondition = camera.PowerCondition.Entity;
                    i.RecordingStatus = camera.RecordingStatus.Entity;
                    i.RecordingContinuousStatus = camera.RecordingContinuousStatus.Entity;
                    i.RecordingMode = camera.RecordingMode.Entity;
                    i.RecordingCommand = camera.RecordingCommand.Entity;
                    i.MediaRecordingMain = camera.MediaRecordingMain.Entity;
                    i.IsVisibleAudioLevelMeter = !string.IsNullOrEmpty(camera.AudioLevelInfo.Entity);
                    i.AudioLevelCh1 = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh1.Entity);
                    i.AudioLevelCh2 = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh2.Entity);
                    i.AudioLevelCh3 = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh3.Entity);
                    i.AudioLevelCh4 = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh4.Entity);
                    i.AudioLevelCh1Peak = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh1Peak.Entity);
                    i.AudioLevelCh2Peak = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh2Peak.Entity);
                    i.AudioLevelCh3Peak = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh3Peak.Entity);
                    i.AudioLevelCh4Peak = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh4Peak.Entity);
                    
                    // The sub-mode selector is offered only when the camera lists both people and
                    // animal detection.
                    i.IsFocusSubMode = camera.FocusDetectList.Entity.Contains(FocusDetectState.PeopleCatch) && camera.FocusDetectList.Entity.Contains(FocusDetectState.AnimalsCatch);

                    if (i.VideoStatus == VideoStatus.Video)
                    {
                        i.ShootingInformations.IsVisibleShootingInformation = true;
                        i.ShootingInformations.UpdateIsVisibleWhiteBalance(camera.InfraredMode.Entity == InfraredState.Off);
                        i.ShootingInformations.UpdateWhiteBalanceMode(camera.WhiteBalance.Entity.WhiteBalanceMode);
                        i.ShootingInformations.UpdateColorTemparetureCc(camera.WhiteBalance.Entity.ColorTemperatureValue, camera.CanUseWhiteBalanceCC.Entity ? camera.WhiteBalance.Entity.GetCurrentCCValue() : default);

                        var exposure = camera.Exposure.Entity;

                        i.ShootingInformations.UpdateIsVisibleNd(camera.InfraredMode.Entity == InfraredState.Off);
                        i.ShootingInformations.UpdateNdFilterMode(exposure.CurrentNdFilterMode);
                        i.ShootingInformations.UpdateNdFilter(exposure.NdFilterValue, camera.EnhancedNdFilterValue.Entity);
                        i.ShootingInformations.UpdateIrisMode(exposure.CurrentIrisMode);
                        i.ShootingInformations.UpdateIris(exposure.IrisValue, exposure.IrisTValue, exposure.DiaphragmToFnoNdCombinationList, exposure.CurrentNdFilterMode, exposure.CurrentIrisFTMode);
                        i.ShootingInformations.UpdateIsoGainAuto(exposure.CurrentGainMode, exposure.CurrentIsoMode, exposure.CurrentIsoGainMode);
                        i.ShootingInformations.UpdateIsoGainMode(exposure.CurrentIsoGainMode);
                        i.ShootingInformations.UpdateIsoGain(exposure.GainValue, exposure.IsoValue, exposure.CurrentIsoGainMode);
                        i.ShootingInformations.UpdateShutterMode(exposure.CurrentShutterSpeedMode);
                        i.ShootingInformations.UpdateShutterSpeed(exposure.CurrentShutterSpeedMode, exposure.ShutterSpeedValue, exposure.AngleValue, exposure.ClearScanValue);
                        i.ShootingInformations.UpdateOutputNames(camera.OutputDestinationList.Entity);
                        i.ShootingInformations.UpdateOutputList(camera.OutputInformationList.Entity);
                        i.ShootingInformations.UpdateIsUsingLut(camera.OutputIsUsingLutList.Entity);
                        i.ShootingInformations.UpdateIsUsingViewAssist(camera.OutputIsUsingViewAssistList.Entity);
                        i.ShootingInformations.UpdateMediaStatusList(camera.MediaRecordInformationList.Entity);
                        i.ShootingInformations.UpdateCanUseCustomPicture(camera.CanUseCustomPicture.Entity);
                        i.ShootingInformations.UpdateCustomPicture(camera.CustomPicture.Entity.CurrentCustomPictureValue);
                        i.ShootingInformations.UpdateGamma(camera.CurrentGamma.Entity);
                        i.ShootingInformations.UpdateColorSpace(camera.CurrentColorSpace.Entity);
                        i.ShootingInformations.UpdateIsUsingLookFile(camera.IsUsingLookFile.Entity);
                    }
                    else
                    {
                        i.ShootingInformations.ClearShootingInformation();
                        i.IsVisiblePowerCondition = false;
                        i.IsVisibleAudioLevelMeterCondition = false;
                        i.IsVisibleAFFrame = false;
                        i.IsVisibleSilhouette = false;
                    }

                    i.UpdateCrop(camera.CropList.Entity);
                }
            });

            UpdateTraceStatus();
        }

        private void ClearImageAreas()
        {
            // Assigns a new empty collection instead of clearing the old one, so bindings receive
            // it through the property change notification.
            ImageAreas = new ObservableCollection<MonitoredCamera>();
        }

        /// <summary>
        /// Applies only fetched frames. Each fetched video is acknowledged with
        /// ImageReceivedAction, whether or not a tile shows that camera. In target selection mode,
        /// the first frame that arrives with no frozen image becomes DummyCameraImage, so the still
        /// picture appears even if the mode was chosen before video arrived.
        /// </summary>
        private void ApplyUpdatedImage(List<Video> videos)
        {
            videos.Where(v => v.State == FetchState.Fetched).ToList().ForEach(v =>
            {
                if (v is not null)
                {
                    var area = ImageAreas.FirstOrDefault(a => a.MacAddress == v.MacAddress);
                    if (area is not null)
                    {
                        area.VideoStatus = VideoStatus.Video;
                        area.CameraImage = v.Image;
                        area.Draw();

                        if (area.DummyCameraImage is null && area.IsSelectTrackingtargetMode == true)
                        {
                            area.DummyCameraImage = v.Image;
                            area.DummyDraw();
                        }
                    }

                    _store.Dispatch(new ImageReceivedAction { MacAddress = v.MacAddress });

                }
            });
        }

        /// <summary>
        /// The fetch-state appliers below share one pattern: tiles whose MAC matches a video in the
        /// given state lose their image and take the matching status.
        /// </summary>
        private void ApplyUnconnectedImage(List<Video> videos)
        {
            var unconnected = videos.Where(v => v.State == FetchState.Unconnected);
            ImageAreas.Where(a => unconnected.Any(u => u.MacAddress == a.MacAddress)).ToList().ForEach(a =>
            {
                a.CameraImage = null;
                a.VideoStatus = VideoStatus.Unconnected;
            });
        }

        private void ApplyStandbyImage(List<Video> videos)
        {
            var standby = videos.Where(v => v.State == FetchState.Standby);
            ImageAreas.Where(a => standby.Any(u => u.MacAddress == a.MacAddress)).ToList().ForEach(a =>
            {
                a.CameraImage = null;
                a.VideoStatus = VideoStatus.Standby;
            });
        }

        /// <summary>
        /// For each camera in the information table that has a tile, shows the trace name and a
        /// localized status for Prepared, Playing or Preparing. LastControledNumber is 1-based, so
        /// a value of 3 reads Trace[2], and it must be at least 1 in those three states. In any
        /// other state only the status is cleared, and the old name stays.
        /// </summary>
        private void UpdateTraceStatus()
        {
            _store.GetState().InformationState.CameraInformationTable.ToList().ForEach(c =>
            {
                var area = ImageAreas.SingleOrDefault(i => i.MacAddress == c.Key);
                if (area is not null)
                {
                    var traceList = c.Value.TraceList.Entity;

                    if (traceList.State is TraceState.Prepared)
                    {
                        area.TraceName = traceList.Trace[traceList.LastControledNumber - 1].Name;
                        area.TraceStatus = MultiCameraController.Properties.Resources.tracePrepared;
                    }
                    else if (traceList.State is TraceState.Playing)
                    {
                        area.TraceName = traceList.Trace[traceList.LastControledNumber - 1].Name;
                        area.TraceStatus = MultiCameraController.Properties.Resources.executing;
                    }
                    else if (traceList.State is TraceState.Preparing)
                    {
                        area.TraceName = traceList.Trace[traceList.LastControledNumber - 1].Name;
                        area.TraceStatus = MultiCameraController.Properties.Resources.tracePreparing;
                    }
                    else
                    {
                        area.TraceStatus = string.Empty;
                    }

                    // The trace status is visible exactly when its text is not empty.
                    area.IsTraceStatusVisible = !string.IsNullOrEmpty(area.TraceStatus) ? true : false;
                }
            });
        }

        /// <summary>
        /// Updates only tiles whose tracking status reports a change and which have a camera
        /// information entry. The status is shown only while the camera's standby state is Idle;
        /// otherwise it is Off with an empty label.
        /// </summary>
        private void UpdateTrackingStatus()
        {
            ImageAreas.ToList().ForEach(a =>
                      {
                          if (_store.GetState().AutoTrackInfoState.AutoTrackInfoTable.TryGetValue(a.MacAddress, out var autoTrack)
                            && autoTrack.TrackingStatus.IsChanged
                            && _store.GetState().InformationState.CameraInformationTable.TryGetValue(a.MacAddress, out var cameraInfo))
                          {
                              a.AutoTrackingStatus = cameraInfo.Standby.Entity == Standby.Status.Idle ? autoTrack.TrackingStatus.Entity : TrackStatus.Off;
                              a.AutoTrackingStatusString = cameraInfo.Standby.Entity == Standby.Status.Idle ? ConvertTrackStatusToString(autoTrack.TrackingStatus.Entity) : string.Empty;
                          }
                      });
        }


        /// <summary>
        /// Scales a 0 to 99 level onto 12 meter steps, rounding up. 50 gives 50 / 99 * 12 = 6.06,
        /// shown as 7; 99 gives 12; 1 gives 1. Zero and negative levels give 0. The range fields
        /// are float, so the division is done in float and integer truncation does not apply.
        /// </summary>
        private int ConvertAudioLevelToAudioLevelMeterValue(int level)
        {
            var result = level / (_audioLevelMaxValue - _audioLevelMinValue) * _audioLevelStep;

            if (result > 0)
            {
                return (int)(Math.Ceiling(result));
            }

            return 0;
        }

        private void ApplySwitchStandbyImage(List<Video> videos)
        {
            var switchStandby = videos.Where(v => v.State == FetchState.SwitchStandby);
            ImageAreas.Where(a => switchStandby.Any(u => u.MacAddress == a.MacAddress)).ToList().ForEach(a =>
            {
                a.CameraImage = null;
                a.VideoStatus = VideoStatus.SwitchStandby;
            });
        }

        /// <summary>
        /// SwitchIdle video gets the same SwitchStandby status, matching
        /// ConvertCameraStateToVideoStatus.
        /// </summary>
        private void ApplySwitchIdleImage(List<Video> videos)
        {
            var switchIdle = videos.Where(v => v.State == FetchState.SwitchIdle);
            ImageAreas.Where(a => switchIdle.Any(u => u.MacAddress == a.MacAddress)).ToList().ForEach(a =>
            {
                a.CameraImage = null;
                a.VideoStatus = VideoStatus.SwitchStandby;
            });
        }

        private void ApplyConnectingImage(List<Video> videos)
        {
            var connecting = videos.Where(v => v.State == FetchState.Connecting);
            ImageAreas.Where(a => connecting.Any(u => u.MacAddress == a.MacAddress)).ToList().ForEach(a =>
            {
                a.CameraImage = null;
                a.VideoStatus = VideoStatus.Connecting;
            });
        }

        /// <summary>
        /// Patches existing tiles field by field, using each information field's IsChanged flag
        /// instead of rebuilding. Tiles with an empty MAC or no information entry are skipped.
        /// After the per-tile pass, checks over the whole table refresh trace status, focus
        /// availability and the touch focus frame whenever any camera reports a relevant change.
        /// </summary>
        private void InfoStateChanged()
        {
            var info = _store.GetState().InformationState.CameraInformationTable;
            foreach (var area in ImageAreas)
            {
                if (!string.IsNullOrEmpty(area.MacAddress) && info.ContainsKey(area.MacAddress))
                {
                    if (info[area.MacAddress] is CameraInformation camera)
                    {
                        if (camera.Pan.IsChanged)
                        {
                            (area.PanMin, area.PanMax, area.Pan) = DivideRangeLimitedInt(camera.Pan.Entity);
                        }

                        if (camera.Tilt.IsChanged)
                        {
                            (area.TiltMin, area.TiltMax, area.Tilt) = DivideRangeLimitedInt(camera.Tilt.Entity);
                        }

                        if (camera.Zoom.IsChanged)
                        {
                            (area.ZoomMin, area.ZoomMax, area.Zoom) = DivideRangeLimitedInt(camera.Zoom.Entity);
                        }

                        if (camera.TallyLampMode.IsChanged || camera.TallyLamp.IsChanged)
                        {
                            area.TallyStatus = camera.TallyLamp.Entity ? camera.TallyLampMode.Entity
                            : TallyLampState.Off;
                        }

                        if (camera.CanUseClickCentering.IsChanged)
                        {
                            area.IsSupportClickCentering = camera.CanUseClickCentering.Entity;
                        }

                        if (camera.CanUsePanSlider.IsChanged)
                        {
                            area.IsVisiblePanSlider = camera.CanUsePanSlider.Entity;
                        }

                        if (camera.CanUseTiltSlider.IsChanged)
                        {
                            area.IsVisibleTiltSlider = camera.CanUseTiltSlider.Entity;
                        }

                        if (camera.CanUseZoomSlider.IsChanged)
                        {
                            area.IsVisibleZoomSlider = camera.CanUseZoomSlider.Entity;
                        }

                        // The ND value also depends on the enhanced ND filter field, which is read
                        // here even when only exposure changed.
                        if (camera.Exposure.IsChanged)
                        {
                            var exposure = camera.Exposure.Entity;

                            area.ShootingInformations.UpdateNdFilterMode(exposure.CurrentNdFilterMode);
                            area.ShootingInformations.UpdateNdFilter(exposure.NdFilterValue, camera.EnhancedNdFilterValue.Entity);
                            area.ShootingInformations.UpdateIrisMode(exposure.CurrentIrisMode);
                            area.ShootingInformations.UpdateIris(exposure.IrisValue, exposure.IrisTValue, exposure.DiaphragmToFnoNdCombinationList, exposure.CurrentNdFilterMode, exposure.CurrentIrisFTMode);
                            area.ShootingInformations.UpdateIsoGainMode(exposure.CurrentIsoGainMode);
                            area.ShootingInformations.UpdateIsoGainAuto(exposure.CurrentGainMode, exposure.CurrentIsoMode, exposure.CurrentIsoGainMode);
                            area.ShootingInformations.UpdateIsoGain(exposure.GainValue, exposure.IsoValue, exposure.CurrentIsoGainMode);
                            area.ShootingInformations.UpdateShutterMode(exposure.CurrentShutterSpeedMode);
                            area.ShootingInformations.UpdateShutterSpeed(exposure.CurrentShutterSpeedMode, exposure.ShutterSpeedValue, exposure.AngleValue, exposure.ClearScanValue);
                        }

                        // The CC value is read only when the camera supports white balance CC;
                        // otherwise the default is passed.
                        if (camera.WhiteBalance.IsChanged)
                        {
                            area.ShootingInformations.UpdateWhiteBalanceMode(camera.WhiteBalance.Entity.WhiteBalanceMode);
                            area.ShootingInformations.UpdateColorTemparetureCc(camera.WhiteBalance.Entity.ColorTemperatureValue, camera.CanUseWhiteBalanceCC.Entity ? camera.WhiteBalance.Entity.GetCurrentCCValue() : default);
                        }

                        if (camera.OutputDestinationList.IsChanged)
                        {
                            area.ShootingInformations.UpdateOutputNames(camera.OutputDestinationList.Entity);
                        }

                        if (camera.OutputInformationList.IsChanged)
                        {
                            area.ShootingInformations.UpdateOutputList(camera.OutputInformationList.Entity);
                        }

                        if (camera.OutputIsUsingLutList.IsChanged)
                        {
                            area.ShootingInformations.UpdateIsUsingLut(camera.OutputIsUsingLutList.Entity);
                        }

                        if (camera.OutputIsUsingViewAssistList.IsChanged)
                        {
                            area.ShootingInformations.UpdateIsUsingViewAssist(camera.OutputIsUsingViewAssistList.Entity);
                        }

                        // Must run before the recording display recomputation further down, which
                        // reads MediaStatusList from the shooting information.
                        if (camera.MediaRecordInformationList.IsChanged)
                            area.ShootingInformations.UpdateMediaStatusList(camera.MediaRecordInformationList.Entity);

                        if (camera.CanUseCustomPicture.IsChanged)
                        {
                            area.ShootingInformations.UpdateCanUseCustomPicture(camera.CanUseCustomPicture.Entity);
                        }

                        if (camera.CustomPicture.IsChanged)
                        {
                            area.ShootingInformations.UpdateCustomPicture(camera.CustomPicture.Entity.CurrentCustomPictureValue);
                        }

                        if (camera.CurrentGamma.IsChanged)
                        {
                            area.ShootingInformations.UpdateGamma(camera.CurrentGamma.Entity);
                        }

                        if (camera.CurrentColorSpace.IsChanged)
                        {
                            area.ShootingInformations.UpdateColorSpace(camera.CurrentColorSpace.Entity);
                        }

                        if (camera.IsUsingLookFile.IsChanged)
                        {
                            area.ShootingInformations.UpdateIsUsingLookFile(camera.IsUsingLookFile.Entity);
                        }


                        // When infrared mode is not Off, white balance and ND are hidden in the
                        // shooting information.
                        if (camera.InfraredMode.IsChanged)
                        {
                            area.ShootingInformations.UpdateIsVisibleWhiteBalance(camera.InfraredMode.Entity == InfraredState.Off);
                            area.ShootingInformations.UpdateIsVisibleNd(camera.InfraredMode.Entity == InfraredState.Off);
                        }

                        // A change in crop availability updates the crop enable flag and the
                        // visible crop overlay. The switch to OffCrop or back happens in
                        // UpdateImageAreasFocus, which the table-wide check below triggers for
                        // this same change.
                        if (camera.OutputSourceCropSelectableItemsList.IsChanged)
                        {
                            area.IsEnableCropMode = CanSelectAnyOuputCrop(camera.OutputSourceCropSelectableItemsList.Entity);
                            area.UpdateVisibleCrop();
                        }

                        if (camera.CanUseCrop.IsChanged || camera.CropList.IsChanged)
                        {
                            area.IsSupportCrop = camera.CanUseCrop.Entity;
                            area.UpdateVisibleCrop();
                            area.UpdateCrop(camera.CropList.Entity);
                        }

                        if (camera.ColorbarMode.IsChanged)
                        {
                            // Colorbar mode forces the click mode to Off; see ChangedColorbar.
                            ChangedColorbar(area, camera.ColorbarMode.Entity);
                        }

                        if (camera.CurrentOutputSourceCropList.IsChanged)
                        {
                            // A change of the current output crop source refreshes the crop
                            // operation of every tile, not only this one.
                            ApplyChangeCropOperationList(_store.GetState().ApplicationState.CropOperationList);
                        }

                        // The power fields are copied onto the tile first. The recomputation below
                        // then reads the tile's values, so a field that did not change keeps its
                        // last known value.
                        if (camera.PowerSource.IsChanged)
                        {
                            area.PowerSource = camera.PowerSource.Entity;
                        }

                        if (camera.PowerVolt.IsChanged)
                        {
                            area.PowerVolt = camera.PowerVolt.Entity;
                        }

                        if (camera.PowerMinute.IsChanged)
                        {
                            area.PowerMinute = camera.PowerMinute.Entity;
                        }

                        if (camera.PowerPercent.IsChanged)
                        {
                            area.PowerPercent = camera.PowerPercent.Entity;
                        }

                        if (camera.PowerCondition.IsChanged)
                        {
                            area.PowerCondition = camera.PowerCondition.Entity;
                        }

                        if (camera.PowerSource.IsChanged || camera.PowerVolt.IsChanged || camera.PowerMinute.IsChanged || camera.PowerPercent.IsChanged || camera.PowerCondition.IsChanged)
                        {
                            (area.PowerStatus, area.PowerValueText) = UpdatePowerCondition(area.PowerSource, area.PowerVolt, area.PowerPercent, area.PowerMinute, area.PowerCondition, area.PowerStatus, area.PowerValueText);
                            area.IsVisiblePowerStatus = IsVisiblePowerStatus(area.PowerSource);
                        }

                        if (camera.RecordingStatus.IsChanged)
                        {
                            area.RecordingStatus = camera.RecordingStatus.Entity;
                        }

                        if (camera.RecordingContinuousStatus.IsChanged)
                        {
                            area.RecordingContinuousStatus = camera.RecordingContinuousStatus.Entity;
                        }

                        if (camera.RecordingMode.IsChanged)
                        {
                            area.RecordingMode = camera.RecordingMode.Entity;
                        }

                        if (camera.RecordingCommand.IsChanged)
                        {
                            area.RecordingCommand = camera.RecordingCommand.Entity;
                        }

                        if (camera.MediaRecordingMain.IsChanged)
                        {
                            area.MediaRecordingMain = camera.MediaRecordingMain.Entity;
                        }

                        if (camera.RecordingFunctionProxy.IsChanged)
                        {
                            area.RecordingFunctionProxy = camera.RecordingFunctionProxy.Entity;
                        }

                        if (camera.RecordingFunctionSub.IsChanged)
                        {
                            area.RecordingFunctionSub = camera.RecordingFunctionSub.Entity;
                        }

                        if (camera.RecordingFunctionAudio.IsChanged)
                        {
                            area.RecordingFunctionAudio = camera.RecordingFunctionAudio.Entity;
                        }

                        if (camera.RecordingFunctionChunk.IsChanged)
                        {
                            area.RecordingFunctionChunk = camera.RecordingFunctionChunk.Entity;
                        }

                        // Recomputes the recording badges from the tile's stored values whenever
                        // any input changed, including the media status list updated above.
                        if (camera.RecordingStatus.IsChanged || camera.RecordingContinuousStatus.IsChanged || camera.RecordingMode.IsChanged || camera.RecordingCommand.IsChanged || camera.MediaRecordingMain.IsChanged || camera.RecordingFunctionSub.IsChanged || camera.RecordingFunctionAudio.IsChanged || camera.RecordingFunctionChunk.IsChanged || camera.RecordingFunctionProxy.IsChanged || camera.MediaRecordInformationList.IsChanged)
                        {
                            (area.RecordingModeDisplay, area.RecordingOnDisplay, area.RecordingStatusDisplay) = UpdateMediaRecordingCondition(area.RecordingStatus, area.RecordingContinuousStatus, area.RecordingMode, area.RecordingCommand, area.RecordingFunctionProxy, area.RecordingFunctionSub, area.RecordingFunctionAudio, area.RecordingFunctionChunk, area.MediaRecordingMain, area.ShootingInformations.MediaStatusList.Select(s => s.MediaStatus).ToList());
                        }

                        if (camera.Standby.IsChanged)
                        {
                            // Tracking status is shown only while the camera is Idle; leaving Idle
                            // resets it to Off with an empty label.
                            if (camera.Standby.Entity == Standby.Status.Idle && _store.GetState().AutoTrackInfoState.AutoTrackInfoTable.TryGetValue(area.MacAddress, out var autoTrack))
                            {
                                area.AutoTrackingStatus = autoTrack.TrackingStatus.Entity;
                                area.AutoTrackingStatusString = ConvertTrackStatusToString(autoTrack.TrackingStatus.Entity);
                            }
                            else
                            {
                                area.AutoTrackingStatus = TrackStatus.Off;
                                area.AutoTrackingStatusString = string.Empty;
                            }
                        }

                        if (camera.AudioLevelInfo.IsChanged)
                        {
                            area.IsVisibleAudioLevelMeter = !string.IsNullOrEmpty(camera.AudioLevelInfo.Entity);
                        }

                        if (camera.AudioLevelCh1.IsChanged)
                        {
                            area.AudioLevelCh1 = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh1.Entity);
                        }

                        if (camera.AudioLevelCh2.IsChanged)
                        {
                            area.AudioLevelCh2 = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh2.Entity);
                        }

                        if (camera.AudioLevelCh3.IsChanged)
                        {
                            area.AudioLevelCh3 = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh3.Entity);
                        }

                        if (camera.AudioLevelCh4.IsChanged)
                        {
                            area.AudioLevelCh4 = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh4.Entity);
                        }

                        if (camera.AudioLevelCh1Peak.IsChanged)
                        {
                            area.AudioLevelCh1Peak = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh1Peak.Entity);
                        }

                        if (camera.AudioLevelCh2Peak.IsChanged)
                        {
                            area.AudioLevelCh2Peak = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh2Peak.Entity);
                        }

                        if (camera.AudioLevelCh3Peak.IsChanged)
                        {
                            area.AudioLevelCh3Peak = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh3Peak.Entity);
                        }

                        if (camera.AudioLevelCh4Peak.IsChanged)
                        {
                            area.AudioLevelCh4Peak = ConvertAudioLevelToAudioLevelMeterValue(camera.AudioLevelCh4Peak.Entity);
                        }

                        if (camera.FocusDetectList.IsChanged)
                        {
                            area.IsFocusSubMode = camera.FocusDetectList.Entity.Contains(FocusDetectState.PeopleCatch) && camera.FocusDetectList.Entity.Contains(FocusDetectState.AnimalsCatch);
                        }

                    }
                }
            }

            // Checked across the whole table, so a change on any one camera refreshes every tile.
            if (info.Any(s => s.Value.TraceList.IsChanged))
            {
                UpdateTraceStatus();
            }

            // Any change that can alter touch focus, focus guide or crop availability re-runs
            // UpdateImageAreasFocus. That call can switch modes, and it clears the touch focus
            // drawings of controlled tiles.
            if (info.Any(s => s.Value.Focus.IsChanged || s.Value.IsMountingLens.IsChanged || s.Value.LensFocusSwitchStatus.IsChanged || s.Value.CanUseFocusGuideOnOff.IsChanged || s.Value.CanUseAssistFocusGuideOnOff.IsChanged || s.Value.CanUseOneShotAF.IsChanged || s.Value.InfraredMode.IsChanged|| s.Value.OutputSourceCropSelectableItemsList.IsChanged))
            {
                UpdateImageAreasFocus();
            }

            // A reported focus frame change redraws the touch frame on controlled tiles.
            if (info.Any(s => s.Value.FocusFrame.IsChanged))
            {
                UpdateTouchFocusFrame();
            }
        }
        private bool IsVisiblePowerStatus(string powerStatus)
        {
            // The power status is shown only when a power source string is present.
            return !string.IsNullOrEmpty(powerStatus);
        }

        /// <summary>
        /// Maps recording state to three display values, starting from Hidden, Off and Hidden. It
        /// first decides whether recordable media is available. Combinations not covered by the
        /// branches below keep those starting values.
        /// </summary>
        private (MediaRecordingModeDisplay recordingMode, MediaRecordingOnDisplay recordingOnDisplay, MediaRecordingStatusDisplay recordingStatusDisplay) UpdateMediaRecordingCondition(MediaRecordingStatus status, MediaRecordingContinuousStatus continuous, MediaRecordingMode mode, MediaRecordingCommand command, MediaRecordingFunctionProxy proxy, MediaRecordingFunctionSub sub, MediaRecordingFunctionAudio audio, MediaRecordingFunctionChunk chunk, int mediaMain, List<MediaStatus> mediaStatusList, MediaRecordingModeDisplay currentMode = MediaRecordingModeDisplay.Hidden, MediaRecordingOnDisplay currentOnOff = MediaRecordingOnDisplay.Off, MediaRecordingStatusDisplay currentStatus = MediaRecordingStatusDisplay.Hidden)
        {
            var output = (recordingMode: MediaRecordingModeDisplay.Hidden, recordingOnDisplay: MediaRecordingOnDisplay.Off, recordingStatusDisplay: MediaRecordingStatusDisplay.Hidden);

            // If proxy, sub, audio or chunk recording is on, slot A or slot B must be Recordable,
            // and the list is indexed at those slot numbers without a count check. Otherwise the
            // slot numbered mediaMain must exist and be Recordable. Example: mediaMain 1 with
            // statuses [Idle, Recordable] gives true.
            var isMediaStatusSlots = proxy == MediaRecordingFunctionProxy.On || sub == MediaRecordingFunctionSub.On || audio == MediaRecordingFunctionAudio.On || chunk == MediaRecordingFunctionChunk.On ? mediaStatusList[(int)MediaRecordingFunctionSlot.A] == MediaStatus.Recordable || mediaStatusList[(int)MediaRecordingFunctionSlot.B] == MediaStatus.Recordable : mediaStatusList.Count > mediaMain && mediaStatusList[mediaMain] == MediaStatus.Recordable;

            // Normal recording. With recordable media: On, plus Rec, or RecOn when a recording
            // command is active. Without recordable media: nothing is shown unless a command is
            // active, which shows Ext with RecOn.
            if (status == MediaRecordingStatus.Recording && mode == MediaRecordingMode.Normal)
            {
                if (isMediaStatusSlots == true)
                {
                    if (command == MediaRecordingCommand.Off)
                    {
                        output.recordingMode = MediaRecordingModeDisplay.Hidden;
                        output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                        output.recordingStatusDisplay = MediaRecordingStatusDisplay.Rec;
                    }
                    else
                    {
                        output.recordingMode = MediaRecordingModeDisplay.Hidden;
                        output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                        output.recordingStatusDisplay = MediaRecordingStatusDisplay.RecOn;
                    }
                }
                else
                {
                    if (command == MediaRecordingCommand.Off)
                    {
                        output.recordingMode = MediaRecordingModeDisplay.Hidden;
                        output.recordingOnDisplay = MediaRecordingOnDisplay.Off;
                        output.recordingStatusDisplay = MediaRecordingStatusDisplay.Hidden;
                    }
                    else
                    {
                        output.recordingMode = MediaRecordingModeDisplay.Ext;
                        output.recordingOnDisplay = MediaRecordingOnDisplay.Off;
                        output.recordingStatusDisplay = MediaRecordingStatusDisplay.RecOn;
                    }
                }
            }
            else if (status == MediaRecordingStatus.Recording && (mode == MediaRecordingMode.SlowFastMotion || mode == MediaRecordingMode.SlowFastMotion_Audio))
            {
                // Slow and fast motion, with or without audio, always shows the SlowFast mode with
                // Rec.
                output.recordingMode = MediaRecordingModeDisplay.SlowFast;
                output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                output.recordingStatusDisplay = MediaRecordingStatusDisplay.Rec;
            }
            else if (status == MediaRecordingStatus.Recording && mode == MediaRecordingMode.Pre)
            {
                // Pre-recording follows the normal case, but labels the mode Pre when media is
                // recordable.
                if (isMediaStatusSlots == true)
                {
                    if (command == MediaRecordingCommand.Off)
                    {
                        output.recordingMode = MediaRecordingModeDisplay.Pre;
                        output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                        output.recordingStatusDisplay = MediaRecordingStatusDisplay.Rec;
                    }
                    else
                    {
                        output.recordingMode = MediaRecordingModeDisplay.Pre;
                        output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                        output.recordingStatusDisplay = MediaRecordingStatusDisplay.RecOn;
                    }
                }
                else
                {
                    if (command == MediaRecordingCommand.Off)
                    {
                        output.recordingMode = MediaRecordingModeDisplay.Hidden;
                        output.recordingOnDisplay = MediaRecordingOnDisplay.Off;
                        output.recordingStatusDisplay = MediaRecordingStatusDisplay.Hidden;
                    }
                    else
                    {
                        output.recordingMode = MediaRecordingModeDisplay.Ext;
                        output.recordingOnDisplay = MediaRecordingOnDisplay.Off;
                        output.recordingStatusDisplay = MediaRecordingStatusDisplay.RecOn;
                    }
                }
            }
            else if (status == MediaRecordingStatus.Idle && mode == MediaRecordingMode.Continuous)
            {
                // Continuous recording while the main status is Idle shows only the Continuous
                // status; a Recording main status shows the Continuous mode with Rec.
                if (continuous == MediaRecordingContinuousStatus.Recording)
                {
                    output.recordingMode = MediaRecordingModeDisplay.Hidden;
                    output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                    output.recordingStatusDisplay = MediaRecordingStatusDisplay.Continuous;
                }
                else if (continuous == MediaRecordingContinuousStatus.Idle)
                {
                    output.recordingMode = MediaRecordingModeDisplay.Hidden;
                    output.recordingOnDisplay = MediaRecordingOnDisplay.Off;
                    output.recordingStatusDisplay = MediaRecordingStatusDisplay.Hidden;
                }
            }
            else if (status == MediaRecordingStatus.Recording && mode == MediaRecordingMode.Continuous)
            {
                if (continuous == MediaRecordingContinuousStatus.Recording)
                {
                    output.recordingMode = MediaRecordingModeDisplay.Continuous;
                    output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                    output.recordingStatusDisplay = MediaRecordingStatusDisplay.Rec;
                }
                else if (continuous == MediaRecordingContinuousStatus.Idle)
                {
                    output.recordingMode = MediaRecordingModeDisplay.Hidden;
                    output.recordingOnDisplay = MediaRecordingOnDisplay.Off;
                    output.recordingStatusDisplay = MediaRecordingStatusDisplay.Hidden;
                }
            }
            else if (status == MediaRecordingStatus.Recording && mode == MediaRecordingMode.Frame)
            {
                // Frame and interval recording each show their own mode with Rec.
                output.recordingMode = MediaRecordingModeDisplay.Frame;
                output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                output.recordingStatusDisplay = MediaRecordingStatusDisplay.Rec;
            }
            else if (status == MediaRecordingStatus.Recording && mode == MediaRecordingMode.Interval)
            {
                output.recordingMode = MediaRecordingModeDisplay.Interval;
                output.recordingOnDisplay = MediaRecordingOnDisplay.On;
                output.recordingStatusDisplay = MediaRecordingStatusDisplay.Rec;
            }

            return output;
        }

        /// <summary>
        /// Turns the raw power strings into a status icon and a text. Numbers that fail to parse
        /// become int.MinValue, which marks the value as missing. Voltage comes in tenths: "124"
        /// gives "12.4 V". The sources "checking", "dc" and the empty string are treated as mains
        /// power. Any other source is treated as battery and uses percent, minutes and voltage.
        /// </summary>
        private (PowerStatus status, string valueText) UpdatePowerCondition(string sourceIn, string voltIn, string percentIn, string minuteIn, PowerCondition conditionIn, PowerStatus statusIn = PowerStatus.PowerChecking, string valueTextIn = "")
        {
            var status = statusIn;
            var valueText = valueTextIn;

            var voltInt = int.TryParse(voltIn, out var conVoltInt) ? conVoltInt : int.MinValue;
            // A voltage that failed to parse still formats a text from int.MinValue, but that text
            // is used only in branches where the voltage parsed.
            var voltText = $"{voltInt / 10f:f1} V";

            switch (sourceIn)
            {
                case "checking":
                case "dc":
                case "":
                    // Only "dc" with a readable voltage shows PowerDc with the voltage; every
                    // other case in this group shows PowerChecking with no text.
                    if (sourceIn == "dc")
                    {
                        if (voltInt != int.MinValue)
                        {
                            valueText =  voltText;
                            status =  PowerStatus.PowerDc;
                        }
                        else
                        {
                            valueText = string.Empty;
                            status = PowerStatus.PowerChecking;
                        }
                    }
                    else
                    {
                        valueText = string.Empty;
                        status = PowerStatus.PowerChecking;
                    }

                    break;

                default:
                    {
                        var percentInt = int.TryParse(percentIn, out var conPercentInt) ? conPercentInt : int.MinValue;
                        var minuteInt = int.TryParse(minuteIn, out var conMinuteInt) ? conMinuteInt : int.MinValue;

                        var percentText = $"{percentInt} %";
                        var minuteText = $"{minuteInt} min";

                        // Percent and minutes both known. Low battery or exhausted shows a warning
                        // with the minutes. Otherwise the percent band picks the icon, and each
                        // band needs minutes above zero. Examples: 60 % and 90 min give
                        // BatteryHigh with "90 min"; 80 % and 0 min give BatteryWarning with "0
                        // min"; a negative percent with positive minutes gives PowerChecking with
                        // no text.
                        if (percentInt != int.MinValue && minuteInt != int.MinValue)
                        {
                            (status, valueText) = (conditionIn) switch
                            {
                                PowerCondition.LowBattery => (PowerStatus.BatteryWarning, minuteText),
                                PowerCondition.BatteryExhausted => (PowerStatus.BatteryWarning, minuteText),
                                _ => percentInt switch
                                {
                                    >= 76 when minuteInt > 0 => (PowerStatus.BatteryFull, minuteText),
                                    >= 51 when minuteInt > 0 => (PowerStatus.BatteryHigh, minuteText),
                                    >= 26 when minuteInt > 0 => (PowerStatus.BatteryHalf, minuteText),
                                    >= 0 when minuteInt > 0 => (PowerStatus.BatteryQuarter, minuteText),
                                    _ => minuteInt == 0 ? (PowerStatus.BatteryWarning, minuteText) : (PowerStatus.PowerChecking, string.Empty)
                                }
                            };
                        }
                        else if (percentInt == int.MinValue && voltInt == int.MinValue)
                        {
                            // Neither percent nor voltage known: battery with no information. The
                            // next branch covers percent known without minutes; it uses the same
                            // bands on percent alone, with 1 to 25 as a quarter and exactly 0 as a
                            // warning, and shows the percent text.
                            status = PowerStatus.BatteryNoInfo;
                            valueText = string.Empty;
                        }
                        else if (percentInt != int.MinValue && minuteInt == int.MinValue)
                        {
                            (status, valueText) = (conditionIn) switch
                            {
                                PowerCondition.LowBattery => (PowerStatus.BatteryWarning, percentText),
                                PowerCondition.BatteryExhausted => (PowerStatus.BatteryWarning, percentText),
                                _ => percentInt switch
                                {
                                    >= 76 => (PowerStatus.BatteryFull, percentText),
                                    >= 51 => (PowerStatus.BatteryHigh, percentText),
                                    >= 26 => (PowerStatus.BatteryHalf, percentText),
                                    > 0 => (PowerStatus.BatteryQuarter, percentText),
                                    0 => (PowerStatus.BatteryWarning, percentText),
                                    _ => (PowerStatus.PowerChecking, string.Empty)
                                }
                            };
                        }
                        else if (percentInt == int.MinValue && voltInt != int.MinValue)
                        {
                            // Only the voltage is known: shown as BatteryFull2 with the voltage
                            // text.
                            status = PowerStatus.BatteryFull2;
                            valueText = voltText;
                        }

                        break;
                    }
            }

            return (status, valueText);
        }

        /// <summary>
        /// Runs up to five independent passes, each entered only if some camera's field changed.
        /// Each pass applies only to tiles whose own camera's field changed.
        /// </summary>
        private void AutoTrackConfigStateChanged()
        {
            var autoTrackConfigList = _store.GetState().AutoTrackConfigState.AutoTrackConfigTable;

            if (autoTrackConfigList.Any(s => s.Value.IsExecuteAutoTrack.IsChanged))
            {
                ImageAreas.ToList().ForEach(a =>
                {
                    if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(a.MacAddress, out var config) && config.IsExecuteAutoTrack.IsChanged)
                    {
                        a.IsEnableAutoTrackMode = config.IsExecuteAutoTrack.Entity;
                        // Turning auto tracking off while a tile is in target selection or
                        // silhouette mode forces that tile back to Off. The dispatch then sends
                        // OffModeStartedAction.
                        if (a.IsEnableAutoTrackMode == false)
                        {
                            if (a.IsSelectTrackingtargetMode == true || a.IsSelectSilhouetteMode == true)
                            {
                                var area = _imageAreas.FirstOrDefault(i => i.MacAddress == a.MacAddress);
                                area?.UpdateClickMode(ClickImageMode.Off);
                                DispatchClickModeChangeAction(a.MacAddress);
                            }
                        }
                    }
                });
            }

            if (autoTrackConfigList.Any(s => s.Value.ZoomControlEnable.IsChanged))
            {
                ImageAreas.ToList().ForEach(a =>
                {
                    if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(a.MacAddress, out var config) && config.ZoomControlEnable.IsChanged)
                    {
                        a.IsSilhouetteSizeChangeCheckOn = config.ZoomControlEnable.Entity;
                        // Zoom control decides the silhouette size level: the configured target
                        // size when on, Constants.SilhouetteDefaultLevel when off. Both the fixed
                        // and the moving figures are updated before the redraw.
                        if (config.ZoomControlEnable.Entity)
                        {
                            a.SilhouetteFigure.SilhouetteSizeLevel = config.TargetSizeLevel.Entity;
                            a.MovingSilhouetteFigure.SilhouetteSizeLevel = config.TargetSizeLevel.Entity;
                            a.UpdateSilhouette(false);
                        }
                        else
                        {
                            a.SilhouetteFigure.SilhouetteSizeLevel = Constants.SilhouetteDefaultLevel;
                            a.MovingSilhouetteFigure.SilhouetteSizeLevel = Constants.SilhouetteDefaultLevel;
                            a.UpdateSilhouette(false);
                        }
                    }
                });
            }

            if (autoTrackConfigList.Any(s => s.Value.TargetPosition.IsChanged || s.Value.TargetSizeLevel.IsChanged))
            {
                ImageAreas.ToList().ForEach(a =>
                {
                    if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(a.MacAddress, out var config))
                    {
                        if (config.TargetPosition.IsChanged || config.TargetSizeLevel.IsChanged)
                        {
                            // A new target position or size is converted to display pixels as in
                            // DispatchClickModeChangeAction, except while the moving silhouette is
                            // visible.
                            if (a.IsVisibleMovingSilhouette == false)
                            {
                                a.SilhouetteFigure = new SilhouetteFigure(config.TargetPosition.Entity.XPosition * a.ImageDisplayWidth / Constants.RelativeMaximum, config.TargetPosition.Entity.YPosition * a.ImageDisplayHeight / Constants.RelativeMaximum, 0, 0, config.ZoomControlEnable.Entity ? config.TargetSizeLevel.Entity : Constants.SilhouetteDefaultLevel);
                                a.MovingSilhouetteFigure = new SilhouetteFigure(config.TargetPosition.Entity.XPosition * a.ImageDisplayWidth / Constants.RelativeMaximum, config.TargetPosition.Entity.YPosition * a.ImageDisplayHeight / Constants.RelativeMaximum, 0, 0, config.ZoomControlEnable.Entity ? config.TargetSizeLevel.Entity : Constants.SilhouetteDefaultLevel);
                                a.UpdateSilhouette(false);
                            }
                        }
                    }
                });
            }

            if (autoTrackConfigList.Any(s => s.Value.IsLimitSelectAutoTracking.IsChanged))
            {
                ImageAreas.ToList().ForEach(a =>
                {
                    if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(a.MacAddress, out var config) && config.IsLimitSelectAutoTracking.IsChanged)
                    {
                        // Limit and enable flags are kept as a pair: a true limit means the
                        // matching enable flag is false.
                        a.IsLimitAutoTrackingMode = config.IsLimitSelectAutoTracking.Entity;
                        a.IsEnableTrackSelectMode =  !config.IsLimitSelectAutoTracking.Entity;
                    }
                });
            }

            if (autoTrackConfigList.Any(s => s.Value.IsLimitControlSilhouette.IsChanged))
            {
                ImageAreas.ToList().ForEach(a =>
                {
                    if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(a.MacAddress, out var config) && config.IsLimitControlSilhouette.IsChanged)
                    {
                        a.IsLimitControlSilhouetteMode = config.IsLimitControlSilhouette.Entity;
                        a.IsEnableControlSilhouetteMode = !config.IsLimitControlSilhouette.Entity;
                    }
                });
            }
        }



        /// <summary>
        /// Reacts only to tracking status changes; detection boxes are redrawn by the auto-tracking
        /// timer.
        /// </summary>
        private void AutoTrackInfoStateChanged()
        {
            var autoTrackInfoList = _store.GetState().AutoTrackInfoState;

            if (autoTrackInfoList.AutoTrackInfoTable.Any(s => s.Value.TrackingStatus.IsChanged))
            {
                UpdateTrackingStatus();
            }
        }

        /// <summary>
        /// Silhouette visibility follows the camera list only in the two auto-tracking modes; every
        /// other mode hides it. The Select with ToList is used for its side effects.
        /// </summary>
        private void ApplyChangeSilhouetteDisplay(DetectChanged<List<Camera>> cameraList)
        {
            if (cameraList.ChangeType == ChangeType.ValueChanged)
            {
                ImageAreas.Select(i => {

                    if(i.ClickImageMode == ClickImageMode.Silhouette ||  i.ClickImageMode == ClickImageMode.SelectTracktarget)
                    {
                        i.IsVisibleSilhouette = cameraList.Entity.SingleOrDefault(c => c.MacAddress == i.MacAddress)?.Silhouette == SilhouetteDisplay.On;
                    }
                    else
                    {
                        i.IsVisibleSilhouette = false;
                    }
                    return i; 
                }).ToList();
            }
        }

        /// <summary>
        /// With colorbar on, the tile switches to Off and the change is dispatched before mode
        /// selection is disabled. With colorbar off, mode selection follows CanSelect again.
        /// </summary>
        private void ChangedColorbar(MonitoredCamera area, bool colorbarMode)
        {
            if(colorbarMode == true)
            {
                area.UpdateClickMode(ClickImageMode.Off);
                DispatchClickModeChangeAction(area.MacAddress);
                area.CanSelectClickMode = false;
            }
            else
            {
                area.CanSelectClickMode = area.CanSelect;
            }
        }

        private (int min, int max, int current) DivideRangeLimitedInt(RangeLimitedInt src)
        {
            // The tuple order is min, max, current; the callers in InfoStateChanged deconstruct it
            // in that order.
            return (src.Min, src.Max, src.Value);
        }

        /// <summary>
        /// Resets every focus overlay to the defaults ApplyChange gives a new tile: empty
        /// collections, "0,0" point strings, white triangles and zero angles. Touch focus figures
        /// are not part of this reset.
        /// </summary>
        private void ClearMetaDataRectangles(MonitoredCamera camera)
        {
            camera.MetaDataRectangles.Clear();
            camera.MetaDataRectangleMainTarget.Clear();
            camera.MetaDataRectangleFocusTracking.Clear();
            camera.MetaDataRectangleEye.Clear();
            camera.MetaDataRectanglesSmall.Clear();
            camera.MetaDataRectangleMainTargetSmall.Clear();
            camera.MetaDataRectangleFocusTrackingSmall.Clear();
            camera.MetaDataRectangleEyeSmall.Clear();
            camera.FocusGuidePoints = "0,0";
            camera.FocusGuideShadowPoints = "0,0";
            camera.UpTrianglPoints = "0,0";
            camera.DownTrianglPoints = "0,0";
            camera.TrianglColor = "White";
            camera.TrianglAngleRotateCenterX = 0;
            camera.TrianglAngleRotateCenterY = 0;
            camera.UpTrianglAngle = 0;
            camera.UpTrianglAngleReverse = 0;
            camera.DownTrianglAngle = 0;
            camera.DownTrianglAngleReverse = 0;
            camera.IsVisibleMainFaceCatchSwitchIcon = false;

            camera.AFFramePointsUpLeft = "0,0";
            camera.AFFramePointsUpRight = "0,0";
            camera.AFFramePointsDownLeft = "0,0";
            camera.AFFramePointsDownRight = "0,0";
            camera.AFFrameShadowPointsUpLeft = "0,0";
            camera.AFFrameShadowPointsUpRight = "0,0";
            camera.AFFrameShadowPointsDownLeft = "0,0";
            camera.AFFrameShadowPointsDownRight = "0,0";
        }

        /// <summary>
        /// Empties the four auto-tracking rectangle collections, normal and small.
        /// </summary>
        private void ClearAutoTrackingRectangles(MonitoredCamera camera)
        {
            camera.AutoTrackingRectangles.Clear();
            camera.AutoTrackingRectangleMainTarget.Clear();
            camera.AutoTrackingRectanglesSmall.Clear();
            camera.AutoTrackingRectangleMainTargetSmall.Clear();
        }

        /// <summary>
        /// Timer-driven redraw of focus overlays. Every tile is cleared first, then three passes
        /// draw. The first draws detected objects on Focus-mode tiles with video whose camera is in
        /// auto focus. The second draws focus guide marks on FocusGuide tiles with video in manual
        /// focus. The third draws the AF frame on any tile whose camera supports it, is in auto
        /// focus and has no main target among its detected objects.
        /// </summary>
        private void UpdateMetaDateRectangles()
        {
            ImageAreas.ToList().ForEach(a =>
            {
                ClearMetaDataRectangles(a);
            });

            ImageAreas.Where(a => a.VideoStatus == VideoStatus.Video && a.ClickImageMode == ClickImageMode.Focus).ToList().ForEach(a =>
            {
                // SingleOrDefault on the dictionary returns a default pair when the MAC is
                // missing, and its Value is null; the null check below handles that case.
                var info = _store.GetState().InformationState.CameraInformationTable.SingleOrDefault(c => c.Key == a.MacAddress);
                var cameraInfo = info.Value;

                if (cameraInfo is not null && cameraInfo.Focus.Entity.FocusMode == Focus.Mode.Auto && _store.GetState().MetaDataState.MetaDataTable.TryGetValue(a.MacAddress, out var macAddress))
                {
                    if (macAddress.MetaData.Entity?.DetectObjects is not null)
                    {
                        a.AddMetaDataDetectObjects(macAddress.MetaData.Entity.DetectObjects, cameraInfo.CanUseFocusTarget.Entity);
                    }
                }
            });

            ImageAreas.Where(a => a.VideoStatus == VideoStatus.Video && a.ClickImageMode == ClickImageMode.FocusGuide).ToList().ForEach(a =>
            {
                var info = _store.GetState().InformationState.CameraInformationTable.SingleOrDefault(c => c.Key == a.MacAddress);
                var cameraInfo = info.Value;

                if (cameraInfo is not null && cameraInfo.Focus.Entity.FocusMode == Focus.Mode.Manual && _store.GetState().MetaDataState.MetaDataTable.TryGetValue(a.MacAddress, out var macAddress))
                {
                    macAddress.MetaData.Entity?.FGuideObjects?.ForEach(fguideData =>
                    {
                        
                        // Only guide entries with Status true are drawn. Each entry converts its
                        // metadata rectangle to display pixels and draws a frame, then a mark
                        // chosen by its direction level.
                        if (fguideData.Status == true)
                        {
                            var (rectX, rectY, rectWidth, rectHeight) = a.CalculateRectangleCoordinateFromMetaData(fguideData.RectanglCoordinate.XPosition, fguideData.RectanglCoordinate.YPosition, fguideData.RectanglCoordinate.Width, fguideData.RectanglCoordinate.Height, a.ImageDisplayWidth, a.ImageDisplayHeight);
                            a.SetFocusGuideFrameItem(rectX, rectY, rectWidth, rectHeight);

                            var trianglePoint = a.CalculateTriangleTopPointFromMetaData(fguideData.RectanglCoordinate.XPosition, fguideData.RectanglCoordinate.YPosition, fguideData.RectanglCoordinate.Width, fguideData.RectanglCoordinate.Height, a.ImageDisplayWidth, a.ImageDisplayHeight);
                            var rectPoint = a.CalculateRectTopPointFromMetaData(fguideData.RectanglCoordinate.XPosition, fguideData.RectanglCoordinate.YPosition, fguideData.RectanglCoordinate.Width, fguideData.RectanglCoordinate.Height, a.ImageDisplayWidth, a.ImageDisplayHeight);
                            // Triangles rotate about a point at the frame's horizontal centre,
                            // CalculateHeight60(rectWidth) below its top edge. Example: a frame at
                            // x 100 with width 40 rotates about x 120.
                            a.TrianglAngleRotateCenterX = rectX + rectWidth / 2;

                            var height60 = a.CalculateHeight60(rectWidth);
                            a.TrianglAngleRotateCenterY = rectY + height60;

                            // Unknown draws the rectangle-based mark, OutFocus draws triangles
                            // using the direction, and Focus draws triangles without it. Any other
                            // level draws nothing beyond the frame.
                            switch (fguideData.Level)
                            {
                                case MetaData.DirectionLevel.Unknown:
                                    a.SetFocusGuideUnknownItem(rectPoint, fguideData.Angle, rectY, rectHeight);
                                    break;
                                case MetaData.DirectionLevel.OutFocus:
                                    a.SetFocusGuideOutFocusItem(trianglePoint, fguideData.Angle, fguideData.Dir, rectY, rectHeight);
                                    break;
                                case MetaData.DirectionLevel.Focus:
                                    a.SetFocusGuideFocusItem(trianglePoint, fguideData.Angle, rectY, rectHeight);
                                    break;
                                default:
                                    break;
                            }
                        }
                    });
                }
            });

            foreach (var a in ImageAreas)
            {
                var controleObj = _store.GetState().InformationState.CameraInformationTable.SingleOrDefault(c => c.Key == a.MacAddress).Value;

                if(controleObj?.CanUseFocusFrame.Entity == true && controleObj != null)
                {
                    if (controleObj.Focus.Entity.FocusMode == Focus.Mode.Auto)
                    {
                        var metaDataState = _store.GetState().MetaDataState;
                        var isMainFaceExisting = false;

                        if (metaDataState.MetaDataTable.TryGetValue(a.MacAddress, out var macInfo))
                        {
                            if (macInfo.MetaData.Entity?.DetectObjects is not null)
                            {
                                isMainFaceExisting = macInfo.MetaData.Entity.DetectObjects.Any(d => d.IsMainTarget);
                            }
                        }

                        // The AF frame is drawn only when no detected object is the main target,
                        // which includes the case where no metadata is available.
                        if (!isMainFaceExisting)
                        {
                            var (rectX, rectY, rectWidth, rectHeight) = a.CalculateRectangleCoordinateFromMetaData(controleObj.FocusFrame.Entity.XPosition, controleObj.FocusFrame.Entity.YPosition, controleObj.FocusFrame.Entity.Width, controleObj.FocusFrame.Entity.Height, a.ImageDisplayWidth, a.ImageDisplayHeight);
                            a.SetAFFrameItem(rectX, rectY, rectWidth, rectHeight);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Timer-driven redraw of auto-tracking boxes. Detections are totalled across tiles showing
        /// a camera whose Order is not -1. Up to 36 in total, each tile draws all its boxes; above
        /// that, only main targets are drawn. Example: three cameras with 15 detections each total
        /// 45, so only main targets appear. A tile also needs video, target selection or silhouette
        /// mode, and tracking enabled in its config.
        /// </summary>
        private void UpdateAutoTrackingRectangles()
        {
            ImageAreas.ToList().ForEach(a =>
            {
                ClearAutoTrackingRectangles(a);
            });

            var trackInfo = _store.GetState().AutoTrackInfoState;
            var totalOfList = 0;
            foreach(var track in trackInfo.AutoTrackInfoTable)
            {
                MonitoredCamera targetCamera = ImageAreas.SingleOrDefault(i => i.MacAddress == track.Key);

                if(targetCamera is not null && targetCamera.Order != -1)
                {
                    if (track.Value.TrackDetection.Entity is not null)
                    {
                        totalOfList += track.Value.TrackDetection.Entity.DetectList.Count;
                    }
                }
            }

            if (totalOfList <= 36)
            {
                ImageAreas.Where(a => a.VideoStatus == VideoStatus.Video && (a.ClickImageMode == ClickImageMode.SelectTracktarget || a.ClickImageMode == ClickImageMode.Silhouette)).ToList().ForEach(a =>
                {
                    if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(a.MacAddress, out var config))
                    {
                        if (config.TrackingEnable.Entity)
                        {
                            if (trackInfo.AutoTrackInfoTable.TryGetValue(a.MacAddress, out var autoTrackInfo))
                            {
                                if (autoTrackInfo.TrackDetection.Entity?.DetectList is not null)
                                {
                                    a.AddAutoTrackDetectObjects(autoTrackInfo.TrackDetection.Entity?.DetectList, autoTrackInfo.TargetId.Entity);
                                }
                            }
                        }
                    }
                });
            }
            else
            {
                ImageAreas.Where(a => a.VideoStatus == VideoStatus.Video && (a.ClickImageMode == ClickImageMode.SelectTracktarget || a.ClickImageMode == ClickImageMode.Silhouette)).ToList().ForEach(a =>
                {
                    if (_store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(a.MacAddress, out var config))
                    {
                        if (config.TrackingEnable.Entity)
                        {
                            if (trackInfo.AutoTrackInfoTable.TryGetValue(a.MacAddress, out var autoTrackInfo))
                            {
                                if (autoTrackInfo.TrackDetection.Entity?.DetectList is not null)
                                {
                                    a.AddAutoTrackDetectObjectsMainOnly(autoTrackInfo.TrackDetection.Entity?.DetectList, autoTrackInfo.TargetId.Entity);
                                }
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Sends a click-centring request carrying the click position, the camera image's own pixel
        /// size, the display area size, and the current raw pan, tilt and zoom values as strings.
        /// It needs a tile with a non-null CameraImage for this MAC.
        /// </summary>
        private void DispatchClickCenteringAction(ClickedInfo clickedInfo)
        {
            var cameraInformationTable = _store.GetState().InformationState.CameraInformationTable;

            if (cameraInformationTable.TryGetValue(clickedInfo.MacAddress, out var camera))
            {
                var bitmap = ImageAreas.SingleOrDefault(i => i.MacAddress == clickedInfo.MacAddress).CameraImage;
                var bitmapSize = new Size(bitmap.Width, bitmap.Height);


                _store.Dispatch(new CameraImageClickedAction
                {
                    Position = clickedInfo.Position,
                    ImageSize = bitmapSize,
                    ImageAreaSize = clickedInfo.ImageSize,
                    MacAddress = clickedInfo.MacAddress,
                    PanBase = camera.Pan.Entity.RawValue.ToString(),
                    TiltBase = camera.Tilt.Entity.RawValue.ToString(),
                    ZoomBase = camera.Zoom.Entity.RawValue.ToString(),
                });
            }
        }

        /// <summary>
        /// Refreshes focus and crop availability on every tile, then moves click modes between a
        /// mode and its Off variant. FocusGuide, Focus and Crop switch to OffFocusGuide,
        /// OffTouchFocus or OffCrop when unavailable, and back when available again. Each switch is
        /// followed by DispatchClickModeChangeAction, and at most one switch happens per tile per
        /// call. Finally, every tile under control has its touch focus drawing cleared.
        /// </summary>
        private void UpdateImageAreasFocus()
        {
            var info = _store.GetState().InformationState.CameraInformationTable;
            foreach (var area in ImageAreas)
            {
                if (!string.IsNullOrEmpty(area.MacAddress) && info.TryGetValue(area.MacAddress, out var camera))
                {
                    if (camera is not null)
                    {
                        area.Focus = camera.Focus.Entity;
                        area.IsEnableTouchFocus = InformationViewDependencyList.Instance.CheckDependency(camera, ViewDependencyFunction.TouchFocus) == CanUseStatus.Enable;
                        area.IsEnableFocusGuide = InformationViewDependencyList.Instance.CheckDependency(camera,ViewDependencyFunction.FocusGuide) == CanUseStatus.Enable;
                        area.IsEnableCropMode = CanSelectAnyOuputCrop(camera.OutputSourceCropSelectableItemsList.Entity);

                        if(area.ClickImageMode == ClickImageMode.FocusGuide && !area.IsEnableFocusGuide)
                        {
                            // trgt is the same tile as area, found again by MAC.
                            var trgt = ImageAreas.FirstOrDefault(i => i.MacAddress == area.MacAddress);
                            trgt?.UpdateClickMode(ClickImageMode.OffFocusGuide);
                            DispatchClickModeChangeAction(area.MacAddress);
                        }
                        else if (area.ClickImageMode == ClickImageMode.OffFocusGuide && area.IsEnableFocusGuide)
                        {
                            var trgt = ImageAreas.FirstOrDefault(i => i.MacAddress == area.MacAddress);
                            trgt?.UpdateClickMode(ClickImageMode.FocusGuide);
                            DispatchClickModeChangeAction(area.MacAddress);
                        }
                        else if (area.ClickImageMode == ClickImageMode.Focus && !area.IsEnableTouchFocus)
                        {
                            var trgt = ImageAreas.FirstOrDefault(i => i.MacAddress == area.MacAddress);
                            trgt?.UpdateClickMode(ClickImageMode.OffTouchFocus);
                            DispatchClickModeChangeAction(area.MacAddress);
                        }
                        else if (area.ClickImageMode == ClickImageMode.OffTouchFocus && area.IsEnableTouchFocus)
                        {
                            var trgt = ImageAreas.FirstOrDefault(i => i.MacAddress == area.MacAddress);
                            trgt?.UpdateClickMode(ClickImageMode.Focus);
                            DispatchClickModeChangeAction(area.MacAddress);
                        }
                        else if (area.ClickImageMode == ClickImageMode.Crop && !area.IsEnableCropMode)
                        {
                            var trgt = ImageAreas.FirstOrDefault(i => i.MacAddress == area.MacAddress);
                            trgt?.UpdateClickMode(ClickImageMode.OffCrop);
                            DispatchClickModeChangeAction(area.MacAddress);
                        }
                        else if (area.ClickImageMode == ClickImageMode.OffCrop && area.IsEnableCropMode)
                        {
                            var trgt = ImageAreas.FirstOrDefault(i => i.MacAddress == area.MacAddress);
                            trgt?.UpdateClickMode(ClickImageMode.Crop);
                            DispatchClickModeChangeAction(area.MacAddress);
                        }
                    }
                }
            }

            // Single needs exactly one selected group.
            var controlTargetCameraList = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl)
                .Select(g => g.MacAddress).ToList();

            if (controlTargetCameraList.Count() > 0)
            {
                controlTargetCameraList.ForEach(t =>
                {
                    var trgt = ImageAreas.SingleOrDefault(i => i.MacAddress == t);
                    trgt?.ClearTouchFocusDraw();
                });
            }

        }

        /// <summary>
        /// Draws the camera-reported focus frame on each controlled tile. A reported position of
        /// (0, 0) counts as no frame. The size is always the fixed touch frame size, not the
        /// reported one.
        /// </summary>
        private void UpdateTouchFocusFrame()
        {
            var controlTargetCameraList = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl)
                    .Select(g => g.MacAddress).ToList();

            if (controlTargetCameraList.Count() > 0)
            {
                controlTargetCameraList.ForEach(i =>
                {
                    if (_store.GetState().InformationState.CameraInformationTable.TryGetValue(i, out var panel))
                    {
                        if (panel.FocusFrame.Entity.XPosition != 0 || panel.FocusFrame.Entity.YPosition != 0)
                        {
                            DrawTouchFocusFrame(i, new FocusFrame()
                            {
                                XPosition = panel.FocusFrame.Entity.XPosition,
                                YPosition = panel.FocusFrame.Entity.YPosition,
                                Width = TouchFocusFrameWidth,
                                Height = TouchFocusFrameHeight
                            });
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Draws nothing while the trace configuration dialog is open, or when the tile's
        /// IsTouchFocus is not set. The frame position goes into TargetCoordinate, is converted to
        /// display pixels, and a box of the frame's size is centred on it. A centre at (200, 150)
        /// with a 50 by 50 frame gives a box at (175, 125).
        /// </summary>
        private void DrawTouchFocusFrame(string target, FocusFrame focusframe)
        {
            if (_store.GetState().ApplicationState.IsTraceConfigDialogOpening.Entity == true)
            {
                return;
            }

            var trgt = ImageAreas.SingleOrDefault(i => i.MacAddress == target);
            if (ImageAreas.Count > 0 && trgt?.IsTouchFocus == true)
            {
                trgt?.UpdateTargetCoordinate(focusframe.XPosition, focusframe.YPosition);

                var (x, y, _, _) = trgt.CalculateRectangleCoordinateFromMetaData(trgt?.TargetCoordinate.X ?? 0, trgt?.TargetCoordinate.Y ?? 0 , focusframe.Width ,focusframe.Height, trgt?.ImageDisplayWidth ?? 0, trgt ?.ImageDisplayHeight ?? 0);

                trgt?.TouchFocusFigure.Add(new FocusFigure(x - focusframe.Width/2, y - focusframe.Height / 2, focusframe.Width, focusframe.Height));
                trgt?.StartTouchFocusDraw();
            }
        }

        /// <summary>
        /// Sends stop commands for pan and tilt, zoom, and focus drive, in that order, each with a
        /// None parameter.
        /// </summary>
        private void StopPTZF()
        {

            _store.Dispatch(new PTStopAction() { Parameters = new PtParameters() { PanParameter = PanParameter.None, TiltParameter = TiltParameter.None } });
            _store.Dispatch(new ZoomStopAction() { Parameter = ZoomParameter.None });
            _store.Dispatch(new FocusNearFarStopAction() { Parameter = FocusSpeedParameter.None });

        }

        /// <summary>
        /// Every status, including Off and Standby, maps to an empty string, so the tracking status
        /// label text is always empty.
        /// </summary>
        private string ConvertTrackStatusToString(TrackStatus input)
        {
            return input switch
            {
                TrackStatus.Off => string.Empty,
                TrackStatus.Standby => string.Empty,
                _ => string.Empty
            };
        }

    }
}
