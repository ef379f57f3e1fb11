/*
 * Shows the auto-loop add-on state of the first controlled camera in the selected group that has
 * an auto-loop config, and turns user input into store actions. The constructor builds three
 * commands whose enabled state follows CanUseAutoLoop and IsRunning. It also subscribes to the
 * store so that StateChanged runs again whenever the application, config or info sub-state
 * changes. The IsVisible and LoopNumber setters never write their fields; they dispatch, and the
 * new value comes back through StateChanged, the only place these backing fields change.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// オートループ(アドオン)の操作パネル(ループの選択、開始、停止)のViewModel
    /// 操作対象のカメラの先頭のアドオンの状態を表示し、開始・停止は操作対象のカメラ全てに送る
    /// </summary>
    public class AutoLoopOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 値を表示しているカメラ
        /// </summary>
        private string _macAddress = string.Empty;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直す)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseAutoLoop;
        private Dictionary<int, string> _loopNameList = new Dictionary<int, string>();
        private int _loopNumber;
        private bool _isRunning;

        public AutoLoopOperationViewModel(IStore<State> store)
        {
            _store = store;

            // Start is enabled only while the add-on is usable and no loop runs, Stop only while
            // one runs, so at most one of the two is enabled; ObservesProperty re-queries
            // CanExecute when either property raises PropertyChanged.
            OnStartLoopClicked = new DelegateCommand(
                () => _store.Dispatch(new StartLoopButtonClickedAction { Number = LoopNumber }),
                () => CanUseAutoLoop && !IsRunning).ObservesProperty(() => CanUseAutoLoop).ObservesProperty(() => IsRunning);
            OnStopLoopClicked = new DelegateCommand(
                () => _store.Dispatch(new StopLoopButtonClickedAction()),
                () => CanUseAutoLoop && IsRunning).ObservesProperty(() => CanUseAutoLoop).ObservesProperty(() => IsRunning);
            OnSettingPageClicked = new DelegateCommand(
                () => _store.Dispatch(new AutoLoopSettingPageLinkClickedAction { MacAddress = _macAddress }),
                () => CanUseAutoLoop).ObservesProperty(() => CanUseAutoLoop);

            // DistinctUntilChanged compares the anonymous object member by member, so StateChanged
            // skips store updates that leave all three sub-states equal.
            store.Select(s => new { s.ApplicationState, s.AutoLoopConfigState, s.AutoLoopInfoState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            // The field is not set here; after the action reaches the store, StateChanged writes
            // _isVisible and raises PropertyChanged.
            set => _store.Dispatch(new AutoLoopOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// オートループを使えるか(アドオンが動いている時)
        /// </summary>
        public bool CanUseAutoLoop
        {
            get => _canUseAutoLoop;
            private set => SetProperty(ref _canUseAutoLoop, value);
        }

        /// <summary>
        /// ループの名前(ループの番号、名前)
        /// </summary>
        public Dictionary<int, string> LoopNameList
        {
            get => _loopNameList;
            private set
            {
                _loopNameList = value;
                // Raises PropertyChanged unconditionally, so StateChanged assigns this only when
                // the camera or the loop names differ, avoiding a list refresh on every store
                // change.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// 選んでいるループの番号(選ぶと表示しているカメラのループを変える)
        /// </summary>
        public int LoopNumber
        {
            get => _loopNumber;
            // Targets only the displayed camera, whose address is empty when no camera qualifies;
            // the field follows later from LastUsedLoopNo.
            set => _store.Dispatch(new SelectLoopNumberChangedAction { MacAddress = _macAddress, Number = value });
        }

        /// <summary>
        /// ループが動いているか
        /// </summary>
        public bool IsRunning
        {
            get => _isRunning;
            private set => SetProperty(ref _isRunning, value);
        }

        /// <summary>
        /// ループの開始のボタンを押した時(選んでいるループ)
        /// </summary>
        public DelegateCommand OnStartLoopClicked { get; }

        /// <summary>
        /// ループの停止のボタンを押した時
        /// </summary>
        public DelegateCommand OnStopLoopClicked { get; }

        /// <summary>
        /// アドオンの設定ページのリンクを押した時(表示しているカメラのアドオンの設定ページを開く)
        /// </summary>
        public DelegateCommand OnSettingPageClicked { get; }

        private void StateChanged()
        {
            var state = _store.GetState();
            // Passing the property name lets SetProperty notify for IsVisible without going
            // through its dispatching setter.
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsAutoLoopAppOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、アドオンの設定のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.AutoLoopConfigState.AutoLoopConfigTable.ContainsKey(c.MacAddress))?.MacAddress;
            // The indexer cannot miss because a camera is picked only when the config table
            // contains its key; the info table may lack it, so GetValueOrDefault yields null.
            var config = macAddress is null ? null : state.AutoLoopConfigState.AutoLoopConfigTable[macAddress];
            var info = macAddress is null ? null : state.AutoLoopInfoState.AutoLoopInfoTable.GetValueOrDefault(macAddress);
            _macAddress = macAddress ?? string.Empty;

            // With no qualifying camera both flags drop to false, disabling all three commands,
            // while the early return leaves the loop list and number at their last values.
            CanUseAutoLoop = config is not null && config.IsExecuteAutoLoop.Entity;
            IsRunning = info is not null && info.ExecuteStatus.Entity == AutoLoopExecuteState.Running;
            if (config is null)
            {
                return;
            }

            // 表示するカメラ・ループの名前が変わった時に表示し直す
            var shownValues = $"{macAddress}|" + string.Join("|", config.LoopNameList.Entity.Select(l => $"{l.Key}:{l.Value}"));
            if (shownValues != _shownValues)
            {
                _shownValues = shownValues;
                LoopNameList = config.LoopNameList.Entity;
            }

            // Written after the list refresh, and taken from the camera's last used loop rather
            // than any local choice.
            SetProperty(ref _loopNumber, config.LastUsedLoopNo.Entity, nameof(LoopNumber));
        }
    }
}
