/*
 * Shows the auto-tracking add-on settings of the first controlled camera in the selected group
 * that has an auto-tracking config, and turns edits into store actions. Toggle and selector
 * setters only dispatch; their fields change solely in StateChanged, which the constructor
 * subscribes to for changes in the application or config sub-state. The two sliders work
 * differently: DisplaySize and Sensitivity store locally while dragged, and their commands send
 * the integer value once it is settled. StateChanged writes the displayed values first and then
 * recomputes the CanUse flags that gate each command and input.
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
    /// オートトラッキング(アドオン)の操作パネル(追尾、被写体の表示サイズ、自動ズーム、感度、設定セット、開始位置、シルエット)のViewModel
    /// 操作対象のカメラの先頭のアドオンの設定を表示し、変更は操作対象のカメラ全てに送る
    /// </summary>
    public class AutoTrackingOperationViewModel : BindableBase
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
        private bool _canUseAutoTracking;
        private bool _isAutoTrackingOn;
        private bool _canUseDisplaySize;
        private bool _isDisplaySizeOn;
        private double _displaySize;
        private bool _canUseAutoZoom;
        private bool _isAutoZoomOn;
        private bool _canUseSensitivity;
        private double _sensitivity;
        private bool _canUseSettingSet;
        private int _settingSetNumber;
        private bool _canUseSilhouette;
        private bool _isSilhouetteOn;

        public AutoTrackingOperationViewModel(IStore<State> store)
        {
            _store = store;

            // Casting truncates the slider's double, so 3.7 is sent as 3; no camera is named in
            // the action.
            OnDisplaySizeValueChanged = new DelegateCommand(
                () => _store.Dispatch(new AutoTrackDisplaySizeChangedAction { DispalySize = (int)DisplaySize }),
                () => CanUseDisplaySize).ObservesProperty(() => CanUseDisplaySize);
            OnSensitivityValueChanged = new DelegateCommand(
                () => _store.Dispatch(new AutoTrackSensitivityChangedAction { Sensitivity = (int)Sensitivity }),
                () => CanUseSensitivity).ObservesProperty(() => CanUseSensitivity);
            OnSaveSettingSetClicked = new DelegateCommand(
                () => _store.Dispatch(new AutoTrackSaveSettingSetButtonClickedAction()),
                () => CanUseSettingSet).ObservesProperty(() => CanUseSettingSet);
            // Start position and the settings page depend only on CanUseAutoTracking, not on the
            // finer CanUse flags.
            OnStartPositionClicked = new DelegateCommand(
                () => _store.Dispatch(new AutoTrackingStartPositionButtonClickedAction()),
                () => CanUseAutoTracking).ObservesProperty(() => CanUseAutoTracking);
            OnSettingPageClicked = new DelegateCommand(
                () => _store.Dispatch(new AutoTrackingSettingPageLinkClickedAction { MacAddress = _macAddress }),
                () => CanUseAutoTracking).ObservesProperty(() => CanUseAutoTracking);

            // Silhouette state comes from ApplicationState.CameraList, so watching these two
            // sub-states covers every value StateChanged reads.
            store.Select(s => new { s.ApplicationState, s.AutoTrackConfigState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new AutoTrackingOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// オートトラッキングを使えるか(アドオンが動いている時)
        /// </summary>
        public bool CanUseAutoTracking
        {
            get => _canUseAutoTracking;
            private set => SetProperty(ref _canUseAutoTracking, value);
        }

        /// <summary>
        /// 追尾がオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsAutoTrackingOn
        {
            get => _isAutoTrackingOn;
            // Leaves _isAutoTrackingOn untouched; the toggle shows the new value only after the
            // stored config reflects it and StateChanged runs.
            set => _store.Dispatch(new AutoTrackToggleChangedAction { IsAutoTrackingOn = value });
        }

        /// <summary>
        /// 被写体の表示サイズを変えられるか
        /// </summary>
        public bool CanUseDisplaySize
        {
            get => _canUseDisplaySize;
            private set => SetProperty(ref _canUseDisplaySize, value);
        }

        /// <summary>
        /// 被写体の表示サイズを保つか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsDisplaySizeOn
        {
            get => _isDisplaySizeOn;
            set => _store.Dispatch(new AutoTrackDisplaySizeToggleChangedAction { IsDispalySizeOn = value });
        }

        /// <summary>
        /// 被写体の表示サイズのスライダーの値
        /// </summary>
        public double DisplaySize
        {
            get => _displaySize;
            // Unlike the toggles this stores locally so the slider moves freely; the store sees
            // the value only when OnDisplaySizeValueChanged executes.
            set => SetProperty(ref _displaySize, value);
        }

        /// <summary>
        /// 被写体の表示サイズのスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnDisplaySizeValueChanged { get; }

        /// <summary>
        /// 自動ズームを使えるか
        /// </summary>
        public bool CanUseAutoZoom
        {
            get => _canUseAutoZoom;
            private set => SetProperty(ref _canUseAutoZoom, value);
        }

        /// <summary>
        /// 自動ズームがオンか(切り替えるとカメラに送る)
        /// </summary>
        public bool IsAutoZoomOn
        {
            get => _isAutoZoomOn;
            set => _store.Dispatch(new AutoTrackAutoZoomToggleChangedAction { IsAutoZoomOn = value });
        }

        /// <summary>
        /// 追尾感度を変えられるか
        /// </summary>
        public bool CanUseSensitivity
        {
            get => _canUseSensitivity;
            private set => SetProperty(ref _canUseSensitivity, value);
        }

        /// <summary>
        /// 追尾感度のスライダーの値
        /// </summary>
        public double Sensitivity
        {
            get => _sensitivity;
            // Same local-only pattern as DisplaySize; OnSensitivityValueChanged sends the
            // truncated integer.
            set => SetProperty(ref _sensitivity, value);
        }

        /// <summary>
        /// 追尾感度のスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnSensitivityValueChanged { get; }

        /// <summary>
        /// 設定セットを使えるか
        /// </summary>
        public bool CanUseSettingSet
        {
            get => _canUseSettingSet;
            private set => SetProperty(ref _canUseSettingSet, value);
        }

        /// <summary>
        /// 設定セットの番号(選ぶとその設定セットを呼び出す)
        /// </summary>
        public int SettingSetNumber
        {
            get => _settingSetNumber;
            set => _store.Dispatch(new AutoTrackSettingSetNumberChangedAction { Num = value });
        }

        /// <summary>
        /// 設定セットの保存のボタンを押した時
        /// </summary>
        public DelegateCommand OnSaveSettingSetClicked { get; }

        /// <summary>
        /// 開始位置のボタンを押した時
        /// </summary>
        public DelegateCommand OnStartPositionClicked { get; }

        /// <summary>
        /// アドオンの設定ページのリンクを押した時(表示しているカメラのアドオンの設定ページを開く)
        /// </summary>
        public DelegateCommand OnSettingPageClicked { get; }

        /// <summary>
        /// シルエットの表示を切り替えられるか
        /// </summary>
        public bool CanUseSilhouette
        {
            get => _canUseSilhouette;
            private set => SetProperty(ref _canUseSilhouette, value);
        }

        /// <summary>
        /// シルエットを表示するか(切り替えると表示しているカメラの表示を変える)
        /// </summary>
        public bool IsSilhouetteOn
        {
            get => _isSilhouetteOn;
            // Converts the bool to SilhouetteDisplay for the displayed camera only; with no
            // qualifying camera the MacAddress sent is empty.
            set => _store.Dispatch(new SilhouetteDisplayChangedAction { MacAddress = _macAddress, SilhouetteDisplay = value ? SilhouetteDisplay.On : SilhouetteDisplay.Off });
        }

        private void StateChanged()
        {
            var state = _store.GetState();
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsAutoTrackingAppOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、アドオンの設定のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.AutoTrackConfigState.AutoTrackConfigTable.ContainsKey(c.MacAddress))?.MacAddress;
            // The indexer cannot miss because the camera was chosen only when the table contains
            // its key.
            var config = macAddress is null ? null : state.AutoTrackConfigState.AutoTrackConfigTable[macAddress];
            _macAddress = macAddress ?? string.Empty;

            // With no config the displayed values keep their last contents; only the CanUse flags
            // below are cleared.
            if (config is not null)
            {
                SetProperty(ref _isAutoTrackingOn, config.TrackingEnable.Entity, nameof(IsAutoTrackingOn));
                SetProperty(ref _isDisplaySizeOn, config.ZoomControlEnable.Entity, nameof(IsDisplaySizeOn));
                SetProperty(ref _isAutoZoomOn, config.AutoZoomEnable.Entity, nameof(IsAutoZoomOn));
                SetProperty(ref _settingSetNumber, config.CurrentSettingSetNo.Entity, nameof(SettingSetNumber));
                // Read from the camera list rather than the add-on config; Any yields false when
                // no entry matches, so the toggle shows Off.
                SetProperty(ref _isSilhouetteOn, state.ApplicationState.CameraList.Entity.Any(c => c.MacAddress == macAddress && c.Silhouette == SilhouetteDisplay.On), nameof(IsSilhouetteOn));

                // 表示するカメラ・カメラの値が変わった時にスライダーを動かす
                var shownValues = $"{macAddress}|{config.TargetSizeLevel.Entity}|{config.Sensitivity.Entity}";
                if (shownValues != _shownValues)
                {
                    _shownValues = shownValues;
                    DisplaySize = config.TargetSizeLevel.Entity;
                    Sensitivity = config.Sensitivity.Entity;
                }
            }

            // 値を表示してから、操作できるかを変える
            CanUseAutoTracking = config is not null && config.IsExecuteAutoTrack.Entity;
            // Every flag below starts with CanUseAutoTracking, so when it is false the &&
            // short-circuits and a null config is never dereferenced; the ! only silences the
            // nullable warning.
            CanUseDisplaySize = CanUseAutoTracking && !config!.IsLimitZoomControlEnable.Entity && !config.IsFixedValueTargetSizeLevel.Entity;
            // Example: IsLimitZoomControlEnable true disables the display-size slider even while
            // tracking is usable, but auto zoom depends only on its own limit flag.
            CanUseAutoZoom = CanUseAutoTracking && !config!.IsLimitAutoZoomEnable.Entity;
            CanUseSensitivity = CanUseAutoTracking && !config!.IsFixedValueSensitivity.Entity;
            CanUseSettingSet = CanUseAutoTracking && !config!.IsFixedSettingSet.Entity;
            CanUseSilhouette = CanUseAutoTracking && !config!.IsLimitSilhouetteDisplay.Entity;
        }
    }
}
