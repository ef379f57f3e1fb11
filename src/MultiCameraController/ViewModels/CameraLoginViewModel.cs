/*
 * Runs a login dialog that sends the entered address and credentials through the same
 * ConnectButtonClickedAction used when adding a camera, then watches the store for the result.
 * StateChanged is attached only between OnDialogOpened and OnDialogClosed, so results are read
 * only while the dialog is open. The dialog closes with OK once a camera whose HostName equals the
 * entered address is added, and shows the message sentence when an error message arrives instead.
 */
using System;
using System.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// カメラログインダイアログのViewModel
    /// 既存の接続処理(ConnectButtonClickedAction)でカメラにログインし、カメラリストに登録されたら閉じる
    /// LUTをカメラへ送るリクエストは無いため、LUTは送らない
    /// </summary>
    public class CameraLoginViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// State管理の中枢
        /// </summary>
        private readonly IStore<State> _store;

        private string _ipAddress = string.Empty;

        private uint _port = Camera.HttpPort;

        private string _userName = string.Empty;

        private string _password = string.Empty;

        private string _errorMessage = string.Empty;

        private DelegateCommand? _loginCommand;

        private DelegateCommand? _cancelCommand;

        /// <summary>
        /// CameraLoginViewModelのコンストラクタ
        /// </summary>
        /// <param name="store">State管理の中枢</param>
        public CameraLoginViewModel(IStore<State> store)
        {
            _store = store;
        }

        public event Action<IDialogResult> RequestClose;

        public string Title => Properties.Resources.cameraLogin;

        /// <summary>
        /// カメラのIPアドレス
        /// </summary>
        public string IPAddress
        {
            get => _ipAddress;
            set => SetProperty(ref _ipAddress, value);
        }

        /// <summary>
        /// ポート
        /// </summary>
        public uint Port
        {
            get => _port;
            set => SetProperty(ref _port, value);
        }

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName
        {
            get => _userName;
            set => SetProperty(ref _userName, value);
        }

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password
        {
            get => _password;
            set => SetProperty(ref _password, value);
        }

        /// <summary>
        /// ログインに失敗した理由
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        /// <summary>
        /// ログインボタンが押されたら呼び出されるコマンド
        /// </summary>
        public DelegateCommand LoginCommand =>
            _loginCommand ?? (_loginCommand = new DelegateCommand(Login, () => !string.IsNullOrEmpty(IPAddress))
                .ObservesProperty(() => IPAddress));

        /// <summary>
        /// キャンセルボタンが押されたら呼び出されるコマンド
        /// </summary>
        public DelegateCommand CancelCommand =>
            _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult(ButtonResult.None))));

        public bool CanCloseDialog() => true;

        /// <summary>
        /// Detaching the handler stops a closed dialog from reacting to later store changes.
        /// </summary>
        public void OnDialogClosed() => _store.StateChanged -= StateChanged;

        public void OnDialogOpened(IDialogParameters parameters) => _store.StateChanged += StateChanged;

        /// <summary>
        /// カメラ追加時の「接続」と同じ処理でログインする
        /// </summary>
        private void Login()
        {
            // Cleared before dispatch so an earlier error is not shown while the new attempt runs.
            ErrorMessage = string.Empty;
            _store.Dispatch(new ConnectButtonClickedAction
            {
                CameraName = IPAddress,
                IPv4Address = IPAddress,
                UserName = UserName,
                Password = Password,
                Port = Port,
            });
        }

        /// <summary>
        /// カメラが登録されたら閉じ、接続できなかったら理由を表示する
        /// </summary>
        private void StateChanged()
        {
            var state = _store.GetState().ApplicationState;
            // All three checks matter: IsChanged limits this to the update that changed the list,
            // Increased ignores removals and edits, and the HostName match ignores cameras added
            // some other way.
            if (state.CameraList.IsChanged && state.CameraList.ChangeType == ChangeType.Increased
                && state.CameraList.Entity.Any(c => c.HostName == IPAddress))
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
            }
            else if (state.Message.IsChanged && state.Message.Entity.MessageType == MessageType.Error)
            {
                ErrorMessage = state.Message.Entity.Sentence;
            }
        }
    }
}
