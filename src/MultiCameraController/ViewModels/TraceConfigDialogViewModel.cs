/*
 * Runs the trace settings dialog for one target camera at a time. On opening it saves the group's
 * controlled cameras, dispatches a load action, takes the group's first camera as the target and
 * subscribes to information changes. On closing it dispatches the saved addresses back.
 * UpdateTraces rebuilds the rows from the target camera's trace list, keeps the selection by
 * number and hooks each row's name changes to a rename action. The record and play commands only
 * dispatch actions and are enabled from TraceState and the selected row, so the store's trace
 * state decides which buttons work.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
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
    /// トレース設定ダイアログ(対象カメラのトレースの記録、準備、再生、名前の変更、削除)
    /// 開いている間は対象カメラだけを操作対象にし、閉じると開く前の操作対象に戻す。
    /// </summary>
    public class TraceConfigDialogViewModel : BindableBase, IDialogAware
    {
        private readonly IStore<State> _store;
        /// <summary>
        /// The controlled cameras of the selected group as they were when the dialog opened; they
        /// are sent back on closing.
        /// </summary>
        private List<string> _controlledMacAddresses = new List<string>();
        private List<Camera> _cameras = new List<Camera>();
        private Camera? _targetCamera;
        private ObservableCollection<ObservableTrace> _traces = new ObservableCollection<ObservableTrace>();
        private ObservableTrace? _selectedTrace;
        private TraceState _traceState;
        private bool _isRecordCameraSetting;
        private DelegateCommand? _onPrepareButtonClicked;
        private DelegateCommand? _onStartRecordButtonClicked;
        private DelegateCommand? _onStopRecordButtonClicked;
        private DelegateCommand? _onCancelRecordButtonClicked;
        private DelegateCommand? _onPlayButtonClicked;
        private DelegateCommand? _onCancelPlayButtonClicked;
        private DelegateCommand? _onDeleteButtonClicked;
        private IDisposable? _unsubscriber;

        public TraceConfigDialogViewModel(IStore<State> store)
        {
            _store = store;
        }

        public event Action<IDialogResult> RequestClose;

        public string Title => Properties.Resources.traceConfig;

        /// <summary>
        /// 対象に選べるカメラ(選択中のグループのカメラ)
        /// </summary>
        public List<Camera> Cameras
        {
            get => _cameras;
            set => SetProperty(ref _cameras, value);
        }

        /// <summary>
        /// 対象カメラ(変えると操作対象もそのカメラにする)
        /// </summary>
        public Camera? TargetCamera
        {
            get => _targetCamera;
            set
            {
                // SetProperty returns false for the same camera, so reselecting it dispatches
                // nothing. Null is stored but neither dispatches nor refreshes the rows.
                if (SetProperty(ref _targetCamera, value) && value != null)
                {
                    _store.Dispatch(new TargetCameraChangedAction { MacAddress = value.MacAddress });
                    // Refreshes the rows right away from the store as it is after the dispatch,
                    // without waiting for the information subscription.
                    UpdateTraces();
                }
            }
        }

        /// <summary>
        /// 対象カメラのトレース
        /// </summary>
        public ObservableCollection<ObservableTrace> Traces
        {
            get => _traces;
            set => SetProperty(ref _traces, value);
        }

        /// <summary>
        /// Restored by UpdateTraces from the previous selection's number; the command guards check
        /// it for null.
        /// </summary>
        public ObservableTrace? SelectedTrace
        {
            get => _selectedTrace;
            set => SetProperty(ref _selectedTrace, value);
        }

        /// <summary>
        /// 対象カメラのトレースの状態
        /// </summary>
        public TraceState TraceState
        {
            get => _traceState;
            set => SetProperty(ref _traceState, value);
        }

        /// <summary>
        /// カメラの設定も記録するか
        /// </summary>
        public bool IsRecordCameraSetting
        {
            get => _isRecordCameraSetting;
            set => SetProperty(ref _isRecordCameraSetting, value);
        }

        /// <summary>
        /// 映像クリックでクリックセンタリングするか
        /// </summary>
        public bool IsClickCentering
        {
            // Read from the store on each access; this class raises no change notification for it.
            get => _store.GetState().ApplicationState.TraceConfigClickMode.Entity == ClickImageMode.ClickCentering;
            // Only two modes are used here: true maps to ClickCentering and false to Off.
            set => _store.Dispatch(new TraceConfigClickModeChangedAction { ClickImageMode = value ? ClickImageMode.ClickCentering : ClickImageMode.Off });
        }

        /// <summary>
        /// 選んだトレースの開始位置へ移動する(記録済みのトレース)
        /// </summary>
        public DelegateCommand OnPrepareButtonClicked =>
            _onPrepareButtonClicked ?? (_onPrepareButtonClicked = new DelegateCommand(() =>
                    _store.Dispatch(new PrepareTraceClickedAction
                    {
                        Number = SelectedTrace.Number,
                        TraceInfo = new Dictionary<string, TraceList> { [TargetCamera.MacAddress] = TargetTraceList },
                    }),
                    () => SelectedTrace != null && SelectedTrace.IsRecord && TraceState != TraceState.Recording && TraceState != TraceState.Playing)
                .ObservesProperty(() => SelectedTrace)
                .ObservesProperty(() => TraceState));

        /// <summary>
        /// 選んだトレースに記録を始める(トレースが止まっているとき)
        /// </summary>
        public DelegateCommand OnStartRecordButtonClicked =>
            _onStartRecordButtonClicked ?? (_onStartRecordButtonClicked = new DelegateCommand(() =>
                    _store.Dispatch(new StartTraceRecordClickedAction
                    {
                        Number = SelectedTrace.Number.ToString(),
                        IsRecordCameraSetting = IsRecordCameraSetting,
                        Name = SelectedTrace.Name,
                    }),
                    () => SelectedTrace != null && TraceState == TraceState.Idle)
                .ObservesProperty(() => SelectedTrace)
                .ObservesProperty(() => TraceState));

        /// <summary>
        /// 記録を終える(記録中)
        /// </summary>
        public DelegateCommand OnStopRecordButtonClicked =>
            _onStopRecordButtonClicked ?? (_onStopRecordButtonClicked = new DelegateCommand(() =>
                    _store.Dispatch(new StopTraceRecordClickedAction()),
                    () => TraceState == TraceState.Recording)
                .ObservesProperty(() => TraceState));

        /// <summary>
        /// 記録をやめる(記録中)
        /// </summary>
        public DelegateCommand OnCancelRecordButtonClicked =>
            _onCancelRecordButtonClicked ?? (_onCancelRecordButtonClicked = new DelegateCommand(() =>
                    _store.Dispatch(new CancelTraceRecordClickedAction()),
                    () => TraceState == TraceState.Recording)
                .ObservesProperty(() => TraceState));

        /// <summary>
        /// 選んだトレースを再生する(準備ができているとき)
        /// </summary>
        public DelegateCommand OnPlayButtonClicked =>
            _onPlayButtonClicked ?? (_onPlayButtonClicked = new DelegateCommand(() =>
                    _store.Dispatch(new SinglePlayTraceClickedAction { Number = SelectedTrace.Number.ToString() }),
                    () => SelectedTrace != null && TraceState == TraceState.Prepared)
                .ObservesProperty(() => SelectedTrace)
                .ObservesProperty(() => TraceState));

        /// <summary>
        /// 再生をやめる(再生中)
        /// </summary>
        public DelegateCommand OnCancelPlayButtonClicked =>
            _onCancelPlayButtonClicked ?? (_onCancelPlayButtonClicked = new DelegateCommand(() =>
                    _store.Dispatch(new CancelTracePlayClickedAction()),
                    () => TraceState == TraceState.Playing)
                .ObservesProperty(() => TraceState));

        /// <summary>
        /// 選んだトレースを削除する(記録済みのトレース)
        /// </summary>
        public DelegateCommand OnDeleteButtonClicked =>
            _onDeleteButtonClicked ?? (_onDeleteButtonClicked = new DelegateCommand(() =>
                    _store.Dispatch(new DeleteTraceAction { Number = SelectedTrace.Number.ToString() }),
                    () => SelectedTrace != null && SelectedTrace.IsRecord)
                .ObservesProperty(() => SelectedTrace));

        /// <summary>
        /// 対象カメラのトレースリスト(対象カメラがない、またはまだ情報がない時は空)
        /// </summary>
        private TraceList TargetTraceList => TargetCamera != null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(TargetCamera.MacAddress, out var info) ? info.TraceList.Entity : new TraceList();

        public bool CanCloseDialog() => true;

        /// <summary>
        /// 開く前の操作対象を覚えて、選択中のグループの先頭のカメラを対象にする
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            var state = _store.GetState().ApplicationState;
            // Single throws unless exactly one group is selected, so the dialog needs exactly one
            // selected group when it opens.
            var groupCameras = state.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList;
            // Captured before the load action below changes which cameras are controlled.
            _controlledMacAddresses = groupCameras.Where(g => g.DoesControl).Select(g => g.MacAddress).ToList();

            // 先頭のカメラを操作対象にする(カメラがない時は対象もない)
            if (groupCameras.Any())
            {
                _store.Dispatch(new TraceConfigDialogLoadedAction());
            }

            // Each group camera must appear exactly once in the camera list, or Single throws.
            Cameras = groupCameras.Select(g => state.CameraList.Entity.Single(c => c.MacAddress == g.MacAddress)).ToList();
            // Sets the field rather than the property, so the setter's TargetCameraChangedAction
            // is not sent; the value is null when the group is empty.
            _targetCamera = Cameras.FirstOrDefault();
            // Tells the view about the field that was written directly above.
            RaisePropertyChanged(nameof(TargetCamera));
            UpdateTraces();
            // Subscribed after the first UpdateTraces, so later rebuilds come only from trace list
            // changes or target changes.
            _unsubscriber = _store
                .DistinctUntilChanged(changed => new { changed.InformationState })
                .Subscribe(StateChanged);
        }

        /// <summary>
        /// 開く前の操作対象に戻す
        /// </summary>
        public void OnDialogClosed()
        {
            // Stops StateChanged before the restore dispatch below.
            _unsubscriber.Dispose();
            // Sends the controlled addresses saved on opening, so the group's earlier controlled
            // set is restored.
            _store.Dispatch(new TraceConfigDialogClosingAction { MacAddressList = _controlledMacAddresses });
        }

        private void StateChanged(State changed)
        {
            // Rebuilds only when the target camera's trace list is marked changed in this state;
            // other information updates are ignored.
            if (TargetCamera != null && changed.InformationState.CameraInformationTable.TryGetValue(TargetCamera.MacAddress, out var info) && info.TraceList.IsChanged)
            {
                UpdateTraces();
            }
        }

        /// <summary>
        /// 対象カメラのトレースを一覧にする(選んでいたトレースは選んだまま)
        /// </summary>
        private void UpdateTraces()
        {
            var traceList = TargetTraceList;
            // The number is kept instead of the row, because every row is replaced.
            var selectedNumber = SelectedTrace?.Number;

            foreach (var trace in Traces)
            {
                // Unhooks the old rows so that editing a discarded row no longer dispatches
                // renames.
                trace.PropertyChanged -= TraceNameChanged;
            }

            // Names are set in the initializer before the handler is attached, so filling the rows
            // does not dispatch renames.
            var traces = new ObservableCollection<ObservableTrace>(traceList.Trace.Select(t => new ObservableTrace
            {
                Number = t.Number,
                Name = t.Name,
                IsRecord = t.IsRecord,
                Thumbnail = t.Thumbnail,
            }));

            foreach (var trace in traces)
            {
                trace.PropertyChanged += TraceNameChanged;
            }

            Traces = traces;

            // Null when nothing was selected before, or when the previous number is no longer in
            // the list.
            SelectedTrace = Traces.FirstOrDefault(t => t.Number == selectedNumber);
            // Set after the rows and the selection, so commands that observe TraceState re-check
            // with the new selection in place.
            TraceState = traceList.State;
        }

        /// <summary>
        /// 一覧でトレース名を変えた
        /// </summary>
        private void TraceNameChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is ObservableTrace trace && e.PropertyName == nameof(ObservableTrace.Name))
            {
                // Each change of a row's name dispatches a rename with the number as text; setting
                // the same name raises nothing, since SetProperty skips equal values.
                _store.Dispatch(new ChangeTraceNameClickedAction { Number = trace.Number.ToString(), Name = trace.Name });
            }
        }
    }
}
