/*
 * Drives the media recording panel. It shows the state of one camera and sends start, stop and
 * recording-command changes through the store. Every change to ApplicationState or
 * InformationState calls StateChanged, which picks the first controlled camera in the selected
 * group that has information and derives all flags from it. The setters the view writes, IsVisible
 * and IsRecordingCommandOn, only dispatch actions. Their backing fields change when the resulting
 * state comes back through StateChanged.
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
    /// メディア記録の操作パネル(記録の開始・停止、記録コマンド)のViewModel
    /// 操作対象のカメラの先頭の状態を表示し、操作は操作対象のカメラ全てに送る
    /// </summary>
    public class MediaRecordingOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        private bool _isVisible;
        private bool _canStartRecord;
        private bool _canStopRecord;
        private bool _isRecording;
        private bool _canUseRecordingCommand;
        private bool _isRecordingCommandOn;

        public MediaRecordingOperationViewModel(IStore<State> store)
        {
            _store = store;

            // Buttons are enabled from CanStartRecord and CanStopRecord and are re-queried
            // whenever those properties change.
            OnStartRecordClicked = new DelegateCommand(() => _store.Dispatch(new StartRecordAction()), () => CanStartRecord)
                .ObservesProperty(() => CanStartRecord);
            OnStopRecordClicked = new DelegateCommand(() => _store.Dispatch(new StopRecordAction()), () => CanStopRecord)
                .ObservesProperty(() => CanStopRecord);

            // Anonymous types compare member-wise, so StateChanged runs only when ApplicationState
            // or InformationState differs from the previous emission.
            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            // The value is not stored here; the panel opens or closes when StateChanged reads the
            // new visibility back from the store.
            set => _store.Dispatch(new MediaRecordingOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// 記録中か
        /// </summary>
        public bool IsRecording
        {
            get => _isRecording;
            private set => SetProperty(ref _isRecording, value);
        }

        /// <summary>
        /// 記録を開始できるか(記録できるカメラで、記録していない時)
        /// </summary>
        public bool CanStartRecord
        {
            get => _canStartRecord;
            private set => SetProperty(ref _canStartRecord, value);
        }

        /// <summary>
        /// 記録を停止できるか(記録できるカメラで、記録している時)
        /// </summary>
        public bool CanStopRecord
        {
            get => _canStopRecord;
            private set => SetProperty(ref _canStopRecord, value);
        }

        /// <summary>
        /// 記録開始のボタンを押した時
        /// </summary>
        public DelegateCommand OnStartRecordClicked { get; }

        /// <summary>
        /// 記録停止のボタンを押した時
        /// </summary>
        public DelegateCommand OnStopRecordClicked { get; }

        /// <summary>
        /// 記録コマンドを使えるか
        /// </summary>
        public bool CanUseRecordingCommand
        {
            get => _canUseRecordingCommand;
            private set => SetProperty(ref _canUseRecordingCommand, value);
        }

        /// <summary>
        /// 記録コマンドがオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsRecordingCommandOn
        {
            get => _isRecordingCommandOn;
            // True maps to On and false to Off. The checkbox shows the new value only after the
            // camera's RecordingCommand state is read back in StateChanged.
            set => _store.Dispatch(new RecordingCommandChangedAction { Mode = value ? MediaRecordingCommand.On : MediaRecordingCommand.Off });
        }

        private void StateChanged()
        {
            var state = _store.GetState();
            // SetProperty is given the public name directly, because the public setter dispatches
            // an action instead of storing the value.
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsMediaRecordingOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            // If no group is selected, or no controlled camera in it has information, macAddress
            // is null. Info then stays null, which turns every flag below off.
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            var canUseMediaRecording = info is not null && info.CanUseMediaRecording.Entity;
            // canUseMediaRecording is false whenever info is null, so info is dereferenced only
            // when it exists.
            IsRecording = canUseMediaRecording && info!.MediaRecording.Entity.CurrentRecState == RecState.On;
            // At most one button is enabled. A recording camera enables only stop, an idle camera
            // that can record enables only start, and a camera without recording support enables
            // neither.
            CanStartRecord = canUseMediaRecording && !IsRecording;
            CanStopRecord = IsRecording;
            // Availability of the recording command is checked on its own, apart from
            // CanUseMediaRecording.
            CanUseRecordingCommand = info is not null && info.CanUseMediaRecordingCommand.Entity;
            // The field is written directly for the same reason as IsVisible above.
            SetProperty(ref _isRecordingCommandOn, info is not null && info.RecordingCommand.Entity == MediaRecordingCommand.On, nameof(IsRecordingCommandOn));
        }
    }
}
