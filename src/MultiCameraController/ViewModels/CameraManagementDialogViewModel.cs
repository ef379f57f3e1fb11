/*
 * Backs the camera management dialog: a sortable list of registered cameras plus input fields used
 * to add, edit or delete cameras through store actions. While open it subscribes to
 * ApplicationState changes, rebuilding the list when the camera list or sort setting changes and
 * showing any new message. Selecting a row copies that camera's stored settings into the input
 * fields, and each rebuild keeps the selection by MAC address. Closing disposes the subscription,
 * dispatches a closed action and publishes CameraManagementDialogEvent through the event
 * aggregator.
 */
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// カメラ管理ダイアログ(登録済みカメラの一覧、追加、編集、削除、並べ替え)
    /// </summary>
    public class CameraManagementDialogViewModel : BindableBase, IDialogAware
    {
        private readonly IStore<State> _store;
        private readonly IEventAggregator _eventAggregator;
        private ObservableCollection<ObservableCamera> _cameras = new ObservableCollection<ObservableCamera>();
        private ObservableCamera? _selectedCamera;
        private string _cameraName = string.Empty;
        private string _iPv4Address = string.Empty;
        private string _userName = string.Empty;
        private string _password = string.Empty;
        private bool _isSSL;
        private uint _port = Camera.HttpPort;
        private bool _isGuest;
        private string _message = string.Empty;
        private DelegateCommand? _onConnectButtonClicked;
        private DelegateCommand? _onEditButtonClicked;
        private DelegateCommand? _onDeleteButtonClicked;
        private DelegateCommand<ListSortInfomation>? _onSortChanged;
        private DelegateCommand? _onCloseButtonClicked;
        /// <summary>
        /// Holds the store subscription made in OnDialogOpened until OnDialogClosed disposes it.
        /// </summary>
        private IDisposable? _unsubscriber;

        public CameraManagementDialogViewModel(IStore<State> store, IEventAggregator eventAggregator)
        {
            _store = store;
            _eventAggregator = eventAggregator;
        }

        public event Action<IDialogResult> RequestClose;

        public string Title => Properties.Resources.cameraManagementTitle;

        /// <summary>
        /// 登録済みカメラ(並べ替え済み)
        /// </summary>
        public ObservableCollection<ObservableCamera> Cameras
        {
            get => _cameras;
            set => SetProperty(ref _cameras, value);
        }

        /// <summary>
        /// 選択中のカメラ(選ぶと入力欄にそのカメラの登録内容が入る)
        /// </summary>
        public ObservableCamera? SelectedCamera
        {
            get => _selectedCamera;
            set
            {
                // SetProperty returns false for the same object, so reselecting the current row
                // keeps edits in the fields; a null selection also leaves the fields as they are.
                if (SetProperty(ref _selectedCamera, value) && value != null)
                {
                    // Single expects exactly one stored camera with this MAC address and throws
                    // otherwise.
                    var camera = _store.GetState().ApplicationState.CameraList.Entity.Single(c => c.MacAddress == value.MacAddress);
                    CameraName = camera.CameraName;
                    IPv4Address = camera.HostName;
                    UserName = camera.UserName;
                    Password = camera.Password;
                    // IsSSL is assigned before Port because a change of IsSSL resets Port to a
                    // standard port; the reverse order would lose the camera's stored port.
                    IsSSL = camera.IsSsl;
                    Port = camera.PortNo;
                    IsGuest = camera.IsGuest;
                }
            }
        }

        public string CameraName
        {
            get => _cameraName;
            set => SetProperty(ref _cameraName, value);
        }

        public string IPv4Address
        {
            get => _iPv4Address;
            set => SetProperty(ref _iPv4Address, value);
        }

        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        /// <summary>
        /// SSL通信(切り替えるとポートをHTTP/HTTPSの標準ポートにする)
        /// </summary>
        public bool IsSSL
        {
            get => _isSSL;
            set
            {
                // Only an actual change resets Port, so assigning the current value keeps a custom
                // port; on sets HttpsPort, off sets HttpPort.
                if (SetProperty(ref _isSSL, value))
                {
                    Port = value ? Camera.HttpsPort : Camera.HttpPort;
                }
            }
        }

        public uint Port
        {
            get => _port;
            set => SetProperty(ref _port, value);
        }

        public bool IsGuest
        {
            get => _isGuest;
            set => SetProperty(ref _isGuest, value);
        }

        /// <summary>
        /// 接続に失敗したときのメッセージ
        /// </summary>
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// 入力内容でカメラを追加する(アドレスが入っていて、登録台数が上限未満のとき)
        /// </summary>
        public DelegateCommand OnConnectButtonClicked =>
            _onConnectButtonClicked ?? (_onConnectButtonClicked = new DelegateCommand(() =>
                {
                    Message = string.Empty;
                    _store.Dispatch(new ConnectButtonClickedAction
                    {
                        CameraName = CameraName,
                        IPv4Address = IPv4Address,
                        UserName = UserName,
                        Password = Password,
                        IsSSL = IsSSL,
                        Port = Port,
                        IsGuest = IsGuest,
                    });
                },
                () => !string.IsNullOrEmpty(IPv4Address) && Cameras.Count < Camera.MaxCameraCount)
                .ObservesProperty(() => IPv4Address)
                .ObservesProperty(() => Cameras));

        /// <summary>
        /// 選択中のカメラの登録内容を入力内容に変える
        /// </summary>
        public DelegateCommand OnEditButtonClicked =>
            _onEditButtonClicked ?? (_onEditButtonClicked = new DelegateCommand(() =>
                {
                    Message = string.Empty;
                    _store.Dispatch(new EditDialogConnectButtonClickedAction
                    {
                        CameraName = CameraName,
                        IPv4Address = IPv4Address,
                        UserName = UserName,
                        Password = Password,
                        IsSSL = IsSSL,
                        Port = Port,
                        IsGuest = IsGuest,
                        MacAddress = SelectedCamera.MacAddress,
                        PtSpeedMode = _store.GetState().ApplicationState.CameraList.Entity.Single(c => c.MacAddress == SelectedCamera.MacAddress).PtSpeedControlMode,
                    });
                },
                () => SelectedCamera != null && !string.IsNullOrEmpty(IPv4Address))
                .ObservesProperty(() => SelectedCamera)
                .ObservesProperty(() => IPv4Address));

        /// <summary>
        /// 選択中のカメラを削除する
        /// </summary>
        public DelegateCommand OnDeleteButtonClicked =>
            _onDeleteButtonClicked ?? (_onDeleteButtonClicked = new DelegateCommand(() =>
                    _store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = SelectedCamera.MacAddress }),
                    () => SelectedCamera != null)
                .ObservesProperty(() => SelectedCamera));

        /// <summary>
        /// 列見出しのクリックで並び順を変える(DataGridSortingBehavior)
        /// </summary>
        public DelegateCommand<ListSortInfomation> OnSortChanged =>
            _onSortChanged ?? (_onSortChanged = new DelegateCommand<ListSortInfomation>(sort =>
                _store.Dispatch(new CameraManagementListSortChangedAction { ListSortInfomation = sort })));

        public DelegateCommand OnCloseButtonClicked =>
            _onCloseButtonClicked ?? (_onCloseButtonClicked = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult())));

        public bool CanCloseDialog() => true;

        /// <summary>
        /// 状態はカメラ一覧(CameraListViewModel)の後に受け取る(追加されたカメラの情報ができてから一覧にする)。開いた後の変化だけを見る。
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // The list is filled from the current state first, so the subscription only has to
            // handle later changes.
            UpdateCameras();
            _unsubscriber = _store
                .DistinctUntilChanged(state => new { state.ApplicationState })
                .Skip(1)
                .Subscribe(StateChanged);
        }

        public void OnDialogClosed()
        {
            // Disposing first keeps the closed action's own state change from reaching this
            // dialog's StateChanged.
            _unsubscriber.Dispose();
            _store.Dispatch(new CameraManagementDialogClosedAction());
            _eventAggregator.GetEvent<PubSubEvent<CameraManagementDialogEvent>>().Publish(new CameraManagementDialogEvent());
        }

        private void StateChanged(State changed)
        {
            var state = changed.ApplicationState;

            // Either change rebuilds the whole collection; other ApplicationState changes leave it
            // alone.
            if (state.CameraList.IsChanged || state.CameraManagementListSort.IsChanged)
            {
                UpdateCameras();
            }

            if (state.Message.IsChanged)
            {
                // Any message type is shown, unlike the login dialog, which reacts only to errors.
                Message = state.Message.Entity.Sentence;
            }
        }

        /// <summary>
        /// カメラリストを保存されている並び順で一覧にする(選択中のカメラは選択したまま)
        /// </summary>
        private void UpdateCameras()
        {
            var state = _store.GetState().ApplicationState;
            var sort = state.CameraManagementListSort.Entity;
            var selectedMacAddress = SelectedCamera?.MacAddress;

            // Each rebuild wraps cameras in new ObservableCamera objects, so the selection has to
            // be restored by MAC address rather than by reference.
            var cameras = state.CameraList.Entity.Select(c => new ObservableCamera(c, _store)).ToList();
            if (sort.SortPath != null)
            {
                // SortPath names an ObservableCamera property read by reflection; e.g.
                // "CameraName" with Descending orders rows by that value from high to low, and a
                // null path keeps store order.
                var property = typeof(ObservableCamera).GetProperty(sort.SortPath);
                cameras = (sort.SortDirection == System.ComponentModel.ListSortDirection.Ascending
                    ? cameras.OrderBy(c => property.GetValue(c))
                    : cameras.OrderByDescending(c => property.GetValue(c))).ToList();
            }

            Cameras = new ObservableCollection<ObservableCamera>(cameras);
            // The field is set directly to bypass the setter, which would reload the input fields
            // and discard unsaved edits; a removed camera leaves the selection null.
            _selectedCamera = Cameras.FirstOrDefault(c => c.MacAddress == selectedMacAddress);
            RaisePropertyChanged(nameof(SelectedCamera));
        }
    }
}
