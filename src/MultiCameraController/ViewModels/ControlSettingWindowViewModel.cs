/*
 * Backs the control-settings dialog, where each bound setting reads from the store's
 * ApplicationState and writes by dispatching an action, so the view shows a new value only after
 * the reducer has stored it. OnDialogOpened dispatches an opening action, copies the joystick
 * assignment list and subscribes to ApplicationState changes. On each change, StateChanged
 * re-raises PropertyChanged for the state-backed properties and re-copies the assignment list when
 * its IsChanged flag is set. OnDialogClosed disposes that subscription, dispatches the closing and
 * closed actions, then publishes a ControlSettingWindowEvent. Export opens the export dialog
 * offering only the user-config groups, and import dispatches the path of the chosen JSON file.
 */
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Interactions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 操作設定ウィンドウ(キーアサインはKeyAssignmentViewModel、ジョイスティック、操作方向、表示、エクスポート/インポート)
    /// </summary>
    public class ControlSettingWindowViewModel : BindableBase, IDialogAware
    {
        private readonly IStore<State> _store;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDialogService _dialogService;
        private readonly ICommonFileDialogService _commonFileDialogService;
        /// <summary>
        /// Bound copy of the joystick assignments that the grid edits; UpdateJoystickKeyAssignments
        /// replaces it wholesale instead of editing it item by item.
        /// </summary>
        private ObservableCollection<FunctionJoystickKeyAssignment> _joystickKeyAssignments = new ObservableCollection<FunctionJoystickKeyAssignment>();
        /// <summary>
        /// Each command is created on the first read of its property and cached here, so the view
        /// gets the same instance on every later read.
        /// </summary>
        private DelegateCommand<FunctionJoystickKeyAssignment>? _onJoystickKeyAssignmentChanged;
        private DelegateCommand? _onJoystickKeyAssignmentInitializeClicked;
        private DelegateCommand? _onExportButtonClicked;
        private DelegateCommand? _onImportButtonClicked;
        private DelegateCommand? _onCloseButtonClicked;
        /// <summary>
        /// Set in OnDialogOpened and disposed in OnDialogClosed, so the dialog has to be opened
        /// before it is closed.
        /// </summary>
        private IDisposable? _unsubscriber;

        public ControlSettingWindowViewModel(IStore<State> store, IEventAggregator eventAggregator, IDialogService dialogService, ICommonFileDialogService commonFileDialogService)
        {
            _store = store;
            _eventAggregator = eventAggregator;
            _dialogService = dialogService;
            _commonFileDialogService = commonFileDialogService;
        }

        public event Action<IDialogResult> RequestClose;

        public string Title => Properties.Resources.controlSettingTitle;

        /// <summary>
        /// Reads the store's current state on every access, so each getter returns what the
        /// reducers last stored and nothing is cached here.
        /// </summary>
        private ApplicationState AppState => _store.GetState().ApplicationState;

        #region 操作方向

        /// <summary>
        /// The setter writes no field: it dispatches an action, and the checkbox shows the new
        /// value only when StateChanged raises PropertyChanged after the reducer has updated the
        /// direction.
        /// </summary>
        public bool IsButtonPanDirectionForward
        {
            get => AppState.IsButtonPanDirectionForward.Entity;
            set => _store.Dispatch(new ButtonPanDirectionChangedAction { IsDirectionForward = value });
        }

        public bool IsButtonTiltDirectionForward
        {
            get => AppState.IsButtonTiltDirectionForward.Entity;
            set => _store.Dispatch(new ButtonTiltDirectionChangedAction { IsDirectionForward = value });
        }

        public bool IsJoystickPanDirectionForward
        {
            get => AppState.IsJoystickPanDirectionForward.Entity;
            set => _store.Dispatch(new JoystickPanDirectionChangedAction { IsDirectionForward = value });
        }

        public bool IsJoystickTiltDirectionForward
        {
            get => AppState.IsJoystickTiltDirectionForward.Entity;
            set => _store.Dispatch(new JoystickTiltDirectionChangedAction { IsDirectionForward = value });
        }

        public bool IsJoystickZoomDirectionForward
        {
            get => AppState.IsJoystickZoomDirectionForward.Entity;
            set => _store.Dispatch(new JoystickZoomDirectionChangedAction { IsDirectionForward = value });
        }

        public bool IsJoystickPtzSpeedDirectionForward
        {
            get => AppState.IsJoystickPtzSpeedDirectionForward.Entity;
            set => _store.Dispatch(new JoystickPtzSpeedDirectionChangedAction { IsDirectionForward = value });
        }

        #endregion

        #region 表示

        /// <summary>
        /// Visibility settings follow the same dispatch-then-notify pattern as the direction
        /// settings above.
        /// </summary>
        public bool IsVisiblePowerCondition
        {
            get => AppState.IsVisiblePowerCondition.Entity;
            set => _store.Dispatch(new VisiblePowerConditionChangedAction { IsVisiblePowerCondition = value });
        }

        public bool IsVisibleAudioLevelCondition
        {
            get => AppState.IsVisibleAudioLevelCondition.Entity;
            set => _store.Dispatch(new VisibleAudioLevelConditionChangedAction { IsVisibleAudioLevelCondition = value });
        }

        #endregion

        #region ジョイスティック

        /// <summary>
        /// 選べるジョイスティックの機種と表示名
        /// </summary>
        public List<KeyValuePair<JoystickKeyAssignmentDeviceType, string>> DeviceTypes { get; } =
            Enum.GetValues<JoystickKeyAssignmentDeviceType>().Select(d => new KeyValuePair<JoystickKeyAssignmentDeviceType, string>(
                d, Properties.Resources.ResourceManager.GetString($"joystickDeviceType{d}", Properties.Resources.Culture))).ToList();

        /// <summary>
        /// 割り当てに選べるジョイスティックの入力と表示名
        /// </summary>
        public List<KeyValuePair<JoystickControllerValue, string>> JoystickControllerValues { get; } =
            Enum.GetValues<JoystickControllerValue>().Select(v => new KeyValuePair<JoystickControllerValue, string>(
                v, Properties.Resources.ResourceManager.GetString($"joystickValue{v}", Properties.Resources.Culture))).ToList();

        /// <summary>
        /// ジョイスティックの機種(変えるとその機種の割り当てにする)
        /// </summary>
        public JoystickKeyAssignmentDeviceType SelectedDeviceType
        {
            get => AppState.JoystickKeyAssignmentSelectedDeviceType.Entity;
            // The list is built for the new device type with the current custom flag before
            // dispatch, e.g. switching to device B with custom on sends B's saved custom list if
            // one exists, and B's defaults otherwise.
            set => _store.Dispatch(new JoystickKeyAssignmentDeviceTypeChangedAction
            {
                SelectedDeviceType = value,
                IsCustom = IsButtonCustom,
                JoystickKeyAssignmentList = CreateJoystickKeyAssignmentList(value, IsButtonCustom),
            });
        }

        /// <summary>
        /// ボタンをカスタム割り当てにするか(切り替えると機種の既定かカスタムの割り当てにする)
        /// </summary>
        public bool IsButtonCustom
        {
            get => AppState.JoystickKeyAssignmentIsButtonCustom.Entity;
            // Keeps the current device type and builds the list for the new flag; turning custom
            // off always sends that device's default assignments.
            set => _store.Dispatch(new JoystickKeyAssignmentCustomChangedAction
            {
                SelectedDeviceType = SelectedDeviceType,
                IsCustom = value,
                JoystickKeyAssignmentList = CreateJoystickKeyAssignmentList(SelectedDeviceType, value),
            });
        }

        /// <summary>
        /// ボタンをカメラ操作に割り当てるか
        /// </summary>
        public bool IsButtonCameraControl
        {
            get => AppState.JoystickKeyAssignmentIsButtonCameraControl.Entity;
            set => _store.Dispatch(new JoystickKeyAssignmentCameraControlChangedAction { IsCameraControl = value });
        }

        /// <summary>
        /// ジョイスティックの割り当て(状態の写し)
        /// </summary>
        public ObservableCollection<FunctionJoystickKeyAssignment> JoystickKeyAssignments
        {
            get => _joystickKeyAssignments;
            // SetProperty raises PropertyChanged for the whole collection, so replacing the
            // instance makes the grid rebind to the new rows.
            set => SetProperty(ref _joystickKeyAssignments, value);
        }

        /// <summary>
        /// 1行の入力を変えた
        /// </summary>
        public DelegateCommand<FunctionJoystickKeyAssignment> OnJoystickKeyAssignmentChanged =>
            _onJoystickKeyAssignmentChanged ?? (_onJoystickKeyAssignmentChanged = new DelegateCommand<FunctionJoystickKeyAssignment>(assignment =>
                _store.Dispatch(new JoystickKeyAssignmentChangedAction
                {
                    SelectedDeviceType = SelectedDeviceType,
                    IsCustom = IsButtonCustom,
                    Assignment = assignment,
                })));

        /// <summary>
        /// 機種の既定の割り当てに戻す
        /// </summary>
        public DelegateCommand OnJoystickKeyAssignmentInitializeClicked =>
            _onJoystickKeyAssignmentInitializeClicked ?? (_onJoystickKeyAssignmentInitializeClicked = new DelegateCommand(() =>
                _store.Dispatch(new JoystickKeyAssignmentInitializeAction
                {
                    SelectedDeviceType = SelectedDeviceType,
                    IsCustom = IsButtonCustom,
                    JoystickKeyAssignmentList = FunctionJoystickKeyAssignment.CreateDefalutAssignments(SelectedDeviceType).ToList(),
                })));

        #endregion

        /// <summary>
        /// 操作設定(キーアサイン、ジョイスティック、操作方向)をエクスポートする
        /// </summary>
        public DelegateCommand OnExportButtonClicked =>
            _onExportButtonClicked ?? (_onExportButtonClicked = new DelegateCommand(() =>
                _dialogService.ShowDialog("ExportDialog", new DialogParameters
                {
                    { "DoesExportCameraList", false },
                    { "DoesExportUserConfig", true },
                    { "DoesExportApplicationConfig", false },
                }, _ => { })));

        /// <summary>
        /// 設定ファイルを選んでインポートする(読み込めるとインポートダイアログが開く)
        /// </summary>
        public DelegateCommand OnImportButtonClicked =>
            _onImportButtonClicked ?? (_onImportButtonClicked = new DelegateCommand(() =>
            {
                // The dialog service fills FileName on this same settings object, which is why it
                // is kept in a local and read after ShowDialog.
                var openFileDialogSettings = new OpenFileDialogSettings
                {
                    Filter = Properties.Resources.fileFileterJson,
                    Title = Properties.Resources.openFile
                };

                // The path is read and dispatched only when ShowDialog returns true; cancelling
                // the file dialog dispatches nothing.
                if (_commonFileDialogService.ShowDialog(openFileDialogSettings))
                {
                    // Only the path is dispatched; reading the file is left to whatever handles
                    // ImportFileSelectedAction, and resulting state changes reach this view
                    // through StateChanged.
                    _store.Dispatch(new ImportFileSelectedAction { SelectedFilePath = openFileDialogSettings.FileName! });
                }
            }));

        /// <summary>
        /// Raises RequestClose with an empty result, and Prism's dialog service then closes the
        /// window, which leads to OnDialogClosed.
        /// </summary>
        public DelegateCommand OnCloseButtonClicked =>
            _onCloseButtonClicked ?? (_onCloseButtonClicked = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult())));

        /// <summary>
        /// Closing is never refused, whatever the state of the settings.
        /// </summary>
        public bool CanCloseDialog() => true;

        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Dispatched before the copy and the subscription, so both see whatever state the
            // opening action sets up.
            _store.Dispatch(new ControlSettingWindowOpeningAction());
            UpdateJoystickKeyAssignments();
            // The anonymous wrapper compares by its member, so StateChanged runs only when
            // ApplicationState compares unequal to the previous one; without a Skip, an emission
            // on subscribing also runs StateChanged.
            _unsubscriber = _store
                .DistinctUntilChanged(state => new { state.ApplicationState })
                .Subscribe(StateChanged);
        }

        public void OnDialogClosed()
        {
            // Disposed first so that the closing actions dispatched next no longer call
            // StateChanged on this closed dialog.
            _unsubscriber.Dispose();
            _store.Dispatch(new ControlSettingWindowClosingAction());
            _store.Dispatch(new ControlSetingWindowClosedAction());
            // Published after both closing actions, so subscribers see the state as left by the
            // closed action.
            _eventAggregator.GetEvent<PubSubEvent<ControlSettingWindowEvent>>().Publish(new ControlSettingWindowEvent());
        }

        /// <summary>
        /// 状態が変わったら表示し直す(インポートで変わったときも)
        /// </summary>
        private void StateChanged(State changed)
        {
            // Every state-backed property is re-raised whichever one changed; each getter just
            // reads the store again.
            foreach (var name in new[]
            {
                nameof(IsButtonPanDirectionForward), nameof(IsButtonTiltDirectionForward), nameof(IsJoystickPanDirectionForward),
                nameof(IsJoystickTiltDirectionForward), nameof(IsJoystickZoomDirectionForward), nameof(IsJoystickPtzSpeedDirectionForward),
                nameof(IsVisiblePowerCondition), nameof(IsVisibleAudioLevelCondition),
                nameof(SelectedDeviceType), nameof(IsButtonCustom), nameof(IsButtonCameraControl),
            })
            {
                RaisePropertyChanged(name);
            }

            // The grid is re-copied only when the assignment list itself is flagged changed, so
            // toggling a direction or visibility does not replace the rows the user is editing.
            if (changed.ApplicationState.FunctionJoystickKeyAssignmentList.IsChanged)
            {
                UpdateJoystickKeyAssignments();
            }
        }

        /// <summary>
        /// ジョイスティックの割り当てを状態から写す(一覧での変更が状態を直接変えないように)
        /// </summary>
        private void UpdateJoystickKeyAssignments()
        {
            // Each row is a new FunctionJoystickKeyAssignment made from Function and Key, so edits
            // in the grid change copies, and state changes only through the dispatched change
            // action.
            JoystickKeyAssignments = new ObservableCollection<FunctionJoystickKeyAssignment>(
                AppState.FunctionJoystickKeyAssignmentList.Entity.Select(a => new FunctionJoystickKeyAssignment(a.Function, a.Key)));
        }

        /// <summary>
        /// 機種とカスタムの有無に応じた割り当て(カスタムはその機種のカスタム割り当て、そうでなければ機種の既定)
        /// </summary>
        private List<FunctionJoystickKeyAssignment> CreateJoystickKeyAssignmentList(JoystickKeyAssignmentDeviceType deviceType, bool isCustom)
        {
            // The first custom entry saved for this device type, or null when none has been saved.
            var custom = AppState.FunctionJoystickKeyAssignmentCustomList.Entity.FirstOrDefault(c => c.DeviceType == deviceType);
            // Custom asked for but nothing saved falls back to the defaults, e.g. isCustom true
            // with no entry for the device returns CreateDefalutAssignments; either way a fresh
            // List is returned.
            return isCustom && custom != null
                ? custom.JoystickKeyAssignmentList.ToList()
                : FunctionJoystickKeyAssignment.CreateDefalutAssignments(deviceType).ToList();
        }
    }
}
