/*
 * Drives the focus panel: availability flags and on/off states are copied from one camera's
 * information, while each toggle dispatches an action instead of setting its field. The
 * constructor builds both commands and subscribes to the store, and StateChanged refreshes every
 * field whenever ApplicationState or InformationState changes. Both commands observe their Can
 * flags, so the buttons enable and disable as those private setters raise PropertyChanged.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// フォーカスの操作パネル(顔検出のAE、瞳検出、検出対象の切り替え、AFロック、顔検出のためのAF切り替え)のViewModel
    /// 操作対象のカメラの先頭の値を表示し、変更は操作対象のカメラ全てに送る
    /// </summary>
    public class FocusOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        private bool _isVisible;
        private bool _canUseFocusDetectFaceae;
        private bool _isFocusDetectFaceaeOn;
        private bool _canUseFocusDetectEye;
        private bool _isFocusDetectEyeOn;
        private bool _canUseFocusTarget;
        private bool _canUseAutoFocusLock;
        private bool _isAutoFocusLockOn;
        private bool _canChangeToAutoFocus;

        public FocusOperationViewModel(IStore<State> store)
        {
            _store = store;

            // The command parameter, previous or next, is passed straight into the action, and the
            // can-execute check ignores it and depends only on CanUseFocusTarget.
            OnFocusTargetClicked = new DelegateCommand<FocusTargetAction>(
                value => _store.Dispatch(new FocusTargetButtonClickedAction { Value = value }),
                _ => CanUseFocusTarget).ObservesProperty(() => CanUseFocusTarget);
            OnChangeToAutoFocusClicked = new DelegateCommand(
                () => _store.Dispatch(new FaceCatchAFChangedPopupClickedAction()),
                () => CanChangeToAutoFocus).ObservesProperty(() => CanChangeToAutoFocus);

            // Fires when either wrapped state compares unequal to before; StateChanged then
            // re-reads the whole state through GetState instead of using the emitted value.
            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new FocusOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// 顔検出のAEを使えるか
        /// </summary>
        public bool CanUseFocusDetectFaceae
        {
            get => _canUseFocusDetectFaceae;
            private set => SetProperty(ref _canUseFocusDetectFaceae, value);
        }

        /// <summary>
        /// 顔検出のAEがオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsFocusDetectFaceaeOn
        {
            get => _isFocusDetectFaceaeOn;
            // Dispatches only; the checkbox follows once the camera information reports the new
            // mode and StateChanged copies it.
            set => _store.Dispatch(new FocusDetectFaceaeChangedAction { Mode = value ? FocusDetectFaceaeState.On : FocusDetectFaceaeState.Off });
        }

        /// <summary>
        /// 瞳検出を使えるか
        /// </summary>
        public bool CanUseFocusDetectEye
        {
            get => _canUseFocusDetectEye;
            private set => SetProperty(ref _canUseFocusDetectEye, value);
        }

        /// <summary>
        /// 瞳検出がオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsFocusDetectEyeOn
        {
            get => _isFocusDetectEyeOn;
            set => _store.Dispatch(new FocusDetectEyeChangedAction { Mode = value ? FocusDetectEyeState.On : FocusDetectEyeState.Off });
        }

        /// <summary>
        /// 検出対象を切り替えられるか
        /// </summary>
        public bool CanUseFocusTarget
        {
            get => _canUseFocusTarget;
            private set => SetProperty(ref _canUseFocusTarget, value);
        }

        /// <summary>
        /// 検出対象の前・次のボタンを押した時
        /// </summary>
        public DelegateCommand<FocusTargetAction> OnFocusTargetClicked { get; }

        /// <summary>
        /// AFロックを使えるか
        /// </summary>
        public bool CanUseAutoFocusLock
        {
            get => _canUseAutoFocusLock;
            private set => SetProperty(ref _canUseAutoFocusLock, value);
        }

        /// <summary>
        /// AFロックがオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsAutoFocusLockOn
        {
            get => _isAutoFocusLockOn;
            set => _store.Dispatch(new AutoFocusLockChangedAction { Mode = value ? AutoFocusLockState.On : AutoFocusLockState.Off });
        }

        /// <summary>
        /// 顔検出のためにAFへ切り替えられるか(マニュアルフォーカスの時)
        /// </summary>
        public bool CanChangeToAutoFocus
        {
            get => _canChangeToAutoFocus;
            private set => SetProperty(ref _canChangeToAutoFocus, value);
        }

        /// <summary>
        /// 顔検出のためにAFへ切り替えるボタンを押した時
        /// </summary>
        public DelegateCommand OnChangeToAutoFocusClicked { get; }

        private void StateChanged()
        {
            var state = _store.GetState();
            // Panel visibility is mirrored from state, and raised only when it differs.
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsFocusOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            // Null when no group is selected or no controlled camera in it has an information
            // entry; e.g. with A not controlled and B controlled and present in the table, B's
            // information is used.
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            // Without information every Can flag becomes false, which also disables both commands.
            CanUseFocusDetectFaceae = info is not null && info.CanUseFocusDetectFaceae.Entity;
            CanUseFocusDetectEye = info is not null && info.CanUseFocusDetectEye.Entity;
            CanUseFocusTarget = info is not null && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.FocusTarget) == CanUseStatus.Enable;
            CanUseAutoFocusLock = info is not null && info.CanUseAutoFocusLock.Entity;
            // Needs the Focus dependency enabled and manual focus mode, so in any other focus mode
            // the button to switch to AF stays disabled.
            CanChangeToAutoFocus = info is not null && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Focus) == CanUseStatus.Enable
                && info.Focus.Entity.FocusMode == Focus.Mode.Manual;

            // Without information, the on/off fields keep their last values instead of being
            // reset.
            if (info is null)
            {
                return;
            }

            // Each flag is true only for the On state, and SetProperty raises the property only
            // when the value differs.
            SetProperty(ref _isFocusDetectFaceaeOn, info.FocusDetectFaceae.Entity == FocusDetectFaceaeState.On, nameof(IsFocusDetectFaceaeOn));
            SetProperty(ref _isFocusDetectEyeOn, info.FocusDetectEye.Entity == FocusDetectEyeState.On, nameof(IsFocusDetectEyeOn));
            SetProperty(ref _isAutoFocusLockOn, info.AutoFocusLock.Entity == AutoFocusLockState.On, nameof(IsAutoFocusLockOn));
        }
    }
}
