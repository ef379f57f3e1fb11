/*
 * Keeps a list of camera tiles in step with a Redux-style store and sends user actions back to it
 * as dispatched actions. Two subscriptions split the work: changes to ApplicationState update the
 * camera list and the group selection, and changes to VideoState add, refresh or blank tile
 * images. Each change is handled by its ChangeType flag. A per-camera countdown, guarded by a
 * lock, limits how often fetched frames replace a thumbnail. CanChangeCameraSelection is switched
 * off around changes that move the selection in code, so those changes are not sent back to the
 * store as user selections.
 */
using Prism.Commands;
using Prism.Mvvm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Redux;
using MultiCameraController.Actions;
using System.Reactive.Linq;
using MultiCameraController.Models.States;
using ChangeType = MultiCameraController.Models.States.ChangeType;
using MultiCameraController.Interactions;

namespace MultiCameraController.ViewModels
{
    public class CameraListViewModel : BindableBase
    {
        /// <summary>
        /// Asks the view to select the tiles that match the cameras of the selected group;
        /// SelectCamera raises it with no callback.
        /// </summary>
        public InteractionRequest SelectedRequest { get; } = new();

        public CameraListViewModel(IStore<MultiCameraController.Models.States.State> store)
        {
            _store = store;

            // The key is an anonymous type that compares by member equality, so StateChanged runs
            // only when ApplicationState is not equal to the one seen before. VideoState changes
            // go to the separate subscription below. Both subscriptions are discarded, so they
            // last as long as the store.
            _ = _store
                .DistinctUntilChanged(state => new { state.ApplicationState })
                .Subscribe(_ => StateChanged());

            _ = _store
                .DistinctUntilChanged(state => new { state.VideoState })
                .Subscribe(_ => VideoStateChanged());
        }

        private bool _isEnable = true;
        public bool IsEnable
        {
            get => _isEnable;
            set => SetProperty(ref _isEnable, value);
        }

        private ObservableCollection<ObservableCandidate> _candidateList = new();
        public ObservableCollection<ObservableCandidate> CandidateList
        {
            get => _candidateList;
            set => SetProperty(ref _candidateList, value);
        }

        private DelegateCommand<string>? _onSettingClicked;
        public DelegateCommand<string> OnSettingClicked =>
            _onSettingClicked ?? (_onSettingClicked = new DelegateCommand<string>(host =>
                _store.Dispatch(new SettingPageLinkClickedAction { MacAddress = host })));

        private DelegateCommand<IList>? _onSelectionChanged;
        /// <summary>
        /// Enabled only while CanChangeCameraSelection is true, and ObservesProperty re-evaluates
        /// that whenever the property changes. Selections made in code while the flag is false are
        /// therefore not dispatched back as user changes.
        /// </summary>
        public DelegateCommand<IList> OnSelectionChanged =>
            _onSelectionChanged ?? (_onSelectionChanged = new DelegateCommand<IList>(ChangeCameraSelection, _ => CanChangeCameraSelection)
                .ObservesProperty(() => CanChangeCameraSelection));

