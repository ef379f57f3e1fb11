/*
 * Projects the Redux store's application and camera information state into bindable flags and
 * slider values for the pan, tilt, zoom and focus controls, and turns button and slider input into
 * store actions. Two store subscriptions run StateChanged and InfoStateChanged. These rebuild the
 * set of controlled cameras in the selected group, recompute the permission flags, the CanControl
 * summary, the zoom ceiling and the slider positions. Every pan/tilt, zoom and focus button goes
 * through a Dispatch helper that shares one gate flag. Any stop action closes that gate for 100
 * ms, and input dispatched in that window is dropped.
 */
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.Focus;
using Prism.Commands;
using Prism.Mvvm;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// Holds no camera state of its own beyond cached view values; the store is the source of
    /// truth, and the flags here are rebuilt from it whenever the relevant state slices change.
    /// </summary>
    public class CameraOperationPTZFViewModel : BindableBase
    {
        /// <summary>
        /// Inclusive range of the pan/tilt speed slider, 1 to 16.
        /// </summary>
        public const int MaxPtSpeedSliderValue = 16;
        public const int MinPtSpeedSliderValue = 1;
        /// <summary>
        /// Used both to dispatch actions and to read the latest state on every notification; the
        /// methods below call GetState again rather than reusing a snapshot.
        /// </summary>
        private readonly IStore<State> _store;
        /// <summary>
        /// Initial values only; the constructor overwrites both from the store right after
        /// subscribing.
        /// </summary>
        private double _ptSliderValue = 8;
        private double _zoomSliderValue = 8;

        /// <summary>
        /// Backing fields for the permission flags, written only by the state handlers through the
        /// private setters below.
        /// </summary>
        private bool _canControl;
        private bool _isAutoFocus;
        private bool _canOneShotAF;
        private bool _canUseFocus;
        private bool _canPtControl;
        private bool _canZoomControl;
        /// <summary>
        /// PTZFの操作が可能かどうか(一時的な操作禁止用)
        /// </summary>
        private bool _canControlPTZF = true;

        /// <summary>
        /// Fallback ceiling used by the constructor's first zoom slider value and kept whenever no
        /// controlled camera is found.
        /// </summary>
        private int _selectedCameraMaxZoomSpeed = 23;

        public CameraOperationPTZFViewModel(IStore<State> store)
        {
            // The anonymous wrapper makes DistinctUntilChanged compare the selected slice through
            // its Equals, so a handler runs only when that slice differs from the one last seen.
            _store = store;

            // stateの中でApplicationStateが更新されたとき
            store.Select(s => new { s.ApplicationState }).DistinctUntilChanged()
                 .Subscribe(_ => this.StateChanged());

            // stateの中でInformationStateが更新されたとき
            store.Select(s => new { s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => this.InfoStateChanged());

            // PtSpeed is taken as the slider position directly, with no scaling.
            this.PtSliderValue = _store.GetState().ApplicationState.PtSpeed.Entity;
            // The zoom slider is shown in camera speed units: the stored percentage times the
            // ceiling. With the default ceiling 23 and a stored 0.5 this gives 11.5.
            this.ZoomSliderValue = SelectedCameraMaxZoomSpeed * _store.GetState().ApplicationState.ZSpeedPercentage.Entity;
        }

        /// <summary>
        /// 操作可能かどうか
        /// PT、Z、F
        /// </summary>
        public bool CanControl
        {
            get => _canControl;
            private set => SetProperty(ref _canControl, value);
        }

        /// <summary>
        /// 操作ができるカメラが全てオートフォーカスかどうか
        /// </summary>
        public bool IsAutoFocus
        {
            get => _isAutoFocus;
            // The setter is public, but StateChanged and InfoStateChanged overwrite it from camera
            // state whenever they run UpdateIsAutoFocus.
            set => SetProperty(ref _isAutoFocus, value);
        }

        /// <summary>
        /// ワンショットAFができるかどうか
        /// </summary>
        public bool CanOneShotAF
        {
            get => _canOneShotAF;
            private set => SetProperty(ref _canOneShotAF, value);
        }

        /// <summary>
        /// Focusが操作できるかどうか
        /// </summary>
        public bool CanUseFocus
        {
            get => _canUseFocus;
            private set => SetProperty(ref _canUseFocus, value);
        }

        /// <summary>
        /// PTのボタンやスライダーが動かせるかどうか
        /// </summary>
        public bool CanPtControl
        {
            get => _canPtControl;
            private set => SetProperty(ref _canPtControl, value);
        }

        /// <summary>
        /// Zのボタンやスライダーが動かせるかどうか
        /// </summary>
        public bool CanZoomControl
        {
            get => _canZoomControl;
            private set => SetProperty(ref _canZoomControl, value);
        }

        /// <summary>
        /// PTスライダーの値
        /// </summary>
        public double PtSliderValue
        {
            get => _ptSliderValue;
            // Setting this only updates the binding; the store hears of slider moves through
            // OnPtSliderValueChanged, and StateChanged writes the field directly when PtSpeed
            // changes.
            set => SetProperty(ref _ptSliderValue, value);
        }

        /// <summary>
        /// Zスライダーの値
        /// </summary>
        public double ZoomSliderValue
        {
            get => _zoomSliderValue;
            // Holds camera speed units, not the percentage kept in the store;
            // OnZSliderValueChanged converts back.
            set => SetProperty(ref _zoomSliderValue, value);
        }

        /// <summary>
        /// 選択中のカメラの最大ズーム速度
        /// 選択中のカメラが0ならば前回の値を入れる
        /// </summary>
        public int SelectedCameraMaxZoomSpeed
        {
            get => _selectedCameraMaxZoomSpeed;
            // Kept as the divisor that turns the zoom slider position back into a percentage.
            set => SetProperty(ref _selectedCameraMaxZoomSpeed, value);
        }

        /// <summary>
        /// ボタンから手を離したとき
        /// Pan:Stop,Tilt:Stop:
        /// </summary>
        public DelegateCommand OnPanStopTiltStopButtonUp
        {
            get
            {
                // Each get builds a new command with no CanExecute, so these buttons stay enabled
                // whatever CanControl says; only the _canControlPTZF gate can suppress them.
                return new DelegateCommand(() =>
                {
                    // Stopping both axes also starts the short PTZF pause in
                    // DispatchPtButtonUpDownAction.
                    DispatchPtButtonUpDownAction(new PtParameters() { PanParameter = PanParameter.Stop, TiltParameter = TiltParameter.Stop });
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// Pan:Left, Tilt:Up
        /// </summary>
        public DelegateCommand OnPanLeftTiltUpButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchPtButtonUpDownAction(new PtParameters() { PanParameter = PanParameter.Left, TiltParameter = TiltParameter.Up });
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// Pan:Left
        /// </summary>
        public DelegateCommand OnPanLeftButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // The tilt axis keeps PtParameters' default value here; if that value equals
                    // Stop, this press also starts the pause.
                    DispatchPtButtonUpDownAction(new PtParameters() { PanParameter = PanParameter.Left });
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// Pan:Left, Tilt:Down
        /// </summary>
        public DelegateCommand OnPanLeftTiltDownButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchPtButtonUpDownAction(new PtParameters() { PanParameter = PanParameter.Left, TiltParameter = TiltParameter.Down });
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// Tilt:Up
        /// </summary>
        public DelegateCommand OnTiltUpButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchPtButtonUpDownAction(new PtParameters() { TiltParameter = TiltParameter.Up });
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// Tilt:Down
        /// </summary>
        public DelegateCommand OnTiltDownButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchPtButtonUpDownAction(new PtParameters() { TiltParameter = TiltParameter.Down });
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// Pan:Right, Tilt:Up
        /// </summary>
        public DelegateCommand OnPanRightTiltUpButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchPtButtonUpDownAction(new PtParameters() { PanParameter = PanParameter.Right, TiltParameter = TiltParameter.Up });
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// Pan:Right
        /// </summary>
        public DelegateCommand OnPanRightButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchPtButtonUpDownAction(new PtParameters() { PanParameter = PanParameter.Right });
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// Pan:Right, Tilt:Down
        /// </summary>
        public DelegateCommand OnPanRightTiltDownButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchPtButtonUpDownAction(new PtParameters() { PanParameter = PanParameter.Right, TiltParameter = TiltParameter.Down });
                });
            }
        }

        /// <summary>
        /// ボタンから手を離したとき
        /// </summary>
        public DelegateCommand OnZoomButtonUp
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Zoom stop is the only zoom parameter that starts the pause.
                    DispatchZoomButtonUpDownAction(ZoomParameter.Stop);
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// テレ方向に進める
        /// </summary>
        public DelegateCommand OnZoomTeleButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchZoomButtonUpDownAction(ZoomParameter.Tele);
                });
            }
        }

        /// <summary>
        /// ボタンを押し込んでいるとき
        /// ワイド方向に進める
        /// </summary>
        public DelegateCommand OnZoomWideButtonDown
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchZoomButtonUpDownAction(ZoomParameter.Wide);
                });
            }
        }

        private DelegateCommand<double?> _onPtSliderValueChanged;
        /// <summary>
        /// PTのスライダーを動かしている時に発行される
        /// </summary>
        public DelegateCommand<double?> OnPtSliderValueChanged
        {
            get
            {
                // Cached so the ObservesProperty hook stays attached to one instance; execution is
                // allowed only while CanControl is true.
                return _onPtSliderValueChanged = _onPtSliderValueChanged ?? new DelegateCommand<double?>((ticks) =>
                {
                    // The nullable tick value is forwarded unchanged, with no rounding or range
                    // check.
                    _store.Dispatch(new PtSliderValueChangedAction { Ticks = ticks });
                }, _ => CanControl)
                .ObservesProperty(() => CanControl);
            }
        }
        
        private DelegateCommand<double?> _onZSliderValueChanged;
        /// <summary>
        /// Zのスライダーを動かしている時に発行される
        /// </summary>
        public DelegateCommand<double?> OnZSliderValueChanged
        {
            get
            {
                return _onZSliderValueChanged = _onZSliderValueChanged ?? new DelegateCommand<double?>((ticks) =>
                {
                    // Converts slider units back to a percentage of the ceiling: ticks 11.5 with a
                    // ceiling of 23 sends 0.5. The parameter must be non-null, because Value is
                    // read directly.
                    _store.Dispatch(new ZSliderValueChangedAction { TicksPercentage = ticks.Value / SelectedCameraMaxZoomSpeed });
                },
                _ => CanControl)
                .ObservesProperty(() => CanControl);
            }
        }

        private DelegateCommand<bool?> _onChangeFocusModeClicked;
        /// <summary>
        /// フォーカスのオートとマニュアルを切り替えるトグルボタンを押したとき
        /// </summary>
        public DelegateCommand<bool?> OnChangeFocusModeClicked
        {
            get
            {
                // Shares the CanControl gate with the sliders; the toggle's nullable state is
                // interpreted in DispatchFocusModeToggleButtonClickedAction.
                return _onChangeFocusModeClicked = _onChangeFocusModeClicked ?? new DelegateCommand<bool?>(DispatchFocusModeToggleButtonClickedAction,
                    _ => CanControl)
                    .ObservesProperty(() => CanControl);
            }
        }

        /// <summary>
        /// フォーカスを近づけるボタンを押した時(速度:SpeedHigh)
        /// </summary>
        public DelegateCommand OnFocusNearButtonDownHigh
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchFocusButtonUpDownAction(FocusParameter.Near, FocusSpeedParameter.High);
                });
            }
        }

        /// <summary>
        /// フォーカスを近づけるボタンを押した時(速度:SpeedMedium)
        /// </summary>
        public DelegateCommand OnFocusNearButtonDownMedium
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchFocusButtonUpDownAction(FocusParameter.Near, FocusSpeedParameter.Medium);
                });
            }
        }

        /// <summary>
        /// フォーカスを近づけるボタンを押した時(速度:SpeedLow)
        /// </summary>
        public DelegateCommand OnFocusNearButtonDownLow
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchFocusButtonUpDownAction(FocusParameter.Near, FocusSpeedParameter.Low);
                });
            }
        }

        /// <summary>
        /// フォーカスを遠ざけるボタンを押した時(速度:SpeedHigh)
        /// </summary>
        public DelegateCommand OnFocusFarButtonDownHigh
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchFocusButtonUpDownAction(FocusParameter.Far, FocusSpeedParameter.High);
                });
            }
        }

        /// <summary>
        /// フォーカスを遠ざけるボタンを押した時(速度:SpeedMedium)
        /// </summary>
        public DelegateCommand OnFocusFarButtonDownMedium
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchFocusButtonUpDownAction(FocusParameter.Far, FocusSpeedParameter.Medium);
                });
            }
        }

        /// <summary>
        /// フォーカスを遠ざけるボタンを押した時(速度:SpeedLow)
        /// </summary>
        public DelegateCommand OnFocusFarButtonDownLow
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    DispatchFocusButtonUpDownAction(FocusParameter.Far, FocusSpeedParameter.Low);
                });
            }
        }

        /// <summary>
        /// フォーカスを近づける、遠ざけるボタンから手を離したとき
        /// </summary>
        public DelegateCommand OnFocusNearFarButtonUp
        {
            get
            {
                return new DelegateCommand(() =>
                {
                    // Stop is paired with speed None because a release carries no speed.
                    DispatchFocusButtonUpDownAction(FocusParameter.Stop, FocusSpeedParameter.None);
                });
            }
        }

        private DelegateCommand? _onOneshotAutoFocusButtonClicked;
        /// <summary>
        /// ワンショットオートフォーカスボタンを押した時
        /// </summary>
        public DelegateCommand OnOneshotAutoFocusButtonClicked
        {
            get
            {
                // Enabled by CanControl, not by CanOneShotAF; the two flags are computed
                // separately.
                return _onOneshotAutoFocusButtonClicked = _onOneshotAutoFocusButtonClicked ?? new DelegateCommand(() =>
                {
                    _store.Dispatch(new OneshotAutoFocusButtonClickedAction());
                }, () => CanControl)
                .ObservesProperty(() => CanControl);
            }
        }

        private void DispatchPtButtonUpDownAction(PtParameters parameter)
        {
            // While a recent stop's pause is running, the press is dropped without any action
            // being sent.
            if (!_canControlPTZF)
                return;
            // Either axis being Stop counts as a stop, so a pause starts even when the other axis
            // is still moving.
            if (parameter.PanParameter == PanParameter.Stop || parameter.TiltParameter == TiltParameter.Stop)
                DisablePtzfShortTime();
            // The stop action itself is still sent: the gate was checked before
            // DisablePtzfShortTime closed it.
            _store.Dispatch(new PtButtonUpDownAction { Parameters = parameter });
        }

        private void DispatchZoomButtonUpDownAction(ZoomParameter parameter)
        {
            if (!_canControlPTZF)
                return;
            // Same ordering as pan/tilt: check the gate, close it on Stop, then dispatch the stop.
            if (parameter == ZoomParameter.Stop)
                DisablePtzfShortTime();
            _store.Dispatch(new ZoomButtonUpDownAction { Parameter = parameter });
        }

        private void DispatchFocusButtonUpDownAction(FocusParameter parameter, FocusSpeedParameter speedParameter)
        {
            if (!_canControlPTZF)
                return;
            // Near and Far map to separate actions carrying the speed; any other parameter value
            // dispatches nothing.
            switch (parameter)
            {
                case FocusParameter.Near:
                    _store.Dispatch(new FocusNearButtonDownAction { Parameter = speedParameter });
                    break;
                case FocusParameter.Far:
                    _store.Dispatch(new FocusFarButtonDownAction { Parameter = speedParameter });
                    break;
                case FocusParameter.Stop:
                    DisablePtzfShortTime();
                    _store.Dispatch(new FocusNearFarButtonUpAction { Parameter = speedParameter });
                    break;
            }
        }

        private void DispatchFocusModeToggleButtonClickedAction(bool? doesChangeAuto)
        {
            // A null toggle state sends nothing; true selects Auto and false selects Manual.
            if (doesChangeAuto != null)
                _store.Dispatch(new FocusModeToggleButtonClickedAction { Mode = doesChangeAuto.Value ? Mode.Auto : Mode.Manual });
        }

        private void StateChanged()
        {
            // Only slices whose IsChanged flag is true are reprocessed; the three checks are
            // independent and can all run in one call.
            var appState = _store.GetState().ApplicationState;

            // 選択カメラが変更されたとき
            if (appState.GroupList.IsChanged == true)
            {
                UpdateIsAutoFocus();
                // Single requires exactly one selected group and throws otherwise. Only cameras
                // marked DoesControl are kept, identified by MAC address.
                var selectedGroupCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected)
                                                                                              .GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress);
                // Deferred query keyed by MAC address into the information table; each Update call
                // below enumerates it again. Cameras without a table entry are skipped.
                var selectedCameras = _store.GetState().InformationState.CameraInformationTable.Where(i => selectedGroupCameras.Contains(i.Key))
                                                                                               .Select(i => i.Value);
                UpdateCanControlPTZF(selectedCameras);
                UpdateSelectedCameraMaxZoomSpeed(selectedCameras);
                UpdateSelectedCameraZoomSpeed(selectedCameras);
                // Runs after UpdateCanControlPTZF so the summary uses the new flags. It is true if
                // any focus, pan/tilt or zoom control is enabled; CanOneShotAF is not included.
                CanControl = CanUseFocus || CanPtControl || CanZoomControl;
            }

            // PT速度が変更されたとき
            if (appState.PtSpeed.IsChanged == true)
            {
                // Writes the field and raises the notification directly, so the view is told even
                // if the value is unchanged.
                _ptSliderValue = appState.PtSpeed.Entity;
                RaisePropertyChanged(nameof(PtSliderValue));
            }

            //Zの速度が変更されたとき
            if (appState.ZSpeedPercentage.IsChanged == true)
            {
                // Same selection as above, rebuilt because the zoom percentage can change without
                // the group list changing.
                var selectedGroupCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected)
                                                                                              .GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress);
                var selectedCameras = _store.GetState().InformationState.CameraInformationTable.Where(i => selectedGroupCameras.Contains(i.Key))
                                                                                               .Select(i => i.Value);
                UpdateSelectedCameraZoomSpeed(selectedCameras);
            }
        }

        private void InfoStateChanged()
        {
            // カメラのオートフォーカス状態がが変更されたとき
            if (_store.GetState().InformationState.CameraInformationTable.Any(s => s.Value.Focus.IsChanged ||
                                                                                   s.Value.LensFocusSwitchStatus.IsChanged ||
                                                                                   s.Value.IsMountingLens.IsChanged ||
                                                                                   s.Value.LensZoomSwitchStatus.IsChanged ||
                                                                                   s.Value.AutoFocusLock.IsChanged))
            {
                // Triggered when any camera in the table has one of these flags changed, not only
                // controlled cameras; the recomputation then covers only the selected group's
                // controlled ones.
                UpdateIsAutoFocus();
                var selectedGroupCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected)
                                                                                              .GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress);
                var selectedCameras = _store.GetState().InformationState.CameraInformationTable.Where(i => selectedGroupCameras.Contains(i.Key))
                                                                                               .Select(i => i.Value);
                UpdateCanControlPTZF(selectedCameras);
                // Recomputed after the flags are refreshed, as in StateChanged; the zoom ceiling
                // is left alone in this branch.
                CanControl = CanUseFocus || CanPtControl || CanZoomControl;
            }

            //Zの速度が変更されたとき
            if (_store.GetState().InformationState.CameraInformationTable.Any(s => s.Value.MaxZoomSpeed.IsChanged))
            {
                // Runs on a max zoom speed change of any camera in the table. Both the ceiling and
                // the slider are refreshed so the slider's units match the new ceiling.
                var selectedGroupCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected)
                                                                                              .GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress);
                var selectedCameras = _store.GetState().InformationState.CameraInformationTable.Where(i => selectedGroupCameras.Contains(i.Key))
                                                                                               .Select(i => i.Value);
                UpdateSelectedCameraMaxZoomSpeed(selectedCameras);
                UpdateSelectedCameraZoomSpeed(selectedCameras);
            }
        }

        private void UpdateIsAutoFocus()
        {
            var appState = _store.GetState().ApplicationState;
            // Materialized once so the Contains checks below use a fixed list.
            var targetCameras = appState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress).ToList();
            // With no controlled cameras the result is false rather than the true that All would
            // give on an empty set.
            if (targetCameras.Count() > 0)
            {
                // True only if every matching table entry is in Auto mode. When none of the listed
                // MAC addresses exist in the table, All over no entries yields true.
                IsAutoFocus = _store.GetState().InformationState.CameraInformationTable.Where(c => targetCameras.Contains(c.Key))
                                                                          .All(c => c.Value.Focus.Entity.FocusMode == Mode.Auto);
            }
            else
            {
                // Also reached when the selected group controls no cameras.
                IsAutoFocus = false;
            }
        }

        /// <summary>
        /// view群の使用制限を更新する
        /// </summary>
        private void UpdateCanControlPTZF(IEnumerable<CameraInformation> infos)
        {
            // OneShotAFが可能かどうか
            CanOneShotAF = infos.Any(i => InformationViewDependencyList.Instance.CheckDependency(i, ViewDependencyFunction.OneShotAF) == CanUseStatus.Enable);
            // フォーカス操作が可能かどうか
            CanUseFocus = infos.Any(i => InformationViewDependencyList.Instance.CheckDependency(i, ViewDependencyFunction.Focus) == CanUseStatus.Enable);
            // パン・チルト操作が可能かどうか
            CanPtControl = infos.Any(i => InformationViewDependencyList.Instance.CheckDependency(i, ViewDependencyFunction.PTControl) == CanUseStatus.Enable);
            // ズーム操作が可能かどうか
            CanZoomControl = infos.Any(i => InformationViewDependencyList.Instance.CheckDependency(i, ViewDependencyFunction.ZoomControl) == CanUseStatus.Enable);
        }

        /// <summary>
        /// PTZFの操作を一時的に禁止にする
        /// </summary>
        private async void DisablePtzfShortTime()
        {
            // Closes the shared gate synchronously, before the caller dispatches, so the caller's
            // own stop action still goes out.
            _canControlPTZF = false;
            // async void: the caller continues at once and never observes this delay. Overlapping
            // calls are not tracked, so the first delay to finish reopens the gate.
            await Task.Delay(100);
            // Reopens pan/tilt, zoom and focus input together after about 100 ms.
            _canControlPTZF = true;
        }

        /// <summary>
        /// 複数のカメラの最大Zの値から最低値を取ってスピードを更新する
        /// </summary>
        private void UpdateSelectedCameraMaxZoomSpeed(IEnumerable<CameraInformation> infos)
        {
            // Uses the smallest ceiling among controlled cameras so a shared speed stays within
            // every camera's limit. Cameras at 23 and 15 give 15; with none selected the previous
            // value is kept.
            SelectedCameraMaxZoomSpeed = infos.Any() ? infos.Select(g => g.MaxZoomSpeed.Entity).ToList().Min() : SelectedCameraMaxZoomSpeed;
        }

        /// <summary>
        /// 現在のズームのスライダーの値を更新
        /// </summary>
        private void UpdateSelectedCameraZoomSpeed(IEnumerable<CameraInformation> infos)
        {
            // Computes the same minimum itself rather than reading SelectedCameraMaxZoomSpeed,
            // then scales by the stored percentage. Ceilings 23 and 15 with 0.4 give a slider
            // value of 6; with no cameras the slider keeps its value.
            ZoomSliderValue = infos.Any() ? infos.Select(g => g.MaxZoomSpeed.Entity).ToList().Min() * _store.GetState().ApplicationState.ZSpeedPercentage.Entity : ZoomSliderValue;
        }

    }
}
