/*
 * Runs the export dialog: the caller's parameters say which setting groups may be offered, the
 * user ticks groups and picks a file, and the export command dispatches one action carrying the
 * path and all five flags. The write itself is handled outside this view model; OnDialogOpened
 * subscribes to ApplicationState changes, skipping the first emission. StateChanged closes the
 * dialog with OK when DoesExportSuccess is flagged changed, and shows the state's message when
 * that is flagged changed. OnDialogClosed disposes the subscription, so it relies on
 * OnDialogOpened having run.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// エクスポートダイアログ(書き出す設定を選び、保存先のファイルへ書き出す)
    /// </summary>
    public class ExportDialogViewModel : BindableBase, IDialogAware
    {
        private readonly IStore<State> _store;
        /// <summary>
        /// Set once in OnDialogOpened from the caller's parameters; the export command checks only
        /// the DoesSave flags, not these.
        /// </summary>
        private bool _canExportCameraList;
        private bool _canExportUserConfig;
        private bool _canExportApplicationConfig;
        /// <summary>
        /// One flag per saved group; the user-config group is split into three, key assignment,
        /// joystick assignment and pan/tilt direction.
        /// </summary>
        private bool _doesSaveCameraList;
        private bool _doesSaveKeyAssignment;
        private bool _doesSaveJoystickKeyAssignment;
        private bool _doesSavePTDirection;
        private bool _doesSaveApplicationConfig;
        /// <summary>
        /// Empty means no file has been chosen yet, which keeps the export command disabled.
        /// </summary>
        private string _filePath = string.Empty;
        private string _message = string.Empty;
        private DelegateCommand? _onExportButtonClicked;
        private DelegateCommand? _onCancelButtonClicked;
        private IDisposable? _unsubscriber;

        public ExportDialogViewModel(IStore<State> store)
        {
            _store = store;
        }

        public event Action<IDialogResult> RequestClose;

        public string Title => Properties.Resources.export;

        /// <summary>
        /// カメラリストを選べるか
        /// </summary>
        public bool CanExportCameraList
        {
            get => _canExportCameraList;
            set => SetProperty(ref _canExportCameraList, value);
        }

        /// <summary>
        /// ユーザー設定(キーアサイン、ジョイスティック、操作方向)を選べるか
        /// </summary>
        public bool CanExportUserConfig
        {
            get => _canExportUserConfig;
            set => SetProperty(ref _canExportUserConfig, value);
        }

        /// <summary>
        /// アプリケーション設定を選べるか
        /// </summary>
        public bool CanExportApplicationConfig
        {
            get => _canExportApplicationConfig;
            set => SetProperty(ref _canExportApplicationConfig, value);
        }

        public bool DoesSaveCameraList
        {
            get => _doesSaveCameraList;
            set => SetProperty(ref _doesSaveCameraList, value);
        }

        public bool DoesSaveKeyAssignment
        {
            get => _doesSaveKeyAssignment;
            set => SetProperty(ref _doesSaveKeyAssignment, value);
        }

        public bool DoesSaveJoystickKeyAssignment
        {
            get => _doesSaveJoystickKeyAssignment;
            set => SetProperty(ref _doesSaveJoystickKeyAssignment, value);
        }

        public bool DoesSavePTDirection
        {
            get => _doesSavePTDirection;
            set => SetProperty(ref _doesSavePTDirection, value);
        }

        public bool DoesSaveApplicationConfig
        {
            get => _doesSaveApplicationConfig;
            set => SetProperty(ref _doesSaveApplicationConfig, value);
        }

        /// <summary>
        /// 保存先のファイル(ビューが保存ダイアログで選ぶ)
        /// </summary>
        public string FilePath
        {
            get => _filePath;
            set => SetProperty(ref _filePath, value);
        }

        /// <summary>
        /// 書き出せなかったときのメッセージ
        /// </summary>
        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        /// <summary>
        /// 選んだ設定を保存先のファイルへ書き出す(保存先があり、何か選んでいるとき)
        /// </summary>
        public DelegateCommand OnExportButtonClicked =>
            _onExportButtonClicked ?? (_onExportButtonClicked = new DelegateCommand(() =>
                {
                    // The previous error is cleared before dispatch, so a failed earlier attempt's
                    // message does not linger; any new message arrives through StateChanged.
                    Message = string.Empty;
                    // Runs only with a non-empty path and at least one ticked group, e.g. a path
                    // with all five unticked stays disabled; ObservesProperty re-checks this
                    // whenever one of those six properties raises PropertyChanged.
                    _store.Dispatch(new ExportButtonClickedAction
                    {
                        FilePath = FilePath,
                        DoesSaveCameraList = DoesSaveCameraList,
                        DoesSaveKeyAssignment = DoesSaveKeyAssignment,
                        DoesSaveJoystickKeyAssignment = DoesSaveJoystickKeyAssignment,
                        DoesSavePTDirection = DoesSavePTDirection,
                        DoesSaveApplicationConfig = DoesSaveApplicationConfig,
                    });
                },
                () => !string.IsNullOrEmpty(FilePath)
                    && (DoesSaveCameraList || DoesSaveKeyAssignment || DoesSaveJoystickKeyAssignment || DoesSavePTDirection || DoesSaveApplicationConfig))
                .ObservesProperty(() => FilePath)
                .ObservesProperty(() => DoesSaveCameraList)
                .ObservesProperty(() => DoesSaveKeyAssignment)
                .ObservesProperty(() => DoesSaveJoystickKeyAssignment)
                .ObservesProperty(() => DoesSavePTDirection)
                .ObservesProperty(() => DoesSaveApplicationConfig));

        /// <summary>
        /// Closes with an empty result, unlike a successful export, which closes with OK.
        /// </summary>
        public DelegateCommand OnCancelButtonClicked =>
            _onCancelButtonClicked ?? (_onCancelButtonClicked = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult())));

        public bool CanCloseDialog() => true;

        /// <summary>
        /// 開いた画面が書き出せる部分を渡す(選べる部分は最初から選んでおく)
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // For example, the control-settings window passes false, true, false, so only the
            // three user-config groups are offered and start ticked.
            CanExportCameraList = parameters.GetValue<bool>("DoesExportCameraList");
            CanExportUserConfig = parameters.GetValue<bool>("DoesExportUserConfig");
            CanExportApplicationConfig = parameters.GetValue<bool>("DoesExportApplicationConfig");
            // Each group the caller allows starts ticked, and each one it disallows starts
            // unticked.
            DoesSaveCameraList = CanExportCameraList;
            DoesSaveKeyAssignment = CanExportUserConfig;
            DoesSaveJoystickKeyAssignment = CanExportUserConfig;
            DoesSavePTDirection = CanExportUserConfig;
            DoesSaveApplicationConfig = CanExportApplicationConfig;
            // Skip(1) drops the first emission, so a success flag or message left in state from
            // before opening neither closes the dialog nor shows at once.
            _unsubscriber = _store
                .DistinctUntilChanged(state => new { state.ApplicationState })
                .Skip(1)
                .Subscribe(StateChanged);
        }

        public void OnDialogClosed()
        {
            _unsubscriber.Dispose();
        }

        /// <summary>
        /// 書き出せたら閉じる、書き出せなかったらメッセージを出す(開いた後の変化だけを見る)
        /// </summary>
        private void StateChanged(State changed)
        {
            var state = changed.ApplicationState;

            // IsChanged acts as a one-shot signal that the export just succeeded; the dialog
            // closes with OK.
            if (state.DoesExportSuccess.IsChanged)
            {
                RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
            }

            // Checked separately from success, so a message flagged in the same change is still
            // copied even when the dialog is closing.
            if (state.Message.IsChanged)
            {
                Message = state.Message.Entity.Sentence;
            }
        }
    }
}
