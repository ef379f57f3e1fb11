/*
 * Turns a pressed or released function key into a Redux action for the cameras. A caller first
 * maps a KeyInfo to a ControllerFunction with SearchFunction or CheckPTZFKey. IdentifyAction then
 * checks what the selected group's controlled cameras allow and returns a parameterless delegate,
 * which is NoOperation when the function is blocked. When the caller runs that delegate, it reads
 * the store again and dispatches only if the value can still move within its range. The
 * _canControlPTZF flag is shared by the pan/tilt, zoom and focus delegates: a stop turns it off
 * for about 100 ms, and start commands that arrive during that time are dropped.
 */
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Interactions;
using MultiCameraController.Models.States;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// Every public entry returns either a ControllerFunction or an Action that has not run yet, so
    /// nothing is dispatched until the caller invokes the delegate. The private Create…Action
    /// helpers return null when the value is already at its limit or the camera cannot use the
    /// feature, and their wrapper lambdas dispatch only non-null results.
    /// </summary>
    public class FunctionKeyAssignmentList
    {
        /// <summary>
        /// Every gate check and every delegate reads a fresh state from this store through GetState
        /// and sends its result through Dispatch. Nothing in the class caches camera state between
        /// calls.
        /// </summary>
        private readonly IStore<State> _store;
        /// <summary>
        /// Set once at construction. It gates every control-target function (single select, multi
        /// select, release, select all) and also prepares and plays traces, which additionally need
        /// a controlled camera.
        /// </summary>
        private readonly bool _canChangeControlTarget;

        /// <summary>
        /// These page bounds make the preset page run from 1 to 10. The page delegates compare the
        /// current page with them before dispatching, so Next on page 10 and Previous on page 1
        /// dispatch nothing.
        /// </summary>
        private readonly int _maximunPageNumber = 10;
        private readonly int _minimunPageNumber = 1;
        /// <summary>
        /// This is the number of presets per page. ApplyPreset turns a key number from 1 to 10 and
        /// the current page into one global preset number.
        /// </summary>
        private readonly int _presetNumberCount = 10;

        /// <summary>
        /// Shared by ControlPT, ControlZoom and ControlFocus. DisablePtzfShortTime sets it to false
        /// for about 100 ms after a stop, and during that time start commands are dropped. Stop
        /// commands are still dispatched because their dispatch comes before the flag is checked.
        /// </summary>
        private bool _canControlPTZF = true;

        /// <summary>
        /// Leaves _store and Assignments null, so the other constructor or a set of Assignments is
        /// needed before any lookup or IdentifyAction call on this instance.
        /// </summary>
        public FunctionKeyAssignmentList()
        {
        }

        /// <summary>
        /// Stores the list reference as given. Later changes made through Assignments, or by
        /// whoever holds the list, are seen by SearchFunction and CheckPTZFKey.
        /// </summary>
        public FunctionKeyAssignmentList(IStore<State> store, List<FunctionKeyAssignment> assignments, bool canChangeControlTarget)
        {
            _store = store;
            Assignments = assignments;
            _canChangeControlTarget = canChangeControlTarget;
        }

        /// <summary>
        /// Both lookups scan this list in order with List.Find, so when two entries match, the
        /// earlier one wins.
        /// </summary>
        public List<FunctionKeyAssignment> Assignments { get; set; }

        /// <summary>
        /// isUp is true for a key release. The capability gates are evaluated once against the
        /// state at call time, but the returned delegate reads the store again when it is invoked.
        /// </summary>
        public Action IdentifyAction(ControllerFunction function, bool isUp = false)
        {
            // This snapshot only feeds isTargetSelected. The Can… helpers each call GetState
            // themselves.
            State state = _store.GetState();

            // The stop delegates are built up front so the release arms can share them. They pass
            // no capability gate, so releasing a motion key always produces a stop, even when the
            // press itself was blocked.
            Action actionPanStop = ControlPT(new PtParameters() { PanParameter = PanParameter.Stop });
            Action actionTiltStop = ControlPT(new PtParameters() { TiltParameter = TiltParameter.Stop });
            Action actionZoomStop = ControlZoom(ZoomParameter.Stop);
            Action actionFocusStop = ControlFocus(FocusParameter.Stop, FocusSpeedParameter.None);
            Action actionAllStop = ControlPT(new PtParameters() { PanParameter = PanParameter.Stop, TiltParameter = TiltParameter.Stop });

            // Single throws InvalidOperationException unless exactly one group is selected. The
            // value is true when at least one camera in that group is controlled. It gates
            // presets, preset pages, focus, one-shot AF, auto-focus toggling and traces.
            bool isTargetSelected = state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Any(i => i.DoesControl);

            (bool canControlPT, bool canControlZoom) = CanControlPTZ();
            // Exposure, white balance, OSD menu, assign buttons and focus target each need exactly
            // one controlled camera, while the pan/tilt and zoom gates above accept any number as
            // long as one of them supports the feature.
            bool canControlExposure = CanControlExposure();
            bool canControlWhiteBalance = CanControlWhiteBalance();
            bool canControlOsdMenu = CanControlOsdMenu();

            // Computed whether or not the function is an assign key, so it reads the store on
            // every call.
            var enableStatusAssignButton = GetEnableStatusAssignButton();

            // True only for a single connectable controlled camera whose FocusTarget dependency is
            // enabled.
            bool isChangingFocusTarget = CanChangeFocusTarget();

            // Arms are tested top to bottom, and each "when isUp" arm comes before its press arm,
            // so a release never reaches the press arm. On release, the 16 motion functions map to
            // a stop delegate and every other function maps to NoOperation. A press returns the
            // real delegate only when its gate is true. Examples: PanRight released gives
            // actionPanStop; FocusNear pressed with no controlled camera gives NoOperation.
            // ChangeControlTargetN and MultiSelectControlTargetN pass order N−1, so key 1 targets
            // order 0. Functions not listed, including None, fall to the discard arm.
            Action action = function switch
            {
                ControllerFunction.PanLeftTiltUp when isUp => actionAllStop,
                ControllerFunction.PanLeftTiltUp => canControlPT ? ControlPT(new PtParameters() { PanParameter = PanParameter.Left, TiltParameter = TiltParameter.Up }) : NoOperation,
                ControllerFunction.TiltUp when isUp => actionTiltStop,
                ControllerFunction.TiltUp => canControlPT ? ControlPT(new PtParameters() { TiltParameter = TiltParameter.Up }) : NoOperation,
                ControllerFunction.PanRightTiltUp when isUp => actionAllStop,
                ControllerFunction.PanRightTiltUp => canControlPT ? ControlPT(new PtParameters() { PanParameter = PanParameter.Right, TiltParameter = TiltParameter.Up }) : NoOperation,
                ControllerFunction.PanRight when isUp => actionPanStop,
                ControllerFunction.PanRight => canControlPT ? ControlPT(new PtParameters() { PanParameter = PanParameter.Right }) : NoOperation,
                ControllerFunction.PanRightTiltDown when isUp => actionAllStop,
                ControllerFunction.PanRightTiltDown => canControlPT ? ControlPT(new PtParameters() { PanParameter = PanParameter.Right, TiltParameter = TiltParameter.Down }) : NoOperation,
                ControllerFunction.TiltDown when isUp => actionTiltStop,
                ControllerFunction.TiltDown => canControlPT ? ControlPT(new PtParameters() { TiltParameter = TiltParameter.Down }) : NoOperation,
                ControllerFunction.PanLeftTiltDown when isUp => actionAllStop,
                ControllerFunction.PanLeftTiltDown => canControlPT ? ControlPT(new PtParameters() { PanParameter = PanParameter.Left, TiltParameter = TiltParameter.Down }) : NoOperation,
                ControllerFunction.PanLeft when isUp => actionPanStop,
                ControllerFunction.PanLeft => canControlPT ? ControlPT(new PtParameters() { PanParameter = PanParameter.Left }) : NoOperation,
                ControllerFunction.ZoomTele when isUp => actionZoomStop,
                ControllerFunction.ZoomTele => canControlZoom ? ControlZoom(ZoomParameter.Tele) : NoOperation,
                ControllerFunction.ZoomWide when isUp => actionZoomStop,
                ControllerFunction.ZoomWide => canControlZoom ? ControlZoom(ZoomParameter.Wide) : NoOperation,
                ControllerFunction.PresetPageNext when isUp => NoOperation,
                ControllerFunction.PresetPageNext => isTargetSelected ? ControlPresetPageNext() : NoOperation,
                ControllerFunction.PresetPagePrevious when isUp => NoOperation,
                ControllerFunction.PresetPagePrevious => isTargetSelected ? ControlPresetPagePrevious() : NoOperation,
                ControllerFunction.ApplyPresetHome when isUp => NoOperation,
                ControllerFunction.ApplyPresetHome => isTargetSelected ? ApplyPresetHome() : NoOperation,
                ControllerFunction.ApplyPreset1 when isUp => NoOperation,
                ControllerFunction.ApplyPreset1 => isTargetSelected ? ApplyPreset(1) : NoOperation,
                ControllerFunction.ApplyPreset2 when isUp => NoOperation,
                ControllerFunction.ApplyPreset2 => isTargetSelected ? ApplyPreset(2) : NoOperation,
                ControllerFunction.ApplyPreset3 when isUp => NoOperation,
                ControllerFunction.ApplyPreset3 => isTargetSelected ? ApplyPreset(3) : NoOperation,
                ControllerFunction.ApplyPreset4 when isUp => NoOperation,
                ControllerFunction.ApplyPreset4 => isTargetSelected ? ApplyPreset(4) : NoOperation,
                ControllerFunction.ApplyPreset5 when isUp => NoOperation,
                ControllerFunction.ApplyPreset5 => isTargetSelected ? ApplyPreset(5) : NoOperation,
                ControllerFunction.ApplyPreset6 when isUp => NoOperation,
                ControllerFunction.ApplyPreset6 => isTargetSelected ? ApplyPreset(6) : NoOperation,
                ControllerFunction.ApplyPreset7 when isUp => NoOperation,
                ControllerFunction.ApplyPreset7 => isTargetSelected ? ApplyPreset(7) : NoOperation,
                ControllerFunction.ApplyPreset8 when isUp => NoOperation,
                ControllerFunction.ApplyPreset8 => isTargetSelected ? ApplyPreset(8) : NoOperation,
                ControllerFunction.ApplyPreset9 when isUp => NoOperation,
                ControllerFunction.ApplyPreset9 => isTargetSelected ? ApplyPreset(9) : NoOperation,
                ControllerFunction.ApplyPreset10 when isUp => NoOperation,
                ControllerFunction.ApplyPreset10 => isTargetSelected ? ApplyPreset(10) : NoOperation,
                ControllerFunction.PtSpeedUp when isUp => NoOperation,
                ControllerFunction.PtSpeedUp => canControlPT ? PtSpeedUp() : NoOperation,
                ControllerFunction.PtSpeedDown when isUp => NoOperation,
                ControllerFunction.PtSpeedDown => canControlPT ? PtSpeedDown() : NoOperation,
                ControllerFunction.ZoomSpeedUp when isUp => NoOperation,
                ControllerFunction.ZoomSpeedUp => canControlZoom ? ZoomSliderUp() : NoOperation,
                ControllerFunction.ZoomSpeedDown when isUp => NoOperation,
                ControllerFunction.ZoomSpeedDown => canControlZoom ? ZoomSliderDown() : NoOperation,
                ControllerFunction.AutoFocusOnOff when isUp => NoOperation,
                ControllerFunction.AutoFocusOnOff => isTargetSelected ? AutoFocusOnOff() : NoOperation,
                ControllerFunction.FocusFarLow when isUp => actionFocusStop,
                ControllerFunction.FocusFarLow => isTargetSelected ? ControlFocus(FocusParameter.Far, FocusSpeedParameter.Low) : NoOperation,
                ControllerFunction.FocusFar when isUp => actionFocusStop,
                ControllerFunction.FocusFar => isTargetSelected ? ControlFocus(FocusParameter.Far, FocusSpeedParameter.Medium) : NoOperation,
                ControllerFunction.FocusFarHigh when isUp => actionFocusStop,
                ControllerFunction.FocusFarHigh => isTargetSelected ? ControlFocus(FocusParameter.Far, FocusSpeedParameter.High) : NoOperation,
                ControllerFunction.FocusNearLow when isUp => actionFocusStop,
                ControllerFunction.FocusNearLow => isTargetSelected ? ControlFocus(FocusParameter.Near, FocusSpeedParameter.Low) : NoOperation,
                ControllerFunction.FocusNear when isUp => actionFocusStop,
                ControllerFunction.FocusNear => isTargetSelected ? ControlFocus(FocusParameter.Near, FocusSpeedParameter.Medium) : NoOperation,
                ControllerFunction.FocusNearHigh when isUp => actionFocusStop,
                ControllerFunction.FocusNearHigh => isTargetSelected ? ControlFocus(FocusParameter.Near, FocusSpeedParameter.High) : NoOperation,
                ControllerFunction.OneShotAf when isUp => NoOperation,
                ControllerFunction.OneShotAf => isTargetSelected ? OneshotAutoFocus() : NoOperation,
                ControllerFunction.ExposureLevelUp when isUp => NoOperation,
                ControllerFunction.ExposureLevelUp => canControlExposure ? IncreaseExposureCompensation() : NoOperation,
                ControllerFunction.ExposureLevelDown when isUp => NoOperation,
                ControllerFunction.ExposureLevelDown => canControlExposure ? DecreaseExposureCompensation() : NoOperation,
                ControllerFunction.IrisAutoOnOff when isUp => NoOperation,
                ControllerFunction.IrisAutoOnOff => canControlExposure ? SwitchIrisAuto() : NoOperation,
                ControllerFunction.IrisUp when isUp => NoOperation,
                ControllerFunction.IrisUp => canControlExposure ? IncreaseIris() : NoOperation,
                ControllerFunction.IrisDown when isUp => NoOperation,
                ControllerFunction.IrisDown => canControlExposure ? DecreaseIris() : NoOperation,
                ControllerFunction.ShutterSpeedUp when isUp => NoOperation,
                ControllerFunction.ShutterSpeedUp => canControlExposure ? IncreaseShutterSpeed() : NoOperation,
                ControllerFunction.ShutterSpeedDown when isUp => NoOperation,
                ControllerFunction.ShutterSpeedDown => canControlExposure ? DecreaseShutterSpeed() : NoOperation,
                ControllerFunction.GainIncrement when isUp => NoOperation,
                ControllerFunction.GainIncrement => canControlExposure ? IncreaseGain() : NoOperation,
                ControllerFunction.GainDecrement when isUp => NoOperation,
                ControllerFunction.GainDecrement => canControlExposure ? DecreaseGain() : NoOperation,
                ControllerFunction.NdFilterIncrement when isUp => NoOperation,
                ControllerFunction.NdFilterIncrement => canControlExposure ? IncreaseNdFilter() : NoOperation,
                ControllerFunction.NdFilterDecrement when isUp => NoOperation,
                ControllerFunction.NdFilterDecrement => canControlExposure ? DecreaseNdFilter() : NoOperation,
                ControllerFunction.ColorTemperatureIncrement when isUp => NoOperation,
                ControllerFunction.ColorTemperatureIncrement => canControlWhiteBalance ? IncreaseColorTemperature() : NoOperation,
                ControllerFunction.ColorTemperatureDecrement when isUp => NoOperation,
                ControllerFunction.ColorTemperatureDecrement => canControlWhiteBalance ? DecreaseColorTemperature() : NoOperation,
                ControllerFunction.OsdMenuControlUp when isUp => NoOperation,
                ControllerFunction.OsdMenuControlUp => canControlOsdMenu ? ControlOsdMenu(OSDCommand.Up) : NoOperation,
                ControllerFunction.OsdMenuControlDown when isUp => NoOperation,
                ControllerFunction.OsdMenuControlDown => canControlOsdMenu ? ControlOsdMenu(OSDCommand.Down) : NoOperation,
                ControllerFunction.OsdMenuControlLeft when isUp => NoOperation,
                ControllerFunction.OsdMenuControlLeft => canControlOsdMenu ? ControlOsdMenu(OSDCommand.Left) : NoOperation,
                ControllerFunction.OsdMenuControlRight when isUp => NoOperation,
                ControllerFunction.OsdMenuControlRight => canControlOsdMenu ? ControlOsdMenu(OSDCommand.Right) : NoOperation,
                ControllerFunction.OsdMenuControlSet when isUp => NoOperation,
                ControllerFunction.OsdMenuControlSet => canControlOsdMenu ? ControlOsdMenu(OSDCommand.Enter) : NoOperation,
                ControllerFunction.OsdMenuControlCancel when isUp => NoOperation,
                ControllerFunction.OsdMenuControlCancel => canControlOsdMenu ? ControlOsdMenu(OSDCommand.Cancel) : NoOperation,
                ControllerFunction.Assign1 when isUp => NoOperation,
                ControllerFunction.Assign1 => enableStatusAssignButton.IsEnableAssignButton1 ? ControlAssignButton(1) : NoOperation,
                ControllerFunction.Assign2 when isUp => NoOperation,
                ControllerFunction.Assign2 => enableStatusAssignButton.IsEnableAssignButton2 ? ControlAssignButton(2) : NoOperation,
                ControllerFunction.Assign3 when isUp => NoOperation,
                ControllerFunction.Assign3 => enableStatusAssignButton.IsEnableAssignButton3 ? ControlAssignButton(3) : NoOperation,
                ControllerFunction.Assign4 when isUp => NoOperation,
                ControllerFunction.Assign4 => enableStatusAssignButton.IsEnableAssignButton4 ? ControlAssignButton(4) : NoOperation,
                ControllerFunction.FocusTargetLeft when isUp => NoOperation,
                ControllerFunction.FocusTargetLeft => isChangingFocusTarget ? ChangeFocusTarget(FocusTargetAction.Prev) : NoOperation,
                ControllerFunction.FocusTargetRight when isUp => NoOperation,
                ControllerFunction.FocusTargetRight => isChangingFocusTarget ? ChangeFocusTarget(FocusTargetAction.Next) : NoOperation,

                ControllerFunction.ChangeControlTarget1 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget1 => _canChangeControlTarget ? ChangeControlTarget(0, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget1 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget1 => _canChangeControlTarget ? ChangeControlTarget(0, false) : NoOperation,
                ControllerFunction.ChangeControlTarget2 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget2 => _canChangeControlTarget ? ChangeControlTarget(1, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget2 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget2 => _canChangeControlTarget ? ChangeControlTarget(1, false) : NoOperation,
                ControllerFunction.ChangeControlTarget3 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget3 => _canChangeControlTarget ? ChangeControlTarget(2, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget3 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget3 => _canChangeControlTarget ? ChangeControlTarget(2, false) : NoOperation,
                ControllerFunction.ChangeControlTarget4 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget4 => _canChangeControlTarget ? ChangeControlTarget(3, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget4 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget4 => _canChangeControlTarget ? ChangeControlTarget(3, false) : NoOperation,
                ControllerFunction.ChangeControlTarget5 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget5 => _canChangeControlTarget ? ChangeControlTarget(4, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget5 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget5 => _canChangeControlTarget ? ChangeControlTarget(4, false) : NoOperation,
                ControllerFunction.ChangeControlTarget6 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget6 => _canChangeControlTarget ? ChangeControlTarget(5, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget6 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget6 => _canChangeControlTarget ? ChangeControlTarget(5, false) : NoOperation,
                ControllerFunction.ChangeControlTarget7 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget7 => _canChangeControlTarget ? ChangeControlTarget(6, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget7 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget7 => _canChangeControlTarget ? ChangeControlTarget(6, false) : NoOperation,
                ControllerFunction.ChangeControlTarget8 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget8 => _canChangeControlTarget ? ChangeControlTarget(7, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget8 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget8 => _canChangeControlTarget ? ChangeControlTarget(7, false) : NoOperation,
                ControllerFunction.ChangeControlTarget9 when isUp => NoOperation,
                ControllerFunction.ChangeControlTarget9 => _canChangeControlTarget ? ChangeControlTarget(8, true) : NoOperation,
                ControllerFunction.MultiSelectControlTarget9 when isUp => NoOperation,
                ControllerFunction.MultiSelectControlTarget9 => _canChangeControlTarget ? ChangeControlTarget(8, false) : NoOperation,
                ControllerFunction.ReleaseControlTarget when isUp => NoOperation,
                ControllerFunction.ReleaseControlTarget => _canChangeControlTarget ? ControlCameraSelectionCleared() : NoOperation,
                ControllerFunction.SelectAllCamera when isUp => NoOperation,
                ControllerFunction.SelectAllCamera => _canChangeControlTarget ? AllControlCameraSelectionSelected() : NoOperation,
                ControllerFunction.PrepareTrace1 when isUp => NoOperation,
                ControllerFunction.PrepareTrace1 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(1) : NoOperation,
                ControllerFunction.PrepareTrace2 when isUp => NoOperation,
                ControllerFunction.PrepareTrace2 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(2) : NoOperation,
                ControllerFunction.PrepareTrace3 when isUp => NoOperation,
                ControllerFunction.PrepareTrace3 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(3) : NoOperation,
                ControllerFunction.PrepareTrace4 when isUp => NoOperation,
                ControllerFunction.PrepareTrace4 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(4) : NoOperation,
                ControllerFunction.PrepareTrace5 when isUp => NoOperation,
                ControllerFunction.PrepareTrace5 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(5) : NoOperation,
                ControllerFunction.PrepareTrace6 when isUp => NoOperation,
                ControllerFunction.PrepareTrace6 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(6) : NoOperation,
                ControllerFunction.PrepareTrace7 when isUp => NoOperation,
                ControllerFunction.PrepareTrace7 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(7) : NoOperation,
                ControllerFunction.PrepareTrace8 when isUp => NoOperation,
                ControllerFunction.PrepareTrace8 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(8) : NoOperation,
                ControllerFunction.PrepareTrace9 when isUp => NoOperation,
                ControllerFunction.PrepareTrace9 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(9) : NoOperation,
                ControllerFunction.PrepareTrace10 when isUp => NoOperation,
                ControllerFunction.PrepareTrace10 => _canChangeControlTarget && isTargetSelected ? PrepareTrace(10) : NoOperation,
                ControllerFunction.PlayTrace when isUp => NoOperation,
                ControllerFunction.PlayTrace => _canChangeControlTarget && isTargetSelected ? PlayTrace() : NoOperation,
                _ => NoOperation,
            };

            // The delegate has not run yet. Because it reads the store again when invoked, a
            // camera that changes state between this call and the invocation can still be blocked
            // by the checks inside the delegate.
            return action;
        }

        /// <summary>
        /// A match needs both the key and the exact modifier set. When nothing matches,
        /// ControllerFunction.None is returned, which IdentifyAction turns into NoOperation.
        /// </summary>
        public ControllerFunction SearchFunction(KeyInfo info)
        {
            FunctionKeyAssignment? assign = Assignments.Find(a => a.Key == info.Key && a.ModifierKeys == info.ModifierKeys);
            return assign is null ? ControllerFunction.None : assign.Function;
        }

        /// <summary>
        /// Only the key is compared and modifiers are ignored, so a motion key is still found when
        /// the modifier state differs from the assignment. Only the first entry with that key is
        /// looked at: if it is not a motion function, the result is None even when a later entry
        /// with the same key is one.
        /// </summary>
        public ControllerFunction CheckPTZFKey(KeyInfo info)
        {
            FunctionKeyAssignment? assign = Assignments.Find(a => a.Key == info.Key);
            if (assign is null || !IsKeyForPTZF(assign.Function))
            {
                return ControllerFunction.None;
            }

            return assign.Function;
        }

        /// <summary>
        /// Exactly the 16 functions that start continuous motion are listed here: eight pan/tilt
        /// directions, two zoom directions and six focus speeds. They are also exactly the
        /// functions whose release arm in IdentifyAction returns a stop delegate, so the two lists
        /// must be changed together.
        /// </summary>
        public bool IsKeyForPTZF(ControllerFunction function)
        {
            return function == ControllerFunction.PanLeft ||
                    function == ControllerFunction.PanRight ||
                    function == ControllerFunction.TiltUp ||
                    function == ControllerFunction.TiltDown ||
                    function == ControllerFunction.PanLeftTiltUp ||
                    function == ControllerFunction.PanLeftTiltDown ||
                    function == ControllerFunction.PanRightTiltUp ||
                    function == ControllerFunction.PanRightTiltDown ||
                    function == ControllerFunction.ZoomTele ||
                    function == ControllerFunction.ZoomWide ||
                    function == ControllerFunction.FocusFarLow ||
                    function == ControllerFunction.FocusFar ||
                    function == ControllerFunction.FocusFarHigh ||
                    function == ControllerFunction.FocusNearLow ||
                    function == ControllerFunction.FocusNear ||
                    function == ControllerFunction.FocusNearHigh;
        }

        /// <summary>
        /// This is the delegate for blocked or unassigned functions. Because a delegate is always
        /// returned, callers can invoke the result without a null check.
        /// </summary>
        private void NoOperation() { }

        /// <summary>
        /// async void returns to the caller at the await, so the stop that triggered it finishes at
        /// once. The flag is set back to true by the continuation roughly 100 ms later.
        /// </summary>
        private async void DisablePtzfShortTime()
        {
            _canControlPTZF = false;
            await Task.Delay(100);
            _canControlPTZF = true;
        }

        /// <summary>
        /// A parameter that carries Stop on either axis is treated as a stop: it is dispatched and
        /// then opens the 100 ms window. Any other parameter is a start and is dispatched only
        /// while the flag is true.
        /// </summary>
        private Action ControlPT(PtParameters parameter)
        {
            return () =>
            {
                // This stop is dispatched before the flag is checked, so a release is never
                // dropped, even inside the window opened by an earlier stop.
                if (parameter.PanParameter == PanParameter.Stop || parameter.TiltParameter == TiltParameter.Stop)
                {
                    _store.Dispatch(new PtButtonUpDownAction() { Parameters = parameter });
                }

                // Example: a release at 0 ms dispatches the stop and clears the flag. A press at
                // 50 ms reaches this check with the flag false and is dropped, while a press at
                // 150 ms is dispatched. A second stop inside the window is dispatched but does not
                // restart the window, because the flag is already false.
                if (_canControlPTZF)
                {
                    if (parameter.PanParameter == PanParameter.Stop || parameter.TiltParameter == TiltParameter.Stop)
                    {
                        DisablePtzfShortTime();
                    }
                    else
                    {
                        _store.Dispatch(new PtButtonUpDownAction() { Parameters = parameter });
                    }
                }
            };
        }

        /// <summary>
        /// Follows the same pattern as ControlPT. Stop is always dispatched and opens the window;
        /// Tele and Wide are dispatched only while _canControlPTZF is true.
        /// </summary>
        private Action ControlZoom(ZoomParameter parameter)
        {
            return () =>
            {
                if (parameter == ZoomParameter.Stop)
                {
                    _store.Dispatch(new ZoomButtonUpDownAction()
                    {
                        Parameter = parameter
                    });
                }

                if (_canControlPTZF)
                {
                    if (parameter == ZoomParameter.Stop)
                    {
                        DisablePtzfShortTime();
                    }
                    else
                    {
                        _store.Dispatch(new ZoomButtonUpDownAction()
                        {
                            Parameter = parameter
                        });
                    }
                }
            };
        }

        /// <summary>
        /// The page is read when the delegate runs. On page 9 one press moves to page 10, and
        /// further presses dispatch nothing.
        /// </summary>
        private Action ControlPresetPageNext()
        {
            return () =>
            {
                if (_store.GetState().ApplicationState.PresetPageNumber.Entity < _maximunPageNumber)
                {
                    _store.Dispatch(new PresetPageNextButtonClickedAction());
                }
            };
        }

        /// <summary>
        /// This mirrors the Next delegate with the lower bound: on page 1 no Previous action is
        /// dispatched.
        /// </summary>
        private Action ControlPresetPagePrevious()
        {
            return () =>
            {
                if (_store.GetState().ApplicationState.PresetPageNumber.Entity > _minimunPageNumber)
                {
                    _store.Dispatch(new PresetPagePreviousButtonClickedAction());
                }
            };
        }

        /// <summary>
        /// Sends the preset lists of every controlled camera that has an entry in the information
        /// table. The preset number is fixed at 1 and does not depend on the current page.
        /// </summary>
        private Action ApplyPresetHome()
        {
            return () =>
            {
                var presetInfo = new Dictionary<string, List<Preset>>();

                // Single runs at once, but the Where/Select chain is deferred, so it is enumerated
                // again each time Contains checks a table entry below.
                var targetCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).Select(c => c.MacAddress);

                _store.GetState().InformationState.CameraInformationTable.Where(c => targetCameras.Contains(c.Key)).ToList()
                .ForEach(c => presetInfo.Add(c.Key, c.Value.PresetList.Entity.Preset));

                // When none of the controlled cameras has an information entry, the dictionary
                // stays empty and nothing is dispatched.
                if (presetInfo.Count > 0)
                {
                    _store.Dispatch(new PresetClickedAction()
                    {
                        Number = 1,
                        PresetInfo = presetInfo,
                        ShotExecuteList = CreatePresetExecuteShotList(),
                        PresetSpeedMode = _store.GetState().ApplicationState.SpeedMode.Entity
                    });
                }
            };
        }

        /// <summary>
        /// The global preset number is (page − 1) × 10 + number. For example, key 4 on page 3 gives
        /// 2 × 10 + 4 = 24, and key 10 on page 1 gives 10. The page is read when the delegate runs,
        /// not when IdentifyAction was called.
        /// </summary>
        private Action ApplyPreset(int number)
        {
            return () =>
            {
                var presetInfo = new Dictionary<string, List<Preset>>();

                var targetCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).Select(c => c.MacAddress);

                _store.GetState().InformationState.CameraInformationTable.Where(c => targetCameras.Contains(c.Key)).ToList()
                .ForEach(c => presetInfo.Add(c.Key, c.Value.PresetList.Entity.Preset));

                if (presetInfo.Count > 0)
                {
                    _store.Dispatch(new PresetClickedAction()
                    {
                        Number = (_store.GetState().ApplicationState.PresetPageNumber.Entity - 1) * _presetNumberCount + number,
                        PresetInfo = presetInfo,
                        ShotExecuteList = CreatePresetExecuteShotList(),
                        PresetSpeedMode = _store.GetState().ApplicationState.SpeedMode.Entity
                    });
                }
            };
        }

        /// <summary>
        /// Builds one entry per controlled camera that has information, keyed by the same MAC
        /// address as the table. The keys therefore line up with the PresetInfo dictionary
        /// dispatched next to it.
        /// </summary>
        private IDictionary<string, PresetShotExecute> CreatePresetExecuteShotList()
        {
            State state = _store.GetState();
            var list = new Dictionary<string, PresetShotExecute>();
            List<string> targetCameras = state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress).ToList();
            foreach (var pair in state.InformationState.CameraInformationTable.Where(p => targetCameras.Contains(p.Key)))
            {
                var executeItem = new PresetShotExecute();
                executeItem.CanShotExecute = pair.Value.CanUseShot.Entity;
                // When the camera reports that it cannot use shot, the value is 0 and
                // CreatePresetShotValue is not called for it.
                executeItem.ShotValue = executeItem.CanShotExecute ? CreatePresetShotValue(pair.Value.ShotMinMax.Entity) : 0;

                list[pair.Key] = executeItem;
            }

            return list;
        }

        /// <summary>
        /// Clamps the application-wide shot speed or shot time into this camera's range. Which
        /// range is used follows ShotMode: Speed uses the speed limits and any other mode uses the
        /// time limits. Example: ShotSpeed 50 with MinimumSpeed 1 and MaximumSpeed 30 gives Min(30,
        /// 50) = 30, then Max(30, 1) = 30. ShotSpeed 0 gives Max(0, 1) = 1.
        /// </summary>
        private int CreatePresetShotValue(PresetShotMinMax presetShotMinMax)
        {
            ApplicationState appState = _store.GetState().ApplicationState;

            if (appState.ShotMode.Entity == PresetShotMode.Speed)
            {
                // 適正速度値か判断する
                return Math.Max(
                        Math.Min(
                            presetShotMinMax.MaximumSpeed,
                            appState.ShotSpeed.Entity
                            ),
                        presetShotMinMax.MinimumSpeed
                        );
            }
            else
            {
                // 適正時間値か判断する
                return Math.Max(
                        Math.Min(
                            presetShotMinMax.MaximumTime,
                            appState.ShotTime.Entity
                            ),
                        presetShotMinMax.MinimumTime
                        );
            }
        }

        private Action StopFocus()
        {
            return () =>
                {
                    _store.Dispatch(new FocusNearFarButtonUpAction() { });
                };
        }

        /// <summary>
        /// number is the zero-based Order inside the selected group. isSingle is true for
        /// ChangeControlTarget keys and false for MultiSelectControlTarget keys, and it is passed
        /// to the action unchanged.
        /// </summary>
        private Action ChangeControlTarget(int number, bool isSingle = true)
        {
            return () =>
            {
                // When no camera in the group has this Order, the result is null and nothing is
                // dispatched. SingleOrDefault throws if two cameras share the Order.
                var canControlCamera = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.SingleOrDefault(l => l.Order == number);

                if (canControlCamera != null)
                {
                    // If the camera is missing from CameraList, both checks below are skipped and
                    // the selection change is still dispatched. Only a camera that is present and
                    // either disabled or not Connectable blocks it.
                    var camera = _store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(c => c.MacAddress == canControlCamera.MacAddress);
                    // カメラが制御不可状態になっていたらコントロールターゲットを変えさせない
                    if (camera is not null)
                    {
                        if (!camera.IsControlEnabled)
                        {
                            return;
                        }

                        if (camera.State != CameraState.Connectable)
                        {
                            return;
                        }
                    }

                    _store.Dispatch(new ControlCameraSelectionChangedAction()
                    {
                        ChangeControlNumber = number,
                        IsSingleSelectionChanged = isSingle
                    });
                }
            };
        }

        /// <summary>
        /// Dispatched without any condition inside the delegate; the only gate is
        /// _canChangeControlTarget in IdentifyAction.
        /// </summary>
        private Action ControlCameraSelectionCleared()
        {
            return () =>
            {
                _store.Dispatch(new ControlCameraSelectionClearedAction());
            };
        }

        private Action AllControlCameraSelectionSelected()
        {
            return () =>
            {
                var savedGroupCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.Order >= 0).Select(g => g.MacAddress);
                var canControlCameras = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.State == CameraState.Connectable && c.IsControlEnabled).Select(g => g.MacAddress).ToList();
                var list = new List<string>();
                foreach (string camera in canControlCameras)
                {
                    if (savedGroupCameras.Any(c => c == camera))
                    {
                        list.Add(camera);
                    }
                }

                _store.Dispatch(new AllControlCameraSelectionSelectedAction() { });
            };
        }

        /// <summary>
        /// number is passed through as 1 to 10 without page arithmetic, unlike presets. As with
        /// presets, the action is dispatched only when at least one controlled camera has a trace
        /// list in the information table.
        /// </summary>
        private Action PrepareTrace(int number)
        {
            return () =>
            {
                var traceInfo = new Dictionary<string, TraceList>();

                var targetCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).Select(c => c.MacAddress);

                _store.GetState().InformationState.CameraInformationTable.Where(c => targetCameras.Contains(c.Key)).ToList()
                .ForEach(c => traceInfo.Add(c.Key, c.Value.TraceList.Entity));

                if (traceInfo.Count > 0)
                {
                    _store.Dispatch(new PrepareTraceClickedAction()
                    {
                        Number = number,
                        TraceInfo = traceInfo
                    });
                }
            };
        }

        /// <summary>
        /// Pan/tilt speed moves one step within 1 to 16. At 16 no action is dispatched; at 15 the
        /// slider value becomes 16.
        /// </summary>
        private Action PtSpeedUp()
        {
            return () =>
            {
                var current = _store.GetState().ApplicationState.PtSpeed.Entity;
                if (current < 16)
                {
                    _store.Dispatch(new PtSliderValueChangedAction() { Ticks = current + 1 });
                }
            };
        }

        /// <summary>
        /// This mirrors PtSpeedUp at the lower end: at 1 nothing is dispatched, and at 2 the value
        /// becomes 1.
        /// </summary>
        private Action PtSpeedDown()
        {
            return () =>
            {
                var current = _store.GetState().ApplicationState.PtSpeed.Entity;
                if (current > 1)
                {
                    _store.Dispatch(new PtSliderValueChangedAction() { Ticks = current - 1 });

                }
            };
        }

        /// <summary>
        /// The zoom speed is stored as a fraction. It is turned into a whole step on a scale set by
        /// the smallest MaxZoomSpeed among the controlled cameras, moved up by one step, and turned
        /// back into a fraction.
        /// </summary>
        private Action ZoomSliderUp()
        {
            return () =>
            {
                double current = _store.GetState().ApplicationState.ZSpeedPercentage.Entity;
                var targets = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress);
                var cameraInformation = _store.GetState().InformationState.CameraInformationTable.Where(i => targets.Contains(i.Key)).Select(i => i.Value);
                // The smallest MaxZoomSpeed among the controlled cameras with information sets the
                // scale, so the step suits the most limited camera. With no such camera the scale
                // falls back to 23.
                int maxValue = cameraInformation.Any() ? cameraInformation.Select(g => g.MaxZoomSpeed.Entity).ToList().Min() : 23;

                if (current < 1.0F)
                {
                    // Example: scale 23 and current 0.5. 23 × 0.5 = 11.5, which rounds away from
                    // zero to 12; adding 1 gives 13, and 13 / 23 ≈ 0.565 is dispatched.
                    double value = (Math.Round(maxValue * current, MidpointRounding.AwayFromZero) + 1.0F) / maxValue;
                    _store.Dispatch(new ZSliderValueChangedAction() { TicksPercentage = value });

                }
            };
        }

        /// <summary>
        /// Uses the same scale as ZoomSliderUp but moves down one step. Example: scale 23 and
        /// current 0.5 give 12 − 1 = 11, and 11 / 23 ≈ 0.478. At 0.0 nothing is dispatched.
        /// </summary>
        private Action ZoomSliderDown()
        {
            return () =>
            {
                double current = _store.GetState().ApplicationState.ZSpeedPercentage.Entity;
                var targets = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress);
                var cameraInformation = _store.GetState().InformationState.CameraInformationTable.Where(i => targets.Contains(i.Key)).Select(i => i.Value);
                int maxValue = cameraInformation.Any() ? cameraInformation.Select(g => g.MaxZoomSpeed.Entity).ToList().Min() : 23;

                if (current > 0.0F)
                {
                    double value = (Math.Round(maxValue * current, MidpointRounding.AwayFromZero) - 1.0F) / maxValue;
                    _store.Dispatch(new ZSliderValueChangedAction() { TicksPercentage = value });
                }
            };
        }

        /// <summary>
        /// Collects trace lists for the controlled cameras in the same way as PrepareTrace but
        /// without a trace number. When no controlled camera has information, nothing is
        /// dispatched.
        /// </summary>
        private Action PlayTrace()
        {
            return () =>
            {
                var traceInfo = new Dictionary<string, TraceList>();

                var targetCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).Select(c => c.MacAddress);

                _store.GetState().InformationState.CameraInformationTable.Where(c => targetCameras.Contains(c.Key)).ToList()
                .ForEach(c => traceInfo.Add(c.Key, c.Value.TraceList.Entity));

                if (traceInfo.Count > 0)
                {
                    _store.Dispatch(new MultiplePlayTraceClickedAction()
                    {
                        TraceInfo = traceInfo
                    });
                }
            };
        }

        /// <summary>
        /// Stop dispatches the button-up action first and then, if the flag is true, opens the 100
        /// ms window. Far and Near are dispatched with the given speed only while the flag is true.
        /// Any other parameter value dispatches nothing once it passes the flag check.
        /// </summary>
        private Action ControlFocus(FocusParameter parameter, FocusSpeedParameter speedParameter)
        {
            return () =>
            {
                if (parameter == FocusParameter.Stop)
                {
                    _store.Dispatch(new FocusNearFarButtonUpAction());
                }

                if (_canControlPTZF)
                {
                    switch (parameter)
                    {
                        case FocusParameter.Far:
                            _store.Dispatch(new FocusFarButtonDownAction()
                            {
                                Parameter = speedParameter
                            });
                            break;
                        case FocusParameter.Near:
                            _store.Dispatch(new FocusNearButtonDownAction()
                            {
                                Parameter = speedParameter
                            });
                            break;
                        case FocusParameter.Stop:
                            DisablePtzfShortTime();
                            break;
                        default:
                            break;
                    }
                }
            };
        }

        /// <summary>
        /// The mode is toggled as a group. When every controlled camera found in the table is in
        /// Auto, Manual is sent; otherwise Auto is sent. With no controlled camera at all, the else
        /// branch sends Auto.
        /// </summary>
        private Action AutoFocusOnOff()
        {
            return () =>
            {
                List<string> targetCameras = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress).ToList();
                bool isAutoFocusMode;
                if (targetCameras.Count() > 0)
                {
                    // All returns true on an empty sequence. So if cameras are controlled but none
                    // of them has an information entry, the result counts as Auto and Manual is
                    // dispatched.
                    isAutoFocusMode = _store.GetState().InformationState.CameraInformationTable.Where(c => targetCameras.Contains(c.Key)).All(c => c.Value.Focus.Entity.FocusMode == Focus.Mode.Auto);
                }
                else
                {
                    isAutoFocusMode = false;
                }

                _store.Dispatch(new FocusModeToggleButtonClickedAction()
                {
                    Mode = isAutoFocusMode ? Focus.Mode.Manual : Focus.Mode.Auto
                });
            };
        }

        private Action OneshotAutoFocus()
        {
            return () =>
            {
                _store.Dispatch(new OneshotAutoFocusButtonClickedAction());
            };
        }

        /// <summary>
        /// The limit check is done inside the delegate, so it uses the camera's values at the
        /// moment the key action runs. A null from the builder means nothing is dispatched.
        /// </summary>
        private Action IncreaseExposureCompensation()
        {
            return () =>
            {
                ExposureCompensationChangedAction? action = CreateIncreaseExposureCompensationAction();
                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// target is null when no group is selected or no camera is controlled. SingleOrDefault
        /// throws if more than one camera is controlled. When the ExposureCompensation dependency
        /// is not enabled, current and max stay 0, so max &gt; current fails and null is returned.
        /// Example: current 1.5 and max 2.0 give 1.75; current 2.0 gives null.
        /// </summary>
        private ExposureCompensationChangedAction? CreateIncreaseExposureCompensationAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info))
            {
                Exposure exposure = info.Exposure.Entity;

                CanUseStatus canUse = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.ExposureCompensation);
                double current = 0.0;
                double min = 0.0;
                double max = 0.0;
                if (canUse == CanUseStatus.Enable)
                {
                    current = exposure.ExposureCompensationCurrentValue;
                    min = exposure.ExposureCompensationMinValue;
                    max = exposure.ExposureCompensationMaxValue;
                }

                if (max > current)
                {
                    return new ExposureCompensationChangedAction()
                    {
                        ExposureCompensationValue = current + 0.25
                    };
                }
            }

            return null;
        }

        private Action DecreaseExposureCompensation()
        {
            return () =>
            {
                ExposureCompensationChangedAction? action = CreateDecreaseExposureCompensationAction();
                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// This mirrors the increase builder with the minimum. Example: min −2.0 and current 0.0
        /// give −0.25; current −2.0 gives null. With the dependency disabled, everything is 0 and
        /// the result is null.
        /// </summary>
        private ExposureCompensationChangedAction? CreateDecreaseExposureCompensationAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info))
            {
                Exposure exposure = info.Exposure.Entity;

                CanUseStatus canUse = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.ExposureCompensation);
                double current = 0.0;
                double min = 0.0;
                double max = 0.0;
                if (canUse == CanUseStatus.Enable)
                {
                    current = exposure.ExposureCompensationCurrentValue;
                    min = exposure.ExposureCompensationMinValue;
                    max = exposure.ExposureCompensationMaxValue;
                }

                if (min < current)
                {
                    return new ExposureCompensationChangedAction()
                    {
                        ExposureCompensationValue = current - 0.25
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// The toggle direction is decided by the builder when the delegate runs, not when
        /// IdentifyAction was called.
        /// </summary>
        private Action SwitchIrisAuto()
        {
            return () =>
            {
                ExposureIrisModeChangedAction? action = CreateSwitchIrisAutoAction();
                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Auto becomes Manual, and any other current iris mode becomes Auto. null is returned when
        /// there is no single controlled camera with information, or when IrisMode is not enabled
        /// for it.
        /// </summary>
        private ExposureIrisModeChangedAction? CreateSwitchIrisAutoAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info))
            {
                Exposure exposure = info.Exposure.Entity;

                CanUseStatus canUse = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.IrisMode);
                if (canUse == CanUseStatus.Enable)
                {
                    var exposureIrisModeChangedAction = new ExposureIrisModeChangedAction
                    {
                        Mode = exposure.CurrentIrisMode == Exposure.IrisMode.Auto ? Exposure.IrisMode.Manual : Exposure.IrisMode.Auto
                    };
                    return exposureIrisModeChangedAction;
                }
            }

            return null;
        }

        private Action IncreaseIris()
        {
            return () =>
            {
                ExposureIrisIncrementAction? action = CreateIncreaseIrisAction();

                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// The position is an index into either the F-value list or the T-value list, chosen by
        /// CurrentIrisFTMode. An increment is allowed only below the last index.
        /// </summary>
        private ExposureIrisIncrementAction? CreateIncreaseIrisAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info))
            {
                CanUseStatus canUse = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Iris);
                if (canUse == CanUseStatus.Enable)
                {
                    // The flag is CanUseIrisShift when CurrentIrisFTMode equals 0 and
                    // CanUseIrisTShift otherwise. When it is true, the index check below is
                    // skipped and the increment action is returned without any bound check.
                    bool isFixed = info.Exposure.Entity.CurrentIrisFTMode == 0 ? info.Exposure.Entity.CanUseIrisShift : info.Exposure.Entity.CanUseIrisTShift;
                    // IRIS固定状態のときは動作しない
                    if (!isFixed)
                    {
                        Exposure exposure = info.Exposure.Entity;

                        // The index of the first list element equal to the current value, or 0
                        // when the value is not in the list. Example: list [a, b, c] with current
                        // value b gives 1, max is 2, and the increment is returned; with value c,
                        // 2 ≤ 2 gives null.
                        int current = exposure.CurrentIrisFTMode == Exposure.IrisFTMode.FValue ?
                        exposure.IrisList.Contains(exposure.IrisValue) ? exposure.IrisList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.IrisValue).Index : 0 :
                        exposure.IrisTValueList.Contains(exposure.IrisTValue) ? exposure.IrisTValueList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.IrisTValue).Index : 0;
                        // An empty list gives max 0. Since current is also 0 then, no increment is
                        // produced.
                        int max = exposure.CurrentIrisFTMode == Exposure.IrisFTMode.FValue ? (exposure.IrisList.Count() > 0) ? exposure.IrisList.Count() - 1 : 0 : (exposure.IrisTValueList.Count() > 0) ? exposure.IrisTValueList.Count() - 1 : 0;

                        if (max <= current)
                        {
                            // 対象カメラがすべて設定済み(増加不可)なら何もしない
                            return null;
                        }
                    }

                    return new ExposureIrisIncrementAction();
                }
            }
            return null;
        }

        private Action DecreaseIris()
        {
            return () =>
            {
                ExposureIrisDecrementAction? action = CreateDecreaseIrisAction();

                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Uses the same list and index rules as the increase builder with a fixed lower bound of
        /// 0, and the same flag bypass applies.
        /// </summary>
        private ExposureIrisDecrementAction? CreateDecreaseIrisAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info))
            {
                CanUseStatus canUse = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Iris);
                if (canUse == CanUseStatus.Enable)
                {
                    bool isFixed = info.Exposure.Entity.CurrentIrisFTMode == 0 ? info.Exposure.Entity.CanUseIrisShift : info.Exposure.Entity.CanUseIrisTShift;
                    // IRIS固定状態のときは動作しない
                    if (!isFixed)
                    {
                        int current;
                        int min = 0;

                        Exposure exposure = info.Exposure.Entity;

                        current = exposure.CurrentIrisFTMode == Exposure.IrisFTMode.FValue ?
                        exposure.IrisList.Contains(exposure.IrisValue) ? exposure.IrisList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.IrisValue).Index : 0 :
                        exposure.IrisTValueList.Contains(exposure.IrisTValue) ? exposure.IrisTValueList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.IrisTValue).Index : 0;

                        // Index 0 is the lower end, and so is a value not found in the list, since
                        // it maps to 0. Either way no decrement is produced.
                        if (current <= min)
                        {
                            // 対象カメラがすべて設定済み(減少不可)なら何もしない
                            return null;
                        }
                    }

                    return new ExposureIrisDecrementAction();
                }
            }

            return null;
        }

        /// <summary>
        /// Unlike the exposure gates, any number of controlled cameras is accepted, and each
        /// feature is enabled if at least one of them supports it. Cameras without an information
        /// entry are ignored.
        /// </summary>
        private (bool panTiltEnabled, bool zoomEnabled) CanControlPTZ()
        {
            var targets = _store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).Select(g => g.MacAddress);
            var cameraInformation = _store.GetState().InformationState.CameraInformationTable.Where(i => targets.Contains(i.Key)).Select(i => i.Value);

            bool panTiltEnabled = cameraInformation.Any(i => InformationViewDependencyList.Instance.CheckDependency(i, ViewDependencyFunction.PTControl) == CanUseStatus.Enable);
            bool zoomEnabled = cameraInformation.Any(i => InformationViewDependencyList.Instance.CheckDependency(i, ViewDependencyFunction.ZoomControl) == CanUseStatus.Enable);
            return (panTiltEnabled, zoomEnabled);
        }

        /// <summary>
        /// Three things must all hold: exactly one controlled camera in the selected group, that
        /// camera is Connectable in CameraList, and its Exposure dependency is enabled. A camera
        /// missing from CameraList has a null state and fails the Connectable check.
        /// </summary>
        private bool CanControlExposure()
        {
            State state = _store.GetState();
            if (state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).Count() == 1)
            {
                string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
                CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
                if (target is not null && state.InformationState.CameraInformationTable.TryGetValue(target, out var info))
                {
                    if (targetCameraState == CameraState.Connectable)
                    {
                        CanUseStatus canUse = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Exposure);
                        if (canUse == CanUseStatus.Enable)
                        {
                            return true;
                        }
                    }

                }
            }

            return false;
        }

        /// <summary>
        /// Like the other exposure steps, the builder decides when the delegate runs, and a null
        /// result means nothing is dispatched.
        /// </summary>
        private Action IncreaseShutterSpeed()
        {
            return () =>
            {
                Redux.IAction? action = CreateIncreaseShutterSpeedAction();
                if (action is not null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Needs the same single connectable camera as CanControlExposure plus an enabled
        /// ShutterSpeed dependency. The current shutter mode then picks the builder: ClearScan and
        /// Angle have their own, and every other mode uses the shutter speed list.
        /// </summary>
        private Redux.IAction? CreateIncreaseShutterSpeedAction()
        {
            State state = _store.GetState();
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
            if (target is not null && state.InformationState.CameraInformationTable.TryGetValue(target, out var info)
                && targetCameraState == CameraState.Connectable
                && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Exposure) == CanUseStatus.Enable
                && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.ShutterSpeed) == CanUseStatus.Enable)
            {
                if (info.Exposure.Entity.CurrentShutterSpeedMode == Exposure.ShutterSpeedMode.ClearScan)
                {
                    return CreateIncreaseShutterSpeedActionClearScan(info);
                }
                else if (info.Exposure.Entity.CurrentShutterSpeedMode == Exposure.ShutterSpeedMode.Angle)
                {
                    return CreateIncreaseShutterSpeedActionAngle(info);
                }
                else
                {
                    return CreateIncreaseShutterSpeedActionShutterSpeed(info);
                }
            }
            return null;
        }

        /// <summary>
        /// An empty list gives max 0 and current 0, so null. A value not in the list is treated as
        /// index 0, so a step up is still allowed when the list has at least two entries.
        /// </summary>
        private ExposureShutterSpeedIncrementAction? CreateIncreaseShutterSpeedActionShutterSpeed(CameraInformation info)
        {
            int max = (info.Exposure.Entity.ShutterSpeedList.Count() > 0) ? info.Exposure.Entity.ShutterSpeedList.Count() - 1 : 0;
            int current = info.Exposure.Entity.ShutterSpeedList.Contains(info.Exposure.Entity.ShutterSpeedValue) ?
            info.Exposure.Entity.ShutterSpeedList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == info.Exposure.Entity.ShutterSpeedValue).Index : 0;

            if (max > current)
            {
                return new ExposureShutterSpeedIncrementAction();
            }

            return null;
        }

        /// <summary>
        /// Uses the same index rule as the shutter speed list, applied to the angle list and the
        /// current angle value.
        /// </summary>
        private ExposureAngleIncrementAction? CreateIncreaseShutterSpeedActionAngle(CameraInformation info)
        {
            int max = (info.Exposure.Entity.AngleList.Count() > 0) ? info.Exposure.Entity.AngleList.Count() - 1 : 0;
            int current = info.Exposure.Entity.AngleList.Contains(info.Exposure.Entity.AngleValue) ?
            info.Exposure.Entity.AngleList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == info.Exposure.Entity.AngleValue).Index : 0;

            if (max > current)
            {
                return new ExposureAngleIncrementAction();
            }

            return null;
        }

        /// <summary>
        /// Clear scan is a continuous value compared directly with its maximum rather than a list
        /// index. Equal values give null.
        /// </summary>
        private ExposureClearScanIncrementAction? CreateIncreaseShutterSpeedActionClearScan(CameraInformation info)
        {
            double current = info.Exposure.Entity.ClearScanValue;
            if (info.Exposure.Entity.ClearScanMaxValue > current)
            {
                return new ExposureClearScanIncrementAction();
            }

            return null;
        }

        /// <summary>
        /// Mirrors IncreaseShutterSpeed; a null result means nothing is dispatched.
        /// </summary>
        private Action DecreaseShutterSpeed()
        {
            return () =>
            {
                Redux.IAction? action = CreateDecreaseShutterSpeedAction();
                if (action is not null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Uses the same preconditions and mode dispatch as the increase builder, but calls the
        /// decrement builders.
        /// </summary>
        private Redux.IAction? CreateDecreaseShutterSpeedAction()
        {
            State state = _store.GetState();
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
            if (target is not null && state.InformationState.CameraInformationTable.TryGetValue(target, out var info)
                && targetCameraState == CameraState.Connectable
                && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Exposure) == CanUseStatus.Enable
                && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.ShutterSpeed) == CanUseStatus.Enable)
            {
                if (info.Exposure.Entity.CurrentShutterSpeedMode == Exposure.ShutterSpeedMode.ClearScan)
                {
                    return CreateDecreaseShutterSpeedActionClearScan(info);
                }
                else if (info.Exposure.Entity.CurrentShutterSpeedMode == Exposure.ShutterSpeedMode.Angle)
                {
                    return CreateDecreaseShutterSpeedActionAngle(info);
                }
                else
                {
                    return CreateDecreaseShutterSpeedActionShutterSpeed(info);
                }
            }
            return null;
        }

        /// <summary>
        /// The lower bound is always index 0. A value not in the list counts as index 0, so it
        /// produces no decrement.
        /// </summary>
        private ExposureShutterSpeedDecrementAction? CreateDecreaseShutterSpeedActionShutterSpeed(CameraInformation info)
        {
            int min = 0;
            int current = info.Exposure.Entity.ShutterSpeedList.Contains(info.Exposure.Entity.ShutterSpeedValue) ?
            info.Exposure.Entity.ShutterSpeedList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == info.Exposure.Entity.ShutterSpeedValue).Index : 0;

            if (min < current)
            {
                return new ExposureShutterSpeedDecrementAction();
            }
            return null;
        }

        /// <summary>
        /// Uses the same index rule on the angle list; index 0 or a value not in the list gives
        /// null.
        /// </summary>
        private ExposureAngleDecrementAction? CreateDecreaseShutterSpeedActionAngle(CameraInformation info)
        {
            int min = 0;
            int current = info.Exposure.Entity.AngleList.Contains(info.Exposure.Entity.AngleValue) ?
            info.Exposure.Entity.AngleList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == info.Exposure.Entity.AngleValue).Index : 0;

            if (min < current)
            {
                return new ExposureAngleDecrementAction();
            }
            return null;
        }

        /// <summary>
        /// Uses a direct comparison with ClearScanMinValue. Equal values give null.
        /// </summary>
        private ExposureClearScanDecrementAction? CreateDecreaseShutterSpeedActionClearScan(CameraInformation info)
        {
            double current = info.Exposure.Entity.ClearScanValue;
            if (info.Exposure.Entity.ClearScanMinValue < current)
            {
                return new ExposureClearScanDecrementAction();
            }

            return null;
        }

        private Action IncreaseGain()
        {
            return () =>
            {
                Redux.IAction? action = CreateIncreaseGainAction();
                if (action is not null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Gain wins when both Gain and Iso are enabled; ISO is used only when Gain is disabled.
        /// When neither is enabled, or when the single-camera, connection or Exposure checks fail,
        /// null is returned.
        /// </summary>
        private Redux.IAction? CreateIncreaseGainAction()
        {
            State state = _store.GetState();
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
            if (target is not null && state.InformationState.CameraInformationTable.TryGetValue(target, out var info)
                && targetCameraState == CameraState.Connectable
                && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Exposure) == CanUseStatus.Enable)
            {
                bool canUseGain = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Gain) == CanUseStatus.Enable;
                bool canUseIso = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Iso) == CanUseStatus.Enable;

                if (canUseGain)
                {
                    return CreateIncreaseGainActionGain(info);
                }
                else if (canUseIso)
                {
                    return CreateIncreaseGainActionIso(info);
                }
            }
            return null;
        }

        /// <summary>
        /// Two ways to find the position: a list index when CanSelectGainList holds, otherwise the
        /// raw gain value against GainMaxValue.
        /// </summary>
        private ExposureGainIncrementAction? CreateIncreaseGainActionGain(CameraInformation info)
        {
            var exposure = info.Exposure.Entity;

            if (CanSelectGainList(exposure))
            {
                int max = (exposure.GainList.Count() > 0) ? exposure.GainList.Count() - 1 : 0;
                int current = exposure.GainList.Contains(exposure.GainValue) ? exposure.GainList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.GainValue).Index : 0;

                if (max > current)
                {
                    return new ExposureGainIncrementAction();
                }
            }
            else
            {
                // Continuous case example: GainMaxValue 30 and GainValue 27 produce an increment;
                // GainValue 30 gives null.
                double max = exposure.GainMaxValue;
                double current = exposure.GainValue;
                if (max > current)
                {
                    return new ExposureGainIncrementAction();
                }
            }

            return null;
        }

        /// <summary>
        /// The ISO position is an index into IsoList, and a value not in the list counts as 0. An
        /// empty list gives null.
        /// </summary>
        private ExposureIsoIncrementAction? CreateIncreaseGainActionIso(CameraInformation info)
        {
            var exposure = info.Exposure.Entity;

            int max = (exposure.IsoList.Count() > 0) ? exposure.IsoList.Count() - 1 : 0;
            int current = exposure.IsoList.Contains(exposure.IsoValue) ? exposure.IsoList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.IsoValue).Index : 0;

            if (max > current)
            {
                return new ExposureIsoIncrementAction();
            }

            return null;
        }

        /// <summary>
        /// Mirrors IncreaseGain; a null result means nothing is dispatched.
        /// </summary>
        private Action DecreaseGain()
        {
            return () =>
            {
                Redux.IAction? action = CreateDecreaseGainAction();
                if (action is not null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Uses the same preconditions as the increase builder, and Gain again takes priority over
        /// ISO.
        /// </summary>
        private Redux.IAction? CreateDecreaseGainAction()
        {
            State state = _store.GetState();
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
            if (target is not null && state.InformationState.CameraInformationTable.TryGetValue(target, out var info)
                && targetCameraState == CameraState.Connectable
                && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Exposure) == CanUseStatus.Enable)
            {
                bool canUseGain = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Gain) == CanUseStatus.Enable;
                bool canUseIso = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Iso) == CanUseStatus.Enable;

                if (canUseGain)
                {
                    return CreateDecreaseGainActionGain(info);
                }
                else if (canUseIso)
                {
                    return CreateDecreaseGainActionIso(info);
                }
            }
            return null;
        }

        /// <summary>
        /// The list branch has a fixed lower bound of index 0. The continuous branch compares
        /// GainValue with GainMinValue, for example min 0 and value 3 give a decrement while value
        /// 0 gives null.
        /// </summary>
        private ExposureGainDecrementAction? CreateDecreaseGainActionGain(CameraInformation info)
        {
            var exposure = info.Exposure.Entity;

            if (CanSelectGainList(exposure))
            {
                int min = 0;
                int current = exposure.GainList.Contains(exposure.GainValue) ? exposure.GainList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.GainValue).Index : 0;

                if (min < current)
                {
                    return new ExposureGainDecrementAction();
                }
            }
            else
            {
                double min = exposure.GainMinValue;
                double current = exposure.GainValue;
                if (min < current)
                {
                    return new ExposureGainDecrementAction();
                }
            }

            return null;
        }

        /// <summary>
        /// Index 0, or an ISO value not in the list, gives null.
        /// </summary>
        private ExposureIsoDecrementAction? CreateDecreaseGainActionIso(CameraInformation info)
        {
            var exposure = info.Exposure.Entity;

            int min = 0;
            int current = exposure.IsoList.Contains(exposure.IsoValue) ? exposure.IsoList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.IsoValue).Index : 0;

            if (min < current)
            {
                return new ExposureIsoDecrementAction();
            }

            return null;

        }

        /// <summary>
        /// The list form is used only when gain increment is usable, its current setting is Normal,
        /// and the gain list is usable. If any of the three fails, the continuous range is used.
        /// </summary>
        private bool CanSelectGainList(Exposure exposure)
        {
            if (exposure.CanUseGainIncrement && exposure.CurrentGainIncrement == Exposure.GainIncrement.Normal && exposure.CanUseGainList)
            {
                return true;
            }
            return false;
        }

        private Action IncreaseNdFilter()
        {
            return () =>
            {
                ExposureNdFilterChangedAction? action = CreateIncreaseNdFilterAction();

                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Unlike the other list-based steps, this sends the next list value itself instead of an
        /// increment action. Example: list [v0, v1, v2] with current v1 sends v2; with current v2
        /// it sends nothing. A value not in the list is treated as index 0, so v1 is sent.
        /// </summary>
        private ExposureNdFilterChangedAction? CreateIncreaseNdFilterAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info)
                && targetCameraState == CameraState.Connectable
                && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Exposure) == CanUseStatus.Enable)
            {
                Exposure exposure = info.Exposure.Entity;

                var ndFilterList = exposure.NdFilterList;
                int current = ndFilterList.Contains(exposure.NdFilterValue) ? ndFilterList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.NdFilterValue).Index : 0;

                // The NDFilter dependency is checked after the index is computed. When it is
                // disabled, the result is null whatever the position.
                bool isNdFilter = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.NDFilter) == CanUseStatus.Enable;
                int max = (ndFilterList.Count() > 0) ? ndFilterList.Count() - 1 : 0;
                if (isNdFilter && max > current)
                {
                    return new ExposureNdFilterChangedAction()
                    {
                        NdFilter = ndFilterList[current + 1]
                    };
                }
            }

            return null;
        }

        private Action DecreaseNdFilter()
        {
            return () =>
            {
                ExposureNdFilterChangedAction? action = CreateDecreaseNdFilterAction();

                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Sends the previous list value. Example: current v2 sends v1. Index 0, or a value not in
        /// the list, gives null.
        /// </summary>
        private ExposureNdFilterChangedAction? CreateDecreaseNdFilterAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info)
                && targetCameraState == CameraState.Connectable
                && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.Exposure) == CanUseStatus.Enable)
            {
                Exposure exposure = info.Exposure.Entity;

                var ndFilterList = exposure.NdFilterList;
                int current = ndFilterList.Contains(exposure.NdFilterValue) ? ndFilterList.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == exposure.NdFilterValue).Index : 0;

                bool isNdFilter = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.NDFilter) == CanUseStatus.Enable;
                int min = 0;
                if (isNdFilter && min < current)
                {
                    return new ExposureNdFilterChangedAction()
                    {
                        NdFilter = ndFilterList[current - 1]
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// Needs only one controlled camera with information and an enabled WhiteBalance
        /// dependency. The Connectable check is left to the colour temperature builders, which run
        /// when the delegate is invoked.
        /// </summary>
        private bool CanControlWhiteBalance()
        {
            State state = _store.GetState();
            if (state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).Count() == 1)
            {
                string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;

                if (target is not null)
                {
                    InformationState informationState = _store.GetState().InformationState;
                    if (informationState.CameraInformationTable.TryGetValue(target, out var info))
                    {
                        if (InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.WhiteBalance) == CanUseStatus.Enable)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Like the exposure wrappers, the list position and limits are read when the delegate
        /// runs, and a null result means nothing is dispatched.
        /// </summary>
        private Action IncreaseColorTemperature()
        {
            return () =>
            {
                ColorTemperatureChangedAction? action = CreateIncreaseColorTemperatureAction();
                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Needs the single controlled camera to be Connectable with infrared mode Off. Like the ND
        /// filter step, it sends the next list value rather than an increment.
        /// </summary>
        private ColorTemperatureChangedAction? CreateIncreaseColorTemperatureAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info) && targetCameraState == CameraState.Connectable)
            {
                if (info.InfraredMode.Entity == InfraredState.Off)
                {
                    var whiteBalance = info.WhiteBalance.Entity;
                    var list = whiteBalance.ColorTemperatureValueList;
                    int current = list.Contains(whiteBalance.ColorTemperatureValue) ? list.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == whiteBalance.ColorTemperatureValue).Index : 0;

                    // Which colour temperature dependency applies depends on WhiteBalanceCC: when
                    // it is enabled, ColorTemperature_CC is checked; otherwise plain
                    // ColorTemperature.
                    bool isColorTemperature = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.WhiteBalanceCC) == CanUseStatus.Enable
                        ? InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.ColorTemperature_CC) == CanUseStatus.Enable
                        : InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.ColorTemperature) == CanUseStatus.Enable;
                    int max = list.Count() > 0 ? list.Count() - 1 : 0;
                    if (isColorTemperature && max > current)
                    {
                        // Example: list [t0, t1, t2] with current t0 sends t1. At the last index,
                        // or with an empty list, null is returned.
                        return new ColorTemperatureChangedAction() { Value = list[current + 1] };
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Mirrors IncreaseColorTemperature; the builder decides whether anything is dispatched.
        /// </summary>
        private Action DecreaseColorTemperature()
        {
            return () =>
            {
                ColorTemperatureChangedAction? action = CreateDecreaseColorTemperatureAction();

                if (action != null)
                {
                    _store.Dispatch(action);
                }
            };
        }

        /// <summary>
        /// Uses the same preconditions and dependency choice as the increase builder, and sends
        /// list[current − 1]. Index 0, or a value not in the list, gives null.
        /// </summary>
        private ColorTemperatureChangedAction? CreateDecreaseColorTemperatureAction()
        {
            string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
            CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
            if (target is not null && _store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info) && targetCameraState == CameraState.Connectable)
            {
                if (info.InfraredMode.Entity == InfraredState.Off)
                {
                    var whiteBalance = info.WhiteBalance.Entity;
                    var list = whiteBalance.ColorTemperatureValueList;
                    int current = list.Contains(whiteBalance.ColorTemperatureValue) ? list.Select((item, index) => new { Index = index, Item = item }).FirstOrDefault(item => item.Item == whiteBalance.ColorTemperatureValue).Index : 0;

                    bool isColorTemperature = InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.WhiteBalanceCC) == CanUseStatus.Enable
                        ? InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.ColorTemperature_CC) == CanUseStatus.Enable
                        : InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.ColorTemperature) == CanUseStatus.Enable;
                    int min = 0;
                    if (isColorTemperature && min < current)
                    {
                        return new ColorTemperatureChangedAction() { Value = list[current - 1] };
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Needs exactly one controlled camera that is Connectable and reports CanUseOSDMenu. Every
        /// OSD direction and the set and cancel keys share this one gate.
        /// </summary>
        private bool CanControlOsdMenu()
        {
            State state = _store.GetState();
            if (state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).Count() == 1)
            {
                string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
                CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
                if (target is not null && state.InformationState.CameraInformationTable.TryGetValue(target, out var info))
                {
                    if (targetCameraState == CameraState.Connectable)
                    {
                        if (info.CanUseOSDMenu.Entity)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The OSD command is dispatched without any further state check inside the delegate.
        /// </summary>
        private Action ControlOsdMenu(OSDCommand parameter)
        {
            return () =>
            {
                _store.Dispatch(new OSDButtonClickedAction()
                {
                    Value = parameter
                });
            };
        }

        /// <summary>
        /// Starts with all four buttons disabled. They are enabled only for a single controlled
        /// camera that is Connectable, has an information entry and has the AssignButton dependency
        /// enabled; every other case returns the all-false result.
        /// </summary>
        private EnableStatusAssignButton GetEnableStatusAssignButton()
        {
            var result = new EnableStatusAssignButton()
            {
                IsEnableAssignButton1 = false,
                IsEnableAssignButton2 = false,
                IsEnableAssignButton3 = false,
                IsEnableAssignButton4 = false
            };

            var state = _store.GetState();

            var targets = state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).ToList();

            if (targets.Count == 1)
            {
                // 選択カメラが1台のみの場合、有効なアサインボタン番号をチェックする
                GroupCamera target = targets.First();
                // A camera missing from CameraList gives a null state, which fails the Connectable
                // check below, so all buttons stay disabled.
                var cameraState = _store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(c => c.MacAddress == target.MacAddress)?.State;
                if (target.MacAddress is not null)
                {
                    if (state.InformationState.CameraInformationTable.TryGetValue(target.MacAddress, out CameraInformation? info))
                    {
                        if (cameraState == CameraState.Connectable && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.AssignButton) == CanUseStatus.Enable)
                        {
                            result.IsEnableAssignButton1 = IsEnableAssignButton(info, 1);
                            result.IsEnableAssignButton2 = IsEnableAssignButton(info, 2);
                            result.IsEnableAssignButton3 = IsEnableAssignButton(info, 3);
                            result.IsEnableAssignButton4 = IsEnableAssignButton(info, 4);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Holds one flag for each of the four assign keys; IdentifyAction reads it once per call.
        /// </summary>
        class EnableStatusAssignButton
        {
            public bool IsEnableAssignButton1 { get; set; }
            public bool IsEnableAssignButton2 { get; set; }
            public bool IsEnableAssignButton3 { get; set; }
            public bool IsEnableAssignButton4 { get; set; }
        }

        /// <summary>
        /// The range includes both ends. Example: Min 1 and Max 2 enable buttons 1 and 2 and
        /// disable 3 and 4.
        /// </summary>
        private bool IsEnableAssignButton(CameraInformation info, int number)
        {
            return info.AssignButton.Entity.Min <= number && number <= info.AssignButton.Entity.Max;
        }

        /// <summary>
        /// Button number 1 to 4 is passed unchanged. The enable check was done in IdentifyAction
        /// and is not repeated when the delegate runs.
        /// </summary>
        private Action ControlAssignButton(int number)
        {
            return () =>
            {
                _store.Dispatch(new AssignButtonClickedAction()
                {
                    Number = number
                });
            };
        }

        /// <summary>
        /// Needs exactly one controlled camera that is Connectable and has an information entry,
        /// just like the OSD and exposure gates.
        /// </summary>
        private bool CanChangeFocusTarget()
        {
            // フォーカスターゲットボタンが構成されているカメラはフォーカスターゲットボタンを操作可能とする
            State state = _store.GetState();
            if (state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.DoesControl).Count() == 1)
            {
                string? target = _store.GetState().ApplicationState.GroupList.Entity.SingleOrDefault(g => g.IsSelected)?.GroupCameraList.SingleOrDefault(c => c.DoesControl)?.MacAddress;
                CameraState? targetCameraState = _store.GetState().ApplicationState.CameraList.Entity.Where(c => c.MacAddress == target).SingleOrDefault()?.State;
                if (target is not null && state.InformationState.CameraInformationTable.TryGetValue(target, out var info))
                {
                    if (targetCameraState == CameraState.Connectable)
                    {
                        if (InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.FocusTarget) == CanUseStatus.Enable)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Prev and Next are passed through unchanged. The delegate does not check the state again.
        /// </summary>
        private Action ChangeFocusTarget(FocusTargetAction focusTargetAction)
        {
            return () =>
            {
                _store.Dispatch(new FocusTargetButtonClickedAction()
                {
                    Value = focusTargetAction
                });
            };
        }
    }
}