        private DelegateCommand? _onSelectControlAllCameras;
        public DelegateCommand OnSelectControlAllCameras =>
            _onSelectControlAllCameras ?? (_onSelectControlAllCameras = new DelegateCommand(() =>
            {
                var i = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.Order >=0).Select(g => g.MacAddress);

                var c = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.State == CameraState.Connectable && c.IsControlEnabled).Select(g => g.MacAddress).ToList();

                var targetMacAddresses = new List<string>();

                foreach (var camera in c)
                {
                    if (i.Any(c => c == camera))
                    {
                        targetMacAddresses.Add(camera);
                    }
                }

                // The action is created with no properties set.
                _store.Dispatch(new AllControlCameraSelectionSelectedAction());
            }));

        private readonly IStore<MultiCameraController.Models.States.State> _store;

        /// <summary>
        /// Set to false only for the length of a selection or collection change made in code, then
        /// set back to true right after.
        /// </summary>
        private bool _canChangeCameraSelection = true;
        public bool CanChangeCameraSelection
        {
            get => _canChangeCameraSelection;
            private set => SetProperty(ref _canChangeCameraSelection, value);
        }

        /// <summary>
        /// Given to every candidate as its Reconnect delegate. The reconnect request is dispatched
        /// before the focus-support check for the same MAC address.
        /// </summary>
        private void Reconnect(string host)
        {
            _store.Dispatch(new ReconnectClickedAction { MacAddress = host });
            _store.Dispatch(new IsSupportFocusCheckAction { MacAddress = host });
        }

        private void ChangeCameraSelection(IList list)
        {
            // Replaces the monitored selection with every item the view reports as selected, in
            // the view's order. The list is expected to hold only ObservableCandidate items, since
            // Cast throws on anything else.
            _store.Dispatch(new SelectionMonitoredListChangedAction
            {
                SelectedMacAddresses = list.Cast<ObservableCandidate>().Select(c => c.MacAddress).ToList()
            });
        }

        /// <summary>
        /// Guards _imageStateList. Every helper below takes this lock, including the ones that
        /// replace the list with a new one.
        /// </summary>
        private readonly object _stateLock = new();

        /// <summary>
        /// Holds one frame countdown per MAC address. When a camera's countdown reaches zero,
        /// ApplyFetchedImage pushes its image to the tile.
        /// </summary>
        private List<ImageState> _imageStateList = new();

        public class ImageState
        {
            public string MacAddress { get; set; }
            public int Count { get; set; }
        }

        /// <summary>
        /// Expects an entry for mac to exist already. ApplyAddedCamera or InitilizeStateList create
        /// these entries.
        /// </summary>
        private int GetCount(string mac)
        {
            lock (_stateLock)
            {
                return _imageStateList.SingleOrDefault(s => s.MacAddress == mac).Count;
            }
        }

        /// <summary>
        /// Changes the existing entry in place. A MAC address with no entry is ignored and nothing
        /// is added.
        /// </summary>
        private void UpdateState(string mac, int count)
        {
            lock (_stateLock)
            {
                var state = _imageStateList.SingleOrDefault(s => s.MacAddress == mac);

                if (state != null)
                {
                    state.Count = count;
                }
            }
        }

        /// <summary>
        /// Entries whose MAC address is listed are replaced by new objects with Count 1, so the
        /// next fetched frame for that camera updates its tile at once. Listed MAC addresses with
        /// no entry are not added.
        /// </summary>
        private void ResetStateList(IEnumerable<string> predicate)
        {
            lock (_stateLock)
            {
                _imageStateList = _imageStateList.Select(s =>
                {
                    return predicate.Any(f => f == s.MacAddress) ? new ImageState { MacAddress = s.MacAddress, Count = 1 } : s;
                }).ToList();
            }
        }

        /// <summary>
        /// Keeps only the entries whose MAC address is still listed. Order is kept.
        /// </summary>
        private void ShrinkStateList(IEnumerable<string> predicate)
        {
            lock (_stateLock)
            {
                _imageStateList = _imageStateList.Where(s => predicate.Any(f => f == s.MacAddress)).ToList();
            }
        }

        private void AddState(string mac, int count)
        {
            lock (_stateLock)
            {
                _imageStateList.Add(new ImageState { MacAddress = mac, Count = count });
            }
        }

        /// <summary>
        /// Drops every earlier entry and starts each listed host at Count 1.
        /// </summary>
        private void InitilizeStateList(IEnumerable<string> hosts)
        {
            lock (_stateLock)
            {
                _imageStateList = hosts.Select(h => new ImageState { MacAddress = h, Count = 1 }).ToList();
            }
        }

        private bool StateListContains(string host)
        {
            lock (_stateLock)
            {
                return _imageStateList.Any(s => host == s.MacAddress);
            }
        }

        /// <summary>
        /// Camera-list changes are handled before group changes, so the selection step works on
        /// tiles that are already up to date.
        /// </summary>
        private void StateChanged()
        {
            var state = _store.GetState();

            if (state.ApplicationState.CameraList.IsChanged)
            {
                ApplyChangeCameraList(state.ApplicationState.CameraList);
            }

            if (state.ApplicationState.GroupList.IsChanged)
            {
                CanChangeCameraSelection = false;

                SelectCamera();

                CanChangeCameraSelection = true;
            }
        }

        /// <summary>
        /// Initial and OrderChanged need no tile work here. Any ChangeType value not listed in the
        /// switch throws.
        /// </summary>
        private void ApplyChangeCameraList(DetectChanged<List<MultiCameraController.Models.States.Camera>> cameraList)
        {
            switch (cameraList.ChangeType)
            {
                case ChangeType.Increased:
                    ApplyAddedCamera(cameraList.Entity);
                    return;
                case ChangeType.Decreased:
                    // Removing a tile from the bound collection can change the view's selection,
                    // so the selection command is disabled while that happens.
                    CanChangeCameraSelection = false;

                    ApplyDeletedCamera(cameraList.Entity);

                    CanChangeCameraSelection = true;

                    return;
                case ChangeType.Restored:
                    ApplyRestoredCamera(cameraList.Entity);

                    IsFocusGuideSupportRestoredCamera(cameraList.Entity);

                    return;
                case ChangeType.ValueChanged:
                    ApplyReconnectedCamera(cameraList.Entity);

                    ApplyChangeCameraName(cameraList.Entity);

                    ApplyChangeIsSupportSettingButton(cameraList.Entity);

                    return;
                case ChangeType.Initial:
                case ChangeType.OrderChanged:
                    return;
                default:
                    throw new Exception($"Impossible type {cameraList.ChangeType}");
            }
        }

        /// <summary>
        /// Takes the first camera that has no countdown entry yet, and expects one to exist. Its
        /// count starts at 1, so the first Blank image for it reaches zero and becomes a new tile
        /// through AddCandidate.
        /// </summary>
        private void ApplyAddedCamera(List<MultiCameraController.Models.States.Camera> cameraList)
        {
            var added = cameraList.Find(c => !StateListContains(c.MacAddress));

            AddState(added.MacAddress, 1);

            _store.Dispatch(new CameraAddedAction
            {
                MacAddress = added.MacAddress,
                CameraName = added.CameraName
            });
        }

        private void ApplyRestoredCamera(List<MultiCameraController.Models.States.Camera> cameraList)
        {
            var hosts = cameraList.Select(c => c.MacAddress);

            InitilizeStateList(hosts);

            var restoredVideo = cameraList
                .Select(c => new RestoredVideo
                {
                    CameraName = c.CameraName,
                    MacAddress = c.MacAddress,
                })
                .ToList();

            // 映像が取得できた時はImageInitializedActionをdispatchするので少し機能が重複している気がする 
            _store.Dispatch(new CameraListRestoredAction { RestoredVideo = restoredVideo });
        }

        /// <summary>
        /// Sends one focus-support check per restored camera, in list order.
        /// </summary>
        private void IsFocusGuideSupportRestoredCamera(List<MultiCameraController.Models.States.Camera> cameraList)
        {
            cameraList.ForEach(c => _store.Dispatch(
                new IsSupportFocusCheckAction
                {
                    MacAddress = c.MacAddress,
                }));
        }

        /// <summary>
        /// Looks for connectable cameras whose tile still shows Unconnected. When several match,
        /// targetMacAddress keeps the last match in camera-list order, so at most one
        /// ReconnectedCameraAction is sent per change.
        /// </summary>
        private void ApplyReconnectedCamera(List<MultiCameraController.Models.States.Camera> cameraList)
        {
            var connectableCameraList = cameraList
                .Where(c => c.State == CameraState.Connectable)
                .ToList();

            var targetCandidateList = CandidateList
                .Where(c => c.VideoStatus == VideoStatus.Unconnected)
                .ToList();

            var targetMacAddress = string.Empty;

            foreach (var item in connectableCameraList)
            {
                targetMacAddress = targetCandidateList.SingleOrDefault(r => r.MacAddress == item.MacAddress)?.MacAddress ?? targetMacAddress;
            }

            if (!string.IsNullOrEmpty(targetMacAddress))
            {
                _store.Dispatch(new ReconnectedCameraAction
                {
                    MacAddress = targetMacAddress,
                });
            }
        }

        private void ApplyChangeCameraName(List<MultiCameraController.Models.States.Camera> cameraList)
        {
            // The Select lambda changes each candidate in place, and ToList is what makes it run.
            // A candidate with no matching camera gets a null name.
            var cl = CandidateList.Select(i =>
            {
                i.CameraName = cameraList.SingleOrDefault(c => c.MacAddress == i.MacAddress)?.CameraName;

                return i;
            }).ToList();
        }

        private void ApplyChangeIsSupportSettingButton(List<MultiCameraController.Models.States.Camera> cameraList)
        {

            var cl = CandidateList.Select(i =>
            {
                // False when no camera has this candidate's MAC address. Otherwise it copies that
                // camera's CanUseSettingWebApp.
                i.IsSupportSettingApp = cameraList.SingleOrDefault(c => c.MacAddress == i.MacAddress) is { } ? cameraList.Single(c => c.MacAddress == i.MacAddress).CanUseSettingWebApp : false;

                return i;
            }).ToList();
        }

        /// <summary>
        /// Expects exactly one countdown entry to have no camera left, and Single throws otherwise.
        /// The entry is found before the shrink step removes it, and then the tile with the same
        /// MAC address is removed.
        /// </summary>
        private void ApplyDeletedCamera(List<MultiCameraController.Models.States.Camera> cameraList)
        {
            var deleted = _imageStateList
                .Single(s => !cameraList.Any(c => s.MacAddress == c.MacAddress))
                .MacAddress;

            ShrinkStateList(cameraList.Select(c => c.MacAddress));

            _candidateList.Remove(_candidateList.First(c => c.MacAddress == deleted));
        }

        private void VideoStateChanged()
        {
            var state = _store.GetState();

            if (state.VideoState.ImageList.IsChanged)
            {
                // ChangeType values not listed in this switch leave the tiles unchanged.
                switch (state.VideoState.ImageList.ChangeType)
                {
                    case ChangeType.Increased:
                        ApplyFetchedImage(state.VideoState.ImageList.Entity, FetchState.Blank, AddCandidate, true);
                        break;

                    case ChangeType.Restored:
                        RestoreImageList(state.VideoState.ImageList.Entity);
                        break;

                    case ChangeType.Video:
                        ApplyFetchedImage(state.VideoState.ImageList.Entity, FetchState.Fetched, UpdateImage, false);
                        break;

                    case ChangeType.ValueChanged:
                        // Each pass handles only the videos in one FetchState, so a video is
                        // matched by at most one of these five calls.
                        ApplyUnconnectedImage(state.VideoState.ImageList.Entity);

                        ApplyStandbyImage(state.VideoState.ImageList.Entity);

                        ApplySwitchStandbyImage(state.VideoState.ImageList.Entity);

                        ApplySwitchIdleImage(state.VideoState.ImageList.Entity);

                        ApplyConnectingImage(state.VideoState.ImageList.Entity);
                        break;

                    case ChangeType.Initial:
                        ApplyClearedCameraList();
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds the whole collection with every tile shown as Unconnected and no live stream.
        /// Selection is then applied again, and the store is told which images were set up.
        /// </summary>
        private void RestoreImageList(List<Video> videos)
        {
            CandidateList = new ObservableCollection<ObservableCandidate>
            (
                videos.Select(s => new ObservableCandidate
                {
                    MacAddress = s.MacAddress,
                    Image = s.Image,
                    VideoStatus = VideoStatus.Unconnected,
                    Reconnect = Reconnect,
                    CameraName = s.CameraName,
                }));

            CanChangeCameraSelection = false;

            SelectCamera();

            CanChangeCameraSelection = true;

            _store.Dispatch(new ImageListInitializedAction() { MacAddresses = videos.Select(v => v.MacAddress) });
        }

        /// <summary>
        /// Returning 300 restarts the countdown. For example, after an update the stored count is
        /// 300, each following Fetched frame lowers it by one, and the 300th frame brings it to 0
        /// and updates the tile again.
        /// </summary>
        private int UpdateImage(string host, System.Windows.Media.Imaging.BitmapImage image, string cameraName)
        {
            var target = CandidateList.First(c => c.MacAddress == host);

            target.Image = image;
            target.VideoStatus = VideoStatus.Video;

            return 300;
        }

        /// <summary>
        /// Returning 1 stores a count of 1 after the tile is added, so the next frame for this
        /// camera updates it right away.
        /// </summary>
        private int AddCandidate(string host, System.Windows.Media.Imaging.BitmapImage image, string cameraName)
        {
            CandidateList.Add(new ObservableCandidate { MacAddress = host, Image = image, VideoStatus = VideoStatus.Video, Reconnect = Reconnect, CameraName = cameraName });

            return 1;
        }

        /// <summary>
        /// Used for two cases: Blank images with AddCandidate and action firing, and Fetched images
        /// with UpdateImage. The reflector's return value becomes the new countdown.
        /// </summary>
        private void ApplyFetchedImage(List<Video> videos, FetchState targetState, Func<string, System.Windows.Media.Imaging.BitmapImage, string, int> reflector, bool doesFireAction)
        {
            videos
                .Where(v => v.State == targetState)
                .ToList()
                .ForEach(video =>
            {
                if (video != null)
                {
                    var count = GetCount(video.MacAddress);

                    // For example, a fresh or reset entry holds 1. This frame lowers it to 0, so
                    // the reflector runs and its result is stored instead of 0.
                    count--;

                    if (count == 0)
                    {
                        count = reflector(video.MacAddress, video.Image, video.CameraName);

                        _store.Dispatch(new ThumbnailUpdatedAction { MacAddress = video.MacAddress });

                        // Reads the state again after the thumbnail dispatch, and expects the
                        // camera to still be in the camera list. Connectable is confirmed only if
                        // the store does not already have it.
                        var target = _store.GetState().ApplicationState.CameraList.Entity.Single(c => c.MacAddress == video.MacAddress);

                        if (target.State != CameraState.Connectable)
                        {
                            _store.Dispatch(new CameraStateConfirmedAction()
                            {
                                MacAddress = video.MacAddress,
                                State = CameraState.Connectable
                            });
                        }
                    }

                    UpdateState(video.MacAddress, count);

                    // On the Increased path this is sent for every Blank video, whether or not the
                    // countdown reached zero.
                    if (doesFireAction == true)
                    {
                        _store.Dispatch(new ImageInitializedAction { MacAddress = video.MacAddress });
                    }
                }
            });
        }

        /// <summary>
        /// Clears the image of each matching tile, and sets the camera to Unconnectable in the
        /// store only when it is not already in that state. Every matched camera's countdown then
        /// returns to 1.
        /// </summary>
        private void ApplyUnconnectedImage(List<Video> videos)
        {
            var targets = videos.Where(v => v.State == FetchState.Unconnected);

            CandidateList
                .Where(c => targets.Any(t => c.MacAddress == t.MacAddress))
                .ToList()
                .ForEach(c =>
                {
                    c.Image = null;
                    c.VideoStatus = VideoStatus.Unconnected;

                    var target = _store.GetState().ApplicationState.CameraList.Entity.Single(cl => cl.MacAddress == c.MacAddress);

                    if (target.State != CameraState.Unconnectable)
                    {
                        _store.Dispatch(new CameraStateConfirmedAction()
                        {
                            MacAddress = c.MacAddress,
                            State = CameraState.Unconnectable
                        });
                    }
                });

            ResetStateList(targets.Select(v => v.MacAddress));
        }

        /// <summary>
        /// Follows the same steps as the Unconnected pass, using the Standby status and camera
        /// state.
        /// </summary>
        private void ApplyStandbyImage(List<Video> videos)
        {
            var targets = videos.Where(v => v.State == FetchState.Standby);

            CandidateList
                .Where(c => targets.Any(t => c.MacAddress == t.MacAddress))
                .ToList()
                .ForEach(c =>
                {
                    c.Image = null;
                    c.VideoStatus = VideoStatus.Standby;

                    var target = _store.GetState().ApplicationState.CameraList.Entity.Single(cl => cl.MacAddress == c.MacAddress);

                    if (target.State != CameraState.Standby)
                    {
                        _store.Dispatch(new CameraStateConfirmedAction()
                        {
                            MacAddress = c.MacAddress,
                            State = CameraState.Standby
                        });
                    }
                });

            ResetStateList(targets.Select(v => v.MacAddress));
        }

        /// <summary>
        /// Follows the same steps as the Unconnected pass, using SwitchStandby for both the tile
        /// status and the confirmed camera state.
        /// </summary>
        private void ApplySwitchStandbyImage(List<Video> videos)
        {
            var targets = videos.Where(v => v.State == FetchState.SwitchStandby);

            CandidateList
                .Where(c => targets.Any(t => c.MacAddress == t.MacAddress))
                .ToList()
                .ForEach(c =>
                {
                    c.Image = null;
                    c.VideoStatus = VideoStatus.SwitchStandby;

                    var target = _store.GetState().ApplicationState.CameraList.Entity.Single(cl => cl.MacAddress == c.MacAddress);

                    if (target.State != CameraState.SwitchStandby)
                    {
                        _store.Dispatch(new CameraStateConfirmedAction()
                        {
                            MacAddress = c.MacAddress,
                            State = CameraState.SwitchStandby
                        });
                    }
                });

            ResetStateList(targets.Select(v => v.MacAddress));
        }

        private void ApplySwitchIdleImage(List<Video> videos)
        {
            // Videos in SwitchIdle have their tiles cleared, and the store is asked to confirm
            // SwitchIdle when its camera is in another state.
            var targets = videos.Where(v => v.State == FetchState.SwitchIdle);

            CandidateList
                .Where(c => targets.Any(t => c.MacAddress == t.MacAddress))
                .ToList()
                .ForEach(c =>
                {
                    c.Image = null;
                    c.VideoStatus = VideoStatus.SwitchStandby;

                    var target = _store.GetState().ApplicationState.CameraList.Entity.Single(cl => cl.MacAddress == c.MacAddress);

                    if (target.State != CameraState.SwitchIdle)
                    {
                        _store.Dispatch(new CameraStateConfirmedAction()
                        {
                            MacAddress = c.MacAddress,
                            State = CameraState.SwitchIdle
                        });
                    }
                });

            ResetStateList(targets.Select(v => v.MacAddress));
        }

        /// <summary>
        /// Unlike the other passes, this one only changes the tile and the countdown, and
        /// dispatches no camera-state confirmation.
        /// </summary>
        private void ApplyConnectingImage(List<Video> videos)
        {
            var targets = videos.Where(v => v.State == FetchState.Connecting);

            CandidateList
                .Where(c => targets.Any(t => c.MacAddress == t.MacAddress))
                .ToList()
                .ForEach(c =>
                {
                    c.Image = null;
                    c.VideoStatus = VideoStatus.Connecting;
                });

            ResetStateList(targets.Select(v => v.MacAddress));
        }

        /// <summary>
        /// Swapping in a new collection can clear the view's selection, so the selection command is
        /// disabled during the swap.
        /// </summary>
        private void ApplyClearedCameraList()
        {
            CanChangeCameraSelection = false;

            CandidateList = new ObservableCollection<ObservableCandidate>();

            CanChangeCameraSelection = true;
        }

        private void SelectCamera()
        {
            var selectedCameraList = GetSelectedCameraList();

            // The predicate builder pairs each store camera with the tile that has the same MAC
            // address. The view uses it to find which items to select.
            SelectedRequest.Raise(
                new SelectItemNotification<Models.States.Camera, ObservableCandidate>
                {
                    FollowTarget = selectedCameraList,
                    FindingPredicateCreator = area => viewSource => area.MacAddress == viewSource.MacAddress
                }, null);
        }

        /// <summary>
        /// Expects exactly one selected group. Its cameras with a negative Order are left out, and
        /// the result keeps the order of the store's camera list, not the group's order.
        /// </summary>
        private List<Models.States.Camera> GetSelectedCameraList()
        {
            var selectedMacAddresses = _store.GetState().ApplicationState.GroupList.Entity.Single(gl => gl.IsSelected).GroupCameraList.Where(gc => gc.Order >= 0).Select(gc => gc.MacAddress).ToList();

            return _store.GetState().ApplicationState.CameraList.Entity.Where(c => selectedMacAddresses.Contains(c.MacAddress)).ToList();
        }
    }
}
