using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// トレースの操作パネル(トレースの準備、再生)のViewModel
    /// 操作対象のカメラの先頭のトレースを表示し、準備・再生は操作対象のカメラ全てに送る
    /// </summary>
    public class TraceOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直す)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseTrace;
        private bool _isPrepared;
        private List<ObservableTrace> _traces = new List<ObservableTrace>();

        public TraceOperationViewModel(IStore<State> store)
        {
            _store = store;

            OnPrepareTraceClicked = new DelegateCommand<ObservableTrace>(trace =>
            {
                Traces.ForEach(t => t.IsSelected = t == trace);
                _store.Dispatch(new PrepareTraceClickedAction { Number = trace.Number, TraceInfo = ControlledTraceLists() });
            }, _ => CanUseTrace).ObservesProperty(() => CanUseTrace);
            OnPlayTraceClicked = new DelegateCommand(
                () => _store.Dispatch(new MultiplePlayTraceClickedAction { TraceInfo = ControlledTraceLists() }),
                () => CanUseTrace && IsPrepared).ObservesProperty(() => CanUseTrace).ObservesProperty(() => IsPrepared);

            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new TraceOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// トレースを使えるか
        /// </summary>
        public bool CanUseTrace
        {
            get => _canUseTrace;
            private set => SetProperty(ref _canUseTrace, value);
        }

        /// <summary>
        /// トレースの再生の準備ができているか
        /// </summary>
        public bool IsPrepared
        {
            get => _isPrepared;
            private set => SetProperty(ref _isPrepared, value);
        }

        /// <summary>
        /// トレースのリスト
        /// </summary>
        public List<ObservableTrace> Traces
        {
            get => _traces;
            private set => SetProperty(ref _traces, value);
        }

        /// <summary>
        /// トレースを押した時(再生の準備をする)
        /// </summary>
        public DelegateCommand<ObservableTrace> OnPrepareTraceClicked { get; }

        /// <summary>
        /// 再生のボタンを押した時(準備したトレースを再生する)
        /// </summary>
        public DelegateCommand OnPlayTraceClicked { get; }

        /// <summary>
        /// 操作対象のカメラのトレース
        /// </summary>
        private Dictionary<string, TraceList> ControlledTraceLists()
        {
            var state = _store.GetState();
            var controlled = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .Where(c => c.DoesControl).Select(c => c.MacAddress).ToList() ?? new List<string>();
            return state.InformationState.CameraInformationTable.Where(c => controlled.Contains(c.Key)).ToDictionary(c => c.Key, c => c.Value.TraceList.Entity);
        }

        private void StateChanged()
        {
            var state = _store.GetState();
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsTraceOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            CanUseTrace = info is not null && info.CanUseTrace.Entity;
            IsPrepared = info is not null && info.TraceList.Entity.State == TraceState.Prepared;

            // 表示するカメラ・カメラのトレースが変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{info.TraceList.Entity.State}|{info.TraceList.Entity.LastControledNumber}|"
                + string.Join("|", info.TraceList.Entity.Trace.Select(t => $"{t.Number}:{t.Name}:{t.IsRecord}:{t.ThumbnailStatus}"));
            if (info is null || shownValues == _shownValues)
            {
                _shownValues = shownValues;
                return;
            }

            _shownValues = shownValues;
            Traces = info.TraceList.Entity.Trace.Select(t => new ObservableTrace
            {
                Number = t.Number,
                Name = t.Name,
                IsRecord = t.IsRecord,
                Thumbnail = t.Thumbnail,
                IsSelected = t.Number == info.TraceList.Entity.LastControledNumber && info.TraceList.Entity.State == TraceState.Prepared,
            }).ToList();
        }
    }
}
