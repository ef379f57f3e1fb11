/*
 * Turns application actions into camera commands inside a Redux middleware, and decides for each
 * action whether it also reaches the reducers. Every action is first handed to HoldAction. A type
 * switch then picks the target cameras, usually the controlled set from
 * ExtractControlledMacAddresses, sometimes the selected set or a single MAC address carried by the
 * action. It converts them to CameraProtocol objects and calls an Execute method on
 * _cameraControlMiddlewareService for each one. Cases that end with next(action) let later
 * middlewares and reducers see the action, while cases that return action stop the chain there.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using NLog;
using Prism.Ioc;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Middleware = Redux.Middleware<MultiCameraController.Models.States.State>;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// Applicationç¨MiddleWareã®ã¯ã©ã¹
    /// </summary>
    public partial class CameraMiddleware
    {

        /// <summary>
        /// The middleware is curried as store, then next, then action, as Redux.Middleware expects.
        /// Each read of this property builds a new delegate that captures this instance's
        /// _cameraControlMiddlewareService. The value returned from the innermost function goes
        /// back to whoever called Dispatch. Returning next(action) passes the action on down the
        /// chain, and returning action ends the dispatch so no reducer sees it.
        /// </summary>
        public Middleware Middleware =>
            (store) => (next) => (action) =>
            {
                // This runs before the switch and so sees every action, including those that a
                // case below swallows by returning without calling next.
                HoldAction(store, action);
                // Type patterns are tried from top to bottom and the first match wins, so a new
                // case has to go above any earlier case whose type would also match its action.
                // Any type with no case falls through to default and is forwarded unchanged.
                switch (action)
                {
                    // A slider-driven pan/tilt move. The directions come from the stored
                    // PtzControlStatus, not from the action, and the action supplies only the
                    // speed.
                    case PtSliderValueChangedAction ptSliderValueChangedAction:
                        PtzControlStatus ptControlStatus = store.GetState().ApplicationState.PtzControlStatus.Entity;
                        // Pan or tilt alone is enough. For example, with IsPanControl false and
                        // IsTiltControl true the result is true, and both stored parameters are
                        // sent, so a tilt-only move also resends the stored pan parameter.
                        bool isPanControl = ptControlStatus.IsPanControl || ptControlStatus.IsTiltControl;
                        if (isPanControl)
                        {
                            // A fresh PtParameters is built from the two stored values, so the
                            // service never receives the object held inside the state entity.
                            PtParameters ptParameters = new PtParameters
                            {
                                PanParameter = ptControlStatus.PtParameters.PanParameter,
                                TiltParameter = ptControlStatus.PtParameters.TiltParameter
                            };

                            // Each slider change is sent to every controlled camera. An empty
                            // controlled set sends nothing, but the action is still forwarded
                            // below.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(protocol =>
                            {
                                // Ticks from the slider is cast to int and used as the speed
                                // argument. The slider value is therefore what sets the speed
                                // here, and the stored PtSpeed is not used.
                                _cameraControlMiddlewareService.ExecutePanTiltControl(protocol, ptParameters, (int)ptSliderValueChangedAction.Ticks);
                            });
                        }

                        // The action is forwarded whether or not a command went out, so reducers
                        // can record the slider position even when no pan or tilt control is
                        // active.
                        return next(action);

                    // Zoom counterpart of the pan/tilt slider case. It runs only when the stored
                    // status says zoom control is active.
                    case ZSliderValueChangedAction zoomSliderValueChangedAction:
                        PtzControlStatus zoomControlStatus = store.GetState().ApplicationState.PtzControlStatus.Entity;
                        bool isZoomControl = zoomControlStatus.IsZoomControl;
                        if (isZoomControl)
                        {
                            // The zoom parameter is read from state and not from the action, so
                            // the slider action affects the camera only through what reducers have
                            // already stored.
                            ZoomParameter zoomParameters = zoomControlStatus.ZoomParameter;
                            // Unlike the pan/tilt slider case, no speed value from the action is
                            // passed here, and the zoom parameter alone drives the command.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(protocol =>
                            {
                                _cameraControlMiddlewareService.ExecuteZoomControl(protocol, zoomParameters);
                            });
                        }

                        // Forwarded even when isZoomControl is false, so the state keeps tracking
                        // slider changes.
                        return next(action);

                    // PT ãã¿ã³ãæ¼ãããæ
                    case PtButtonUpDownAction ptButtonUpDownAction:
                        // The action's own Parameters object is overwritten in place with the
                        // direction-adjusted value. Reducers reached through next(action) below
                        // therefore see the adjusted pan value, not the raw button value.
                        ptButtonUpDownAction.Parameters.PanParameter =
                            _cameraControlMiddlewareService.ApplyPanDirectionConfig(
                            ptButtonUpDownAction.Parameters.PanParameter,
                            store.GetState().ApplicationState.IsButtonPanDirectionForward.Entity);
                        // Tilt is adjusted in the same way with its own button flag, so pan and
                        // tilt can each be flipped independently.
                        ptButtonUpDownAction.Parameters.TiltParameter =
                            _cameraControlMiddlewareService.ApplyTiltDirectionConfig(
                            ptButtonUpDownAction.Parameters.TiltParameter,
                            store.GetState().ApplicationState.IsButtonTiltDirectionForward.Entity);

                        // Button moves take their speed from the stored PtSpeed, while slider
                        // moves take theirs from the action's Ticks.
                        int ptSliderValue = store.GetState().ApplicationState.PtSpeed.Entity;
                        // The list is built once and reused for every camera in this dispatch.
                        List<CameraProtocol> protocols = _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store));
                        protocols.ForEach(protocol =>
                        {
                            // The same mutated Parameters instance is passed to every camera, so
                            // all controlled cameras get identical adjusted directions.
                            _cameraControlMiddlewareService.ExecutePanTiltControl(protocol, ptButtonUpDownAction.Parameters, ptSliderValue);
                        });
                        // Forwarded after the commands, so any state change from reducers comes
                        // after the cameras were told to move.
                        return next(action);
                    // Stops a button or slider pan/tilt move, but only when the stored status
                    // shows pan or tilt is active.
                    case PTStopAction ptStopAction:
                        // Both conditions are read from the current state at dispatch time. If
                        // neither pan nor tilt control is active, no stop is sent, though the
                        // action is still forwarded.
                        if (store.GetState().ApplicationState.PtzControlStatus.Entity.IsPanControl
                            || store.GetState().ApplicationState.PtzControlStatus.Entity.IsTiltControl)
                        {
                            // When either joystick pan or joystick tilt is active, the stop is
                            // skipped so that this action does not halt a move the joystick is
                            // driving. For example, IsPanControl true with IsJoystickTiltControl
                            // true sends nothing.
                            if (!store.GetState().ApplicationState.PtzControlStatus.Entity.IsJoystickPanControl
                                && !store.GetState().ApplicationState.PtzControlStatus.Entity.IsJoystickTiltControl)
                            {
                                // æ¢ã«ã¢ã¼ã¿ã¼ãåæ­¢ç¶æã®å ´åã¯ãå®è¡ãªãã
                                PtParameters ptPalam = new PtParameters
                                {
                                    PanParameter = PanParameter.Stop,
                                    TiltParameter = TiltParameter.Stop
                                };
                                // The stored speed goes along with the Stop parameters, keeping
                                // the same argument shape as the button case.
                                int ptSliderValueS = store.GetState().ApplicationState.PtSpeed.Entity;
                                // The stop goes to the cameras that are controlled at the moment
                                // of the stop. A camera dropped from the controlled set while it
                                // was moving gets no stop from this case.
                                _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(protocol =>
                                {
                                    _cameraControlMiddlewareService.ExecutePanTiltControl(protocol, ptPalam, ptSliderValueS);
                                });
                            }
                        }
                        // Forwarded in every branch so that reducers can clear the control flags.
                        return next(action);
                    case ZoomButtonUpDownAction zoomButtonUpDownAction:
                        // ãºã¼ã ã®ãã©ã¡ã¼ã¿ãçæ
                        ZoomParameter param = _cameraControlMiddlewareService.AssetsActionButton(
                            zoomButtonUpDownAction,
                            true);
                        // AssetsActionButton turns the button action into one ZoomParameter, and
                        // that single value is sent to every controlled camera.
                        List<CameraProtocol> zoomProtocols = _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store));
                        zoomProtocols.ForEach(protocol =>
                        {
                            // No speed argument is passed for button zoom, unlike button pan/tilt,
                            // which carries PtSpeed.
                            _cameraControlMiddlewareService.ExecuteZoomControl(protocol, param);
                        });
                        // Forwarded so reducers can record that a button zoom is in progress.
                        return next(action);
                    // Stops a non-joystick zoom, using the same guard idea as the pan/tilt stop
                    // above.
                    case ZoomStopAction zoomStopAction:
                        // If the joystick is driving the zoom, no stop is sent, so that a button
                        // or slider release does not cut a joystick zoom short.
                        if (store.GetState().ApplicationState.PtzControlStatus.Entity.IsZoomControl
                            && !store.GetState().ApplicationState.PtzControlStatus.Entity.IsJoystickZoomControl)
                        {
                            // The lambda is async and is handed to List.ForEach, which does not
                            // wait on it. The stops go out to all cameras without waiting on one
                            // another, and the middleware returns before any of them completes.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                            {
                                await _cameraControlMiddlewareService.ExecuteZoomStop(protocol).ConfigureAwait(false);
                            });
                        }
                        // Forwarded whether or not the stop was sent.
                        return next(action);
                    // PreSetã¯ãªãã¯æãµã¼ãã³ã°ã«ãªã£ã¦ãã
                    case PresetClickedAction presetClickedAction:
                        // The service receives the whole store, so it reads the state and chooses
                        // the cameras itself rather than using a list built here.
                        _cameraControlMiddlewareService.SendCallPresetRequest(store, presetClickedAction);
                        // Returning without next means reducers never see a preset click, so any
                        // state change for it has to come from the service.
                        return action;
                    // PreSetåæ­¢ã¯ãªãã¯æãµã¼ãã³ã°ã«ãªã£ã¦ãã
                    case PresetStopClickedAction presetStopClickedAction:
                        // Same pattern as the preset call. The service gets the store and the
                        // action, and the action goes no further down the chain.
                        _cameraControlMiddlewareService.SendCallPresetStopRequest(store, presetStopClickedAction);
                        return action;
                    // A click on a camera's image asks that single camera to re-aim at the clicked
                    // point.
                    case CameraImageClickedAction cameraImageClickedAction:
                        // Only a camera in the controlled set reacts. A click on the image of an
                        // uncontrolled camera is ignored.
                        if (_cameraControlMiddlewareService.ExtractControlledMacAddresses(store).Contains(cameraImageClickedAction.MacAddress))
                        {
                            // The protocol is fetched by the clicked camera's MAC address, so
                            // other controlled cameras receive nothing from this click.
                            CameraProtocol protocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(cameraImageClickedAction.MacAddress);
                            // The click position, the image size and the on-screen area size,
                            // together with the pan, tilt and zoom bases taken from the action, go
                            // to ExecuteClickCentering, which derives the movement from them.
                            _cameraControlMiddlewareService.ExecuteClickCentering(
                                protocol,
                                cameraImageClickedAction.Position,
                                cameraImageClickedAction.ImageSize,
                                cameraImageClickedAction.ImageAreaSize,
                                cameraImageClickedAction.PanBase,
                                cameraImageClickedAction.TiltBase,
                                cameraImageClickedAction.ZoomBase);
                        }
                        // Not forwarded, so reducers never see image clicks.
                        return action;
                    // Joystick pan/tilt. The action's PtParameters are rewritten in place using
                    // the joystick direction flags, not the button flags.
                    case JoystickPtOperationAction joystickPtOperationAction:
                        // åæ¹åãè¨­å®ã«åºã¥ãã¦èª¿æ´
                        joystickPtOperationAction.PtParameters.PanParameter =
                            _cameraControlMiddlewareService.ApplyPanDirectionConfig(
                            joystickPtOperationAction.PtParameters.PanParameter,
                            store.GetState().ApplicationState.IsJoystickPanDirectionForward.Entity);
                        // Joystick pan and tilt are flipped independently of each other and of the
                        // button settings, so the joystick and the buttons can use opposite
                        // senses.
                        joystickPtOperationAction.PtParameters.TiltParameter =
                            _cameraControlMiddlewareService.ApplyTiltDirectionConfig(
                            joystickPtOperationAction.PtParameters.TiltParameter,
                            store.GetState().ApplicationState.IsJoystickTiltDirectionForward.Entity);
                        // Every controlled camera receives the same adjusted parameters.
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(protocol =>
                        {
                            // This overload takes no speed argument, so any speed has to come from
                            // the PtParameters the joystick supplied.
                            _cameraControlMiddlewareService.ExecutePanTiltControl(protocol, joystickPtOperationAction.PtParameters);
                        });
                        // Forwarded with the adjusted parameters already written into the action.
                        return next(action);
                    // Joystick zoom. The action's ZoomParameter is replaced in place by the
                    // direction-adjusted value before sending and forwarding.
                    case JoystickZoomOperationAction joystickZoomOperationAction:
                        // åæ¹åãè¨­å®ã«åºã¥ãã¦èª¿æ´
                        joystickZoomOperationAction.ZoomParameter =
                            _cameraControlMiddlewareService.ApplyZoomDirectionConfig(
                            joystickZoomOperationAction.ZoomParameter,
                            store.GetState().ApplicationState.IsJoystickZoomDirectionForward.Entity);
                        // One command is sent per controlled camera, with the adjusted zoom value.
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(protocol =>
                        {
                            _cameraControlMiddlewareService.ExecuteZoomControl(protocol, joystickZoomOperationAction.ZoomParameter);
                        });
                        // Reducers see the adjusted zoom parameter, not the raw joystick value.
                        return next(action);
                    // Moves the camera selection using the joystick, unless the trace
                    // configuration dialog is open.
                    case JoystickLeftCameraSelectOperationAction joystickLeftCameraSelectOperationAction:
                        // While IsTraceConfigDialogOpening is true, the joystick selection buttons
                        // do nothing at all here.
                        if (!store.GetState().ApplicationState.IsTraceConfigDialogOpening.Entity)
                        {
                            // next is handed to the service so that it can push actions down the
                            // rest of the chain itself. This middleware does not forward the
                            // original action.
                            _cameraControlMiddlewareService.ExecuteJoystickLeftCameraSelectOperation(store, next);
                        }
                        // Returned without next, so the original selection action itself never
                        // reaches the reducers.
                        return action;
                    // Mirror of the left-select case, with the same dialog guard and the same
                    // hand-off of next to the service.
                    case JoystickRightCameraSelectOperationAction joystickRightCameraSelectOperationAction:
                        if (!store.GetState().ApplicationState.IsTraceConfigDialogOpening.Entity)
                        {
                            // The service gets next and decides what continues down the chain.
                            _cameraControlMiddlewareService.ExecuteJoystickRightCameraSelectOperation(store, next);
                        }
                        // The original action stops here.
                        return action;
                    // A power command aimed at all cameras. It uses the selected set from
                    // ExtractSelectedMacAddresses, not the controlled set used by most
                    // single-camera cases.
                    case AllPowerOnClickedAction allPowerOnClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractSelectedMacAddresses(store)).ForEach(protocol =>
                        {
                            // Called without await, so the middleware does not wait for any camera
                            // to respond before moving on to the next one.
                            _cameraControlMiddlewareService.ExecutePowerOn(protocol);
                        });
                        // Not forwarded, so power state in the store can change only through other
                        // actions.
                        return action;
                    // Standby for all selected cameras, the counterpart of the power-on case.
                    case AllStandbyClickedAction allStandbyClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractSelectedMacAddresses(store)).ForEach(protocol =>
                        {
                            // Runs once per selected camera and is not awaited.
                            _cameraControlMiddlewareService.ExecuteStandByAndThreadExecuteCancel(protocol);
                        });
                        // The action stops here.
                        return action;
                    // Recording start for all selected cameras. Like the power cases it targets
                    // the selected set, so cameras that are selected but not controlled are
                    // included.
                    case StartRecordAllAction startRecordAllAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractSelectedMacAddresses(store)).ForEach(async protocol =>
                        {
                            // Each camera's start is awaited only inside its own lambda. The
                            // middleware itself does not wait, so the cameras may start in any
                            // order.
                            await _cameraControlMiddlewareService.ExecuteRecStart(protocol).ConfigureAwait(false);
                        });
                        // Not forwarded to reducers.
                        return action;
                    // Recording stop for all selected cameras, the counterpart of
                    // StartRecordAllAction.
                    case StopRecordAllAction stopRecordAllAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractSelectedMacAddresses(store)).ForEach(async protocol =>
                        {
                            // Each camera is stopped on its own task.
                            await _cameraControlMiddlewareService.ExecuteRecStop(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // Recording start without "All": it targets only the controlled set.
                    case StartRecordAction startRecordAction:
                        // The choice between the selected set and the controlled set is the only
                        // difference from StartRecordAllAction above.
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteRecStart(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // Recording stop for the controlled set only.
                    case StopRecordAction stopRecordAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteRecStop(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the action's Mode to each controlled camera as a recording command
                    // change.
                    case RecordingCommandChangedAction recordingCommandChangedAction:
                        // Both the command and the camera list are read at dispatch time, so a
                        // camera that joins the controlled set later keeps its old mode.
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteRecCommandChangedAction(protocol, recordingCommandChangedAction.Mode).ConfigureAwait(false);
                        });

                        // Not forwarded, so the recording mode in the store is not updated from
                        // this action.
                        return action;
                    // One-shot white balance on every controlled camera. No value is taken from
                    // the action.
                    case OneshotWhiteBalanceButtonClickedAction oneshotWhiteBalanceButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteOneshotWhiteBalance(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // From here on, many cases share one shape: for each controlled camera, send
                    // one value from the action, do not wait for completion, and end the chain by
                    // returning action.
                    case WhiteBalanceModeChangedAction whiteBalanceModeChangedAction:
                        // The white balance mode is read from the action, not from state.
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteWhiteBalanceMode(protocol, whiteBalanceModeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the action's colour temperature Value to each controlled camera.
                    case ColorTemperatureChangedAction colorTemperatureChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteColorTemperatureChange(protocol, colorTemperatureChangedAction.Value).ConfigureAwait(false);
                        });
                        return action;
                    // The R and B gains travel together in one call, so both values are sent even
                    // when only one of them changed.
                    case WhiteBalanceRBGainChangedAction whiteBalanceRBGainChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteWhiteBalanceRBGainChange(protocol, whiteBalanceRBGainChangedAction.RGainValue, whiteBalanceRBGainChangedAction.BGainValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the action's CC Value to each controlled camera.
                    case WhiteBalanceCCChangedAction whiteBalanceCCChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteWhiteBalanceCCChange(protocol, whiteBalanceCCChangedAction.Value).ConfigureAwait(false);
                        });
                        return action;
                    // The AWB lock Value is sent as given, with no check against the current
                    // state.
                    case AWBLockChangedAction awbLockChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAWBLockChange(protocol, awbLockChangedAction.Value).ConfigureAwait(false);
                        });
                        return action;
                    // One-shot autofocus with no parameters, sent to each controlled camera.
                    case OneshotAutoFocusButtonClickedAction oneshotAutoFocusButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteOneshotAutoFocus(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // ãã¿ã³ãæ¼ãããæ
                    case FocusNearButtonDownAction focusNearButtonDownAction:
                        // åæ­¢
                        if (focusNearButtonDownAction.Parameter == FocusSpeedParameter.None)
                        {
                            // The None branch sends None as the speed parameter.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                            {
                                await _cameraControlMiddlewareService.ExecuteFocusNear(protocol, focusNearButtonDownAction.Parameter).ConfigureAwait(false);
                            });
                        }
                        else
                        {
                            // A non-None speed is sent as is.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                            {
                                await _cameraControlMiddlewareService.ExecuteFocusNear(protocol, focusNearButtonDownAction.Parameter).ConfigureAwait(false);
                            });
                        }
                        // Forwarded so reducers can record the press.
                        return next(action);

                    // Focus far while the button is held, laid out the same way as the focus-near
                    // case.
                    case FocusFarButtonDownAction focusFarButtonDownAction:
                        // åæ­¢
                        if (focusFarButtonDownAction.Parameter == FocusSpeedParameter.None)
                        {
                            // None is sent through the same ExecuteFocusFar call.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                            {
                                await _cameraControlMiddlewareService.ExecuteFocusFar(protocol, focusFarButtonDownAction.Parameter).ConfigureAwait(false);
                            });
                        }
                        else
                        {
                            // A non-None speed goes out unchanged.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                            {
                                await _cameraControlMiddlewareService.ExecuteFocusFar(protocol, focusFarButtonDownAction.Parameter).ConfigureAwait(false);
                            });
                        }
                        // Forwarded after the commands are issued.
                        return next(action);

                    // Button release for near or far focus. A None speed is sent at once, and
                    // SendStopCommandAfterAFewMillisecondsAsync is then called with the same
                    // camera list and the action.
                    case FocusNearFarButtonUpAction focusNearFarButtonUpAction:
                        // ç¬çæ¼ãæ  0.01ï½0.04ç§ç¨åº¦(ãã¿ã³å¦ç0.01ç§ ãã©ã¤ãã¼å¦ç0.01~0.03ç§)
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            // The immediate stop always goes through ExecuteFocusNear with None,
                            // whether the released button was near or far.
                            await _cameraControlMiddlewareService.ExecuteFocusNear(protocol, FocusSpeedParameter.None).ConfigureAwait(false);
                        });

                        // The camera list is rebuilt here rather than reused, so it reflects the
                        // controlled set at this point of the dispatch.
                        _cameraControlMiddlewareService.SendStopCommandAfterAFewMillisecondsAsync(
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)),
                            focusNearFarButtonUpAction);
                        // Forwarded after both the immediate call and the delayed call have been
                        // started.
                        return next(action);

                    // On main window closing, every kind of motion that state reports as active is
                    // stopped on the controlled cameras before the action moves on.
                    case MainWindowClosingAction mainWindowClosingAction:
                        // Unlike PTStopAction, joystick pan and joystick tilt count here too. For
                        // example, with only IsJoystickTiltControl true, a stop is still sent.
                        if (store.GetState().ApplicationState.PtzControlStatus.Entity.IsPanControl
                            || store.GetState().ApplicationState.PtzControlStatus.Entity.IsTiltControl
                            || store.GetState().ApplicationState.PtzControlStatus.Entity.IsJoystickPanControl
                            || store.GetState().ApplicationState.PtzControlStatus.Entity.IsJoystickTiltControl)
                        {
                            // Stop for both axes, built the same way as in the PTStopAction case.
                            PtParameters ptPalam = new PtParameters
                            {
                                PanParameter = PanParameter.Stop,
                                TiltParameter = TiltParameter.Stop
                            };
                            // The stored speed goes with the stop, as in the other stop paths.
                            int ptSliderValueC = store.GetState().ApplicationState.PtSpeed.Entity;
                            // Sent synchronously per camera and not awaited.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(protocol =>
                            {
                                _cameraControlMiddlewareService.ExecutePanTiltControl(protocol, ptPalam, ptSliderValueC);
                            });
                        }
                        // Zoom is stopped if either the button zoom flag or the joystick zoom flag
                        // is set.
                        if (store.GetState().ApplicationState.PtzControlStatus.Entity.IsZoomControl
                            || store.GetState().ApplicationState.PtzControlStatus.Entity.IsJoystickZoomControl)
                        {
                            // These zoom stops are not awaited, so the action below is forwarded
                            // before they finish.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                            {
                                await _cameraControlMiddlewareService.ExecuteZoomStop(protocol).ConfigureAwait(false);
                            });
                        }
                        // Focus is stopped only when IsFocusControl is set. This path uses
                        // ExecuteFocusFar with None, while the stop case below uses
                        // ExecuteFocusNear with None.
                        if (store.GetState().ApplicationState.PtzControlStatus.Entity.IsFocusControl)
                        {
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                            {
                                await _cameraControlMiddlewareService.ExecuteFocusFar(protocol, FocusSpeedParameter.None).ConfigureAwait(false);
                            });
                        }
                        // Forwarded last, so reducers see the closing only after all stop commands
                        // have been started.
                        return next(action);
                    // Focus stop with no action data. It runs only when the stored status shows
                    // focus control is active.
                    case FocusNearFarStopAction:
                        if (store.GetState().ApplicationState.PtzControlStatus.Entity.IsFocusControl)
                        {
                            // A None speed is sent through the near call to each controlled
                            // camera.
                            _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                            {
                                await _cameraControlMiddlewareService.ExecuteFocusNear(protocol, FocusSpeedParameter.None).ConfigureAwait(false);
                            });
                        }
                        // Forwarded in both branches.
                        return next(action);

                    // Sends the action's focus Mode to each controlled camera.
                    case FocusModeToggleButtonClickedAction focusModeToggleButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteFocusMode(protocol, focusModeToggleButtonClickedAction.Mode).ConfigureAwait(false);
                        });

                        // The action stops here.
                        return action;
                    // Sends the action's shooting Mode to each controlled camera.
                    case ShootingModeChangedAction shootingModeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteShootingMode(protocol, shootingModeChangedAction.Mode).ConfigureAwait(false);
                        });

                        // Not forwarded.
                        return action;

                    // The exposure cases below come in three forms: set a value from the action,
                    // step up or step down with no value, or change a mode. All of them go to the
                    // controlled cameras.
                    case ExposureCompensationChangedAction exposureCompensationChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureCompensationValue(protocol, exposureCompensationChangedAction.ExposureCompensationValue).ConfigureAwait(false);
                        });

                        return action;
                    // Sends the gain value taken from the action.
                    case ExposureGainChangedAction exposureGainChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureGainValue(protocol, exposureGainChangedAction.GainValue).ConfigureAwait(false);
                        });
                        return action;
                    // The pattern has no variable, because the step needs no data from the action.
                    case ExposureGainIncrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureGainUp(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // A gain step down, the counterpart of the increment case above.
                    case ExposureGainDecrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureGainDown(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // The gain mode from the action is sent to each controlled camera.
                    case ExposureGainModeChangedAction exposureGainModeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureGainMode(protocol, exposureGainModeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // The ISO value is taken from the action.
                    case ExposureIsoChangedAction exposureIsoChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureisoValue(protocol, exposureIsoChangedAction.IsoValue).ConfigureAwait(false);
                        });
                        return action;
                    // An ISO step up with no value.
                    case ExposureIsoIncrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureisoUp(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // An ISO step down with no value.
                    case ExposureIsoDecrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureisoDown(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // The ISO mode is taken from the action.
                    case ExposureIsoModeChangedAction exposureIsoModeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureisoMode(protocol, exposureIsoModeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // The base ISO value is sent on its own, separately from the ISO value above.
                    case ExposureBaseIsoChangedAction exposureBaseIsoChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureBaseisoValue(protocol, exposureBaseIsoChangedAction.BaseIsoValue).ConfigureAwait(false);
                        });
                        return action;
                    // The iris value is taken from the action.
                    case ExposureIrisChangedAction exposureIrisChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureIrisValue(protocol, exposureIrisChangedAction.IrisValue).ConfigureAwait(false);
                        });
                        return action;
                    // An iris step up.
                    case ExposureIrisIncrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureIrisUp(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // An iris step down.
                    case ExposureIrisDecrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureIrisDown(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // The iris mode is taken from the action.
                    case ExposureIrisModeChangedAction exposureIrisModeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureIrisMode(protocol, exposureIrisModeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // The ND filter value is taken from the action.
                    case ExposureNdFilterChangedAction exposureNdFilterChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureNdFilter(protocol, exposureNdFilterChangedAction.NdFilter).ConfigureAwait(false);
                        });
                        return action;
                    // The ND filter mode is taken from the action.
                    case ExposureNdFilterModeChangedAction exposureNdFilterModeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureNdFilterMode(protocol, exposureNdFilterModeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // The shutter speed mode, and below it the shutter speed value and its step
                    // cases.
                    case ExposureShutterSpeedModeChangedAction exposureShutterSpeedModeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureShutterSpeedMode(protocol, exposureShutterSpeedModeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // The shutter speed value is taken from the action.
                    case ExposureShutterSpeedChangedAction exposureShutterSpeedChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureShutterSpeed(protocol, exposureShutterSpeedChangedAction.ShutterSpeedValue).ConfigureAwait(false);
                        });
                        return action;
                    // A shutter speed step up.
                    case ExposureShutterSpeedIncrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureShutterSpeedUp(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // A shutter speed step down.
                    case ExposureShutterSpeedDecrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureShutterSpeedDown(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // The angle value and its step cases follow the same set, up and down pattern.
                    case ExposureAngleChangedAction exposureAngleChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureAngle(protocol, exposureAngleChangedAction.AngleValue).ConfigureAwait(false);
                        });
                        return action;
                    // An angle step up.
                    case ExposureAngleIncrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureAngleUp(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // An angle step down.
                    case ExposureAngleDecrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureAngleDown(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // The clear scan value and its step cases use the same set, up and down
                    // pattern.
                    case ExposureClearScanChangedAction exposureClearScanChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureClearScan(protocol, exposureClearScanChangedAction.ClearScanValue).ConfigureAwait(false);
                        });
                        return action;
                    // A clear scan step up.
                    case ExposureClearScanIncrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureClearScanUp(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // A clear scan step down.
                    case ExposureClearScanDecrementAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureClearScanDown(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // The infrared mode is taken from the action.
                    case ExposureInfraredModeChangedAction exposureInfraredModeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureInfraredMode(protocol, exposureInfraredModeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // The enhanced ND filter Value is taken from the action.
                    case ExposureEnhancedNdFilterChangedAction exposureEnhancedNdFilterChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteExposureEnhancedNdFilter(protocol, exposureEnhancedNdFilterChangedAction.Value).ConfigureAwait(false);
                        });
                        return action;
                    // Runs the wiper once on each controlled camera. The action carries no data.
                    case WiperExecutedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteWiper(protocol).ConfigureAwait(false);
                        });

                        return action;
                    // The prepare and multiple-play requests receive the store and resolve their
                    // cameras inside the service.
                    case PrepareTraceClickedAction prepareTraceClickedAction:
                        // The request goes out through the service with the full store.
                        _cameraControlMiddlewareService.SendPrepareTraceRequest(store, prepareTraceClickedAction);
                        return action;
                    case MultiplePlayTraceClickedAction multiplePlayTraceClickedAction:
                        // Multiple trace play is handed to the service in the same way as trace
                        // preparation.
                        _cameraControlMiddlewareService.SendPlayTraceRequest(store, multiplePlayTraceClickedAction);
                        return action;
                    // The trace Number from the action selects the trace to record, on every
                    // controlled camera alike.
                    case StartTraceRecordClickedAction startTraceRecordClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteStartTrace(protocol, startTraceRecordClickedAction.Number).ConfigureAwait(false);
                        });

                        return action;
                    // Stops trace recording on each controlled camera.
                    case StopTraceRecordClickedAction stopTraceRecordClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteStopTrace(protocol).ConfigureAwait(false);
                        });

                        return action;
                    // Single play sends one trace Number to every controlled camera. Multiple play
                    // above goes through the service instead.
                    case SinglePlayTraceClickedAction singlePlayTraceClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecutePlayTrace(protocol, singlePlayTraceClickedAction.Number).ConfigureAwait(false);
                        });
                        return action;
                    // Cancels trace play on each controlled camera.
                    case CancelTracePlayClickedAction cancelTracePlayClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteCancelTracePlay(protocol).ConfigureAwait(false);
                        });

                        return action;
                    // Cancels trace recording on each controlled camera.
                    case CancelTraceRecordClickedAction cancelTraceRecordClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteCancelTraceRecord(protocol).ConfigureAwait(false);
                        });

                        return action;
                    // Deletes the trace with the given Number on every controlled camera, so a
                    // trace slot kept in step across cameras is cleared on all of them.
                    case DeleteTraceAction deleteTraceAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteDeleteTrace(protocol, deleteTraceAction.Number).ConfigureAwait(false);
                        });
                        return action;
                    // The Number and the Name travel together in one call per camera.
                    case ChangeTraceNameClickedAction changeTraceNameClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteChangeTraceName(protocol, changeTraceNameClickedAction.Number, changeTraceNameClickedAction.Name).ConfigureAwait(false);
                        });
                        return action;
                    // Stops focus tracking on one camera, and only if that camera is in the
                    // controlled set.
                    case StopFocusTrackingClickedAction stopFocusTrackingClickedAction:
                        if (_cameraControlMiddlewareService.ExtractControlledMacAddresses(store).Contains(stopFocusTrackingClickedAction.MacAddress))
                        {
                            // The protocol is looked up by the action's MAC address, so only the
                            // clicked camera is addressed.
                            CameraProtocol focusTrackingProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(stopFocusTrackingClickedAction.MacAddress);
                            // The query is built by the protocol object and sent through the
                            // generic ExecuteCommand.
                            _cameraControlMiddlewareService.ExecuteCommand(focusTrackingProtocol, focusTrackingProtocol.CreateStopFocusTrackingQuery());
                        }
                        return action;
                    // Starts focus tracking on one controlled camera at a point.
                    case StartFocusTrackingClickedAction startFocusTrackingClickedAction:
                        if (_cameraControlMiddlewareService.ExtractControlledMacAddresses(store).Contains(startFocusTrackingClickedAction.MacAddress))
                        {
                            CameraProtocol focusTrackingProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(startFocusTrackingClickedAction.MacAddress);
                            // The X and Y positions and the detect mode from the action go into
                            // the start query.
                            _cameraControlMiddlewareService.ExecuteCommand(focusTrackingProtocol, focusTrackingProtocol.CreateStartFocusTrackingQuery(startFocusTrackingClickedAction.XPosition, startFocusTrackingClickedAction.YPosition, startFocusTrackingClickedAction.FocusDetectMode));
                        }
                        return action;
                    // Unlike the click cases, there is no controlled-set check here. Any camera
                    // for which the factory returns a protocol receives the mode change.
                    case TouchFocusStartedAction touchFocusStartedAction:
                        CameraProtocol touchFocusStartedProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(touchFocusStartedAction.MacAddress);
                        // A null protocol for an unknown MAC address skips the command, and the
                        // action is still forwarded.
                        if (touchFocusStartedProtocol != null)
                        {
                            _cameraControlMiddlewareService.ExecuteCommand(touchFocusStartedProtocol, touchFocusStartedProtocol.CreateChangeFocusTrackingModeQuery());

                        }
                        // Forwarded so that reducers can record that touch focus started.
                        return next(action);

                    // Same shape as the touch-focus start case, but the command sent is the focus
                    // off-mode query.
                    case FocusGuideStartedAction focusGuideStartedAction:
                        CameraProtocol focusGuideStartedProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(focusGuideStartedAction.MacAddress);
                        // The null check skips MAC addresses for which the factory has no
                        // protocol.
                        if (focusGuideStartedProtocol != null)
                        {
                            _cameraControlMiddlewareService.ExecuteCommand(focusGuideStartedProtocol, focusGuideStartedProtocol.CreateChangeFocusOffModeQuery());

                        }
                        // Forwarded whether or not a command was sent.
                        return next(action);

                    // A touch-focus click on one camera. Both conditions must hold: the camera is
                    // controlled and its entry exists in CameraInformationTable.
                    case TouchFocusClickedAction touchFocusClickedAction:
                        if (_cameraControlMiddlewareService.ExtractControlledMacAddresses(store).Contains(touchFocusClickedAction.MacAddress)
                            && store.GetState().InformationState.CameraInformationTable.TryGetValue(touchFocusClickedAction.MacAddress, out CameraInformation cameraInformation))
                        {
                            CameraProtocol touchFocusProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(touchFocusClickedAction.MacAddress);
                            // Manual focus with tracking on selects the variant that also stops
                            // tracking. For example, Manual with tracking off, or any non-manual
                            // mode, takes the plain ExecuteTouchFocus path.
                            if (cameraInformation.Focus.Entity.FocusMode == Focus.Mode.Manual && cameraInformation.IsFocusTracking.Entity)
                            {
                                // Used only when manual focus and focus tracking are both on.
                                _cameraControlMiddlewareService.ExecuteTouchFocusWithStopTracking(
                                    touchFocusProtocol, touchFocusClickedAction.XPosition, touchFocusClickedAction.YPosition);
                            }
                            else
                            {
                                // Used for every other combination of focus mode and tracking.
                                _cameraControlMiddlewareService.ExecuteTouchFocus(
                                    touchFocusProtocol, touchFocusClickedAction.XPosition, touchFocusClickedAction.YPosition);
                            }
                        }
                        // Not forwarded.
                        return action;
                    // A focus-guide click on one controlled camera at the clicked point.
                    case FocusGuideClickedAction focusGuideClickedAction:
                        if (_cameraControlMiddlewareService.ExtractControlledMacAddresses(store).Contains(focusGuideClickedAction.MacAddress))
                        {
                            CameraProtocol focusGuideProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(focusGuideClickedAction.MacAddress);
                            // The guide query is built from the X and Y positions of the action.
                            _cameraControlMiddlewareService.ExecuteCommand(focusGuideProtocol, focusGuideProtocol.CreateFocusGuideQuery(focusGuideClickedAction.XPosition, focusGuideClickedAction.YPosition));
                        }

                        // The action stops here.
                        return action;

                    // Switches one camera to the people-catch mode. As with the other "Started"
                    // cases, there is a null check and no controlled-set check.
                    case FocusSubPeopleCatchStartedAction focusSubPeopleCatchStartedAction:
                        CameraProtocol peopleCatchStartedProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(focusSubPeopleCatchStartedAction.MacAddress);
                        // An unknown MAC address gives a null protocol, and then nothing is sent.
                        if (peopleCatchStartedProtocol != null)
                        {
                            _cameraControlMiddlewareService.ExecuteCommand(peopleCatchStartedProtocol, peopleCatchStartedProtocol.CreateChangePeopleCatchModeQuery());

                        }
                        // Forwarded so reducers see the start.
                        return next(action);

                    // The animal-catch counterpart of the people-catch case.
                    case FocusSubAnimalsCatchStartedAction focusSubAnimalsCatchStartedAction:
                        CameraProtocol animalsCatchStartedProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(focusSubAnimalsCatchStartedAction.MacAddress);
                        // Nothing is sent when the factory has no protocol for the address.
                        if (animalsCatchStartedProtocol != null)
                        {
                            _cameraControlMiddlewareService.ExecuteCommand(animalsCatchStartedProtocol, animalsCatchStartedProtocol.CreateChangeAnimalsCatchModeQuery());

                        }
                        // Forwarded in both branches.
                        return next(action);

                    // The preset cases below act on the same PresetNumber on every controlled
                    // camera, which keeps preset slots aligned across the cameras.
                    case DeletePresetAction deletePreset:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            // The delete is sent to each controlled camera.
                            await _cameraControlMiddlewareService.ExecuteDeletePreset(protocol, deletePreset.PresetNumber).ConfigureAwait(false);
                        });
                        return action;
                    // Registers the preset under the given number on each controlled camera.
                    case CreatePresetSettingClickedAction createPresetSetting:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecutePresetRegist(protocol, createPresetSetting.PresetNumber).ConfigureAwait(false);
                        });
                        return action;
                    // The preset number and the new name are sent together.
                    case ChangePresetNameClickedAction changePresetName:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecutePresetNameChange(protocol, changePresetName.PresetNumber, changePresetName.PresetName).ConfigureAwait(false);
                        });
                        return action;
                    // The image detail cases below each send one value from the action to every
                    // controlled camera and end the chain.
                    case ImageDetailSharpnessLevelChangedAction changeSharpnessLevel:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteSharpnessLevelChange(protocol, changeSharpnessLevel.SharpnessLevelValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the sharpness limit value.
                    case ImageDetailSharpnessLimitChangedAction changeSharpnessLimit:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteSharpnessLimitChange(protocol, changeSharpnessLimit.SharpnessLimitValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the black master pedestal value.
                    case ImageDetailBlackMasterPedestalChangedAction changeImageDetailBlackMasterPedestal:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailBlackMasterPedestalChange(protocol, changeImageDetailBlackMasterPedestal.BlackMasterPedestalValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the black master red value.
                    case ImageDetailBlackMasterBlackRedChangedAction changeImageDetailBlackMasterBlackRed:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailBlackMasterBlackRedChange(protocol, changeImageDetailBlackMasterBlackRed.BlackMasterBlackRedValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the black master blue value.
                    case ImageDetailBlackMasterBlackBlueChangedAction changeImageDetailBlackMasterBlackBlue:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailBlackMasterBlackBlueChange(protocol, changeImageDetailBlackMasterBlackBlue.BlackMasterBlackBlueValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the black gamma level value.
                    case ImageDetailBlackGammaLebelChangedAction changeImageDetailBlackGammaLebel:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailBlackGammaLebelChange(protocol, changeImageDetailBlackGammaLebel.BlackGammaLebelValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the black gamma range value.
                    case ImageDetailBlackGammaRangeChangedAction changeImageDetailBlackGammaRange:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailBlackGammaRangeChange(protocol, changeImageDetailBlackGammaRange.BlackGammaRangeValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the black gamma point value.
                    case ImageDetailBlackGammaPointChangedAction changeImageDetailBlackGammaPoint:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailBlackGammaPointChange(protocol, changeImageDetailBlackGammaPoint.BlackGammaPointValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the knee slope value.
                    case ImageDetailKneeSlopeChangedAction changeImageDetailKneeSlope:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailKneeSlopeChange(protocol, changeImageDetailKneeSlope.KneeSlopeValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the knee point value.
                    case ImageDetailKneePointChangedAction changeImageDetailKneePoint:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailKneePointChange(protocol, changeImageDetailKneePoint.KneePointValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the knee saturation value.
                    case ImageDetailKneeSaturationChangedAction changeImageDetailKneeSaturation:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailKneeSaturationChange(protocol, changeImageDetailKneeSaturation.KneeSaturationValue).ConfigureAwait(false);
                        });
                        return action;
                    // Colour-matrix white balance is set one gain per action, so the R, G and B
                    // gains go in three separate actions.
                    case WBColorMatrixWhiteBalanceRGainChangedAction changeWBColorMatrixWhiteBalanceRGain:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteWBColorMatrixWhiteBalanceRGainChange(protocol, changeWBColorMatrixWhiteBalanceRGain.WhiteBalanceRGainValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the G gain value.
                    case WBColorMatrixWhiteBalanceGGainChangedAction changeWBColorMatrixWhiteBalanceGGain:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteWBColorMatrixWhiteBalanceGGainChange(protocol, changeWBColorMatrixWhiteBalanceGGain.WhiteBalanceGGainValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the B gain value.
                    case WBColorMatrixWhiteBalanceBGainChangedAction changeWBColorMatrixWhiteBalanceBGain:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteWBColorMatrixWhiteBalanceBGainChange(protocol, changeWBColorMatrixWhiteBalanceBGain.WhiteBalanceBGainValue).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the knee active flag.
                    case ImageDetailKneeActiveChangedAction changeImageDetailKneeActive:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailKneeActiveChange(protocol, changeImageDetailKneeActive.Active).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the knee automatic flag.
                    case ImageDetailKneeAutomaticChangedAction changeImageDetailKneeAutomatic:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteImageDetailKneeAutomaticChange(protocol, changeImageDetailKneeAutomatic.Automatic).ConfigureAwait(false);
                        });
                        return action;
                    // The OSD text write takes nothing from the action, so whatever the service
                    // reads for the text is what each controlled camera receives.
                    case OSDButtonClickedAction OSDButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteWriteOSDText(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the OSD Type from the action.
                    case OSDTypeChangeAction osdTypeChangeAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteOSDTypeChange(protocol, osdTypeChangeAction.Type).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the OSD visibility Mode from the action.
                    case OnOSDVisibilityChangedAction onOSDVisibilityChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteOSDVisibilityChange(protocol, onOSDVisibilityChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the custom picture Value.
                    case CustomPictureChangeAction customPictureChangeAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteChangeCustomPicture(protocol, customPictureChangeAction.Value).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the custom picture protect Value.
                    case CustomPictureProtectChangeAction customPictureProtectChangeAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteChangeCustomPictureProtect(protocol, customPictureProtectChangeAction.Value).ConfigureAwait(false);
                        });
                        return action;
                    // The whole assign action goes to the service, which reads the fields it needs
                    // from it.
                    case AssignButtonClickedAction assignButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAssign(protocol, assignButtonClickedAction).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the face detection Mode.
                    case FocusDetectFaceaeChangedAction focusDetectFaceaeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteFocusDetectFaceae(protocol, focusDetectFaceaeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the eye detection Mode.
                    case FocusDetectEyeChangedAction focusDetectEyeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteFocusDetectEye(protocol, focusDetectEyeChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the focus target Value.
                    case FocusTargetButtonClickedAction focusTargetButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteFocusTarget(protocol, focusTargetButtonClickedAction.Value).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the autofocus lock Mode.
                    case AutoFocusLockChangedAction autoFocusLockChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAutoFocusLock(protocol, autoFocusLockChangedAction.Mode).ConfigureAwait(false);
                        });
                        return action;
                    // Changes the crop on one camera, and only if that camera is controlled.
                    case CropChangeAction cropChangeAction:
                        if (_cameraControlMiddlewareService.ExtractControlledMacAddresses(store).Contains(cropChangeAction.MacAddress))
                        {
                            CameraProtocol cropProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(cropChangeAction.MacAddress);
                            // The selected target crop, the centre X and Y, and the width go into
                            // one crop query.
                            _cameraControlMiddlewareService.ExecuteCommand(cropProtocol, cropProtocol.CreateChangeCropQuery(cropChangeAction.SelectedTargetCrop, cropChangeAction.CenterX, cropChangeAction.CenterY, cropChangeAction.Width));
                        }
                        return action;
                    // Moves the crop on one controlled camera, without the width that the crop
                    // change above sends.
                    case CropPositionChangeAction cropPositionChangeAction:
                        if (_cameraControlMiddlewareService.ExtractControlledMacAddresses(store).Contains(cropPositionChangeAction.MacAddress))
                        {
                            CameraProtocol cropProtocol = _cameraControlMiddlewareService._cameraProtocolFactory.GetCameraProtocol(cropPositionChangeAction.MacAddress);
                            // Only the centre moves. The query carries no width, so the crop size
                            // stays as it was.
                            _cameraControlMiddlewareService.ExecuteCommand(cropProtocol, cropProtocol.CreateChangeCropPositionQuery(cropPositionChangeAction.SelectedTargetCrop, cropPositionChangeAction.CenterX, cropPositionChangeAction.CenterY));
                        }
                        return action;
                    // Sends the output source crop to each controlled camera, with no data taken
                    // from the action.
                    case OutputSourceCropButtonClickedAction outputSourceCropButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteOutputSourceCrop(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // The cameras come from the action's MacAddressList, not from the controlled
                    // or selected sets, so the caller chooses exactly which cameras save their
                    // settings.
                    case SaveSettingSaveButtonClickedAction saveSettingSaveButtonClickedAction:
                        List<CameraProtocol> saveSettingProtocols = _cameraControlMiddlewareService.MacAddressesToProtocol(saveSettingSaveButtonClickedAction.MacAddressList);
                        // ExecuteSaveSetting is called synchronously and gives back an action
                        // describing the result. The middleware waits for it before continuing.
                        IAction resultAction = _cameraControlMiddlewareService.ExecuteSaveSetting(saveSettingProtocols);
                        // The result is dispatched through _context.Post rather than by calling
                        // store.Dispatch here, so the result action is handed to that context
                        // instead of being dispatched from inside this middleware call.
                        _cameraControlMiddlewareService._context.Post(_ => store.Dispatch(resultAction), null);

                        // The save click itself is not forwarded, and only the posted result
                        // action reaches the store.
                        return action;
                    // Auto-tracking settings for every controlled camera follow, starting with the
                    // display-size toggle flag.
                    case AutoTrackDisplaySizeToggleChangedAction autoTrackDisplaySizeToggleChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAutoTrackingDisplaySizeToggle(protocol, autoTrackDisplaySizeToggleChangedAction.IsDispalySizeOn).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the display size value.
                    case AutoTrackDisplaySizeChangedAction autoTrackDisplaySizeChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAutoTrackingDisplaySizeChange(protocol, autoTrackDisplaySizeChangedAction.DispalySize).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the auto-zoom toggle flag.
                    case AutoTrackAutoZoomToggleChangedAction autoTrackAutoZoomToggleChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAutoTrackingZoomToggle(protocol, autoTrackAutoZoomToggleChangedAction.IsAutoZoomOn).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the tracking sensitivity.
                    case AutoTrackSensitivityChangedAction autoTrackSensitivityChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAutoTrackingSensitivityChange(protocol, autoTrackSensitivityChangedAction.Sensitivity).ConfigureAwait(false);
                        });
                        return action;
                    // Switches auto-tracking on or off on each controlled camera.
                    case AutoTrackToggleChangedAction autoTrackToggleChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAutoTrackingToggle(protocol, autoTrackToggleChangedAction.IsAutoTrackingOn).ConfigureAwait(false);
                        });
                        return action;
                    // Chooses a tracking target by its Id on the single camera named in the
                    // action. There is no controlled-set check.
                    case InsideAutoTrackingDetectClickedAction autoTrackingDetectClickedAction:
                        // MacAddressToProtocol looks up a single address. A null result skips the
                        // command below.
                        CameraProtocol insideDetectProtocol = _cameraControlMiddlewareService.MacAddressToProtocol(autoTrackingDetectClickedAction.MacAddress);
                        if (insideDetectProtocol != null)
                        {
                            // Add-on tracking queries go through ExecuteAddonTrackingCommand, not
                            // the generic ExecuteCommand.
                            _cameraControlMiddlewareService.ExecuteAddonTrackingCommand(insideDetectProtocol, insideDetectProtocol.CreateAutoTrackTargetChangeIDQuery(autoTrackingDetectClickedAction.Id));
                        }
                        return action;
                    // Chooses a tracking target by position instead of by Id.
                    case OutSideAutoTrackingDetectClickedAction autoTrackingDetectClickedAction:
                        // A null protocol means no command is sent.
                        CameraProtocol outsideDetectProtocol = _cameraControlMiddlewareService.MacAddressToProtocol(autoTrackingDetectClickedAction.MacAddress);
                        if (outsideDetectProtocol != null)
                        {
                            // The X and Y positions from the action go into the target change
                            // query.
                            _cameraControlMiddlewareService.ExecuteAddonTrackingCommand(outsideDetectProtocol, outsideDetectProtocol.CreateAutoTrackTargetChangePositionQuery(autoTrackingDetectClickedAction.XPosition, autoTrackingDetectClickedAction.YPosition));
                        }
                        return action;
                    // Moves the tracking silhouette on one camera to the given position.
                    case AutoTrackingSilhouetteMovedAction autoTrackingSilhouetteMovedAction:
                        CameraProtocol silhouetteProtocol = _cameraControlMiddlewareService.MacAddressToProtocol(autoTrackingSilhouetteMovedAction.MacAddress);
                        if (silhouetteProtocol != null)
                        {
                            // Sent through the add-on tracking path, like the target cases above.
                            _cameraControlMiddlewareService.ExecuteAddonTrackingCommand(silhouetteProtocol, silhouetteProtocol.CreateAutoTrackSilhouettetChangePositionQuery(autoTrackingSilhouetteMovedAction.XPosition, autoTrackingSilhouetteMovedAction.YPosition));
                        }
                        return action;
                    // Starts loop execution on each controlled camera.
                    case StartLoopButtonClickedAction startLoopButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteStartLoopExecute(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // Stops loop execution on each controlled camera.
                    case StopLoopButtonClickedAction stopLoopButtonClickedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteStopLoopExecute(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // Selects a loop by Number on each controlled camera. This is the only loop
                    // case that is forwarded.
                    case SelectLoopNumberChangedAction selectLoopNumberChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteLoopSelect(protocol, selectLoopNumberChangedAction.Number).ConfigureAwait(false);
                        });
                        // Forwarded, unlike the start and stop cases, so reducers can store the
                        // selected loop number.
                        return next(action);
                    // Changes the audio level info on the single camera named in the action.
                    case AudioLevelInfoChangeAction audioLevelInfoChangeAction:
                        CameraProtocol audioLevelProtocol = _cameraControlMiddlewareService.MacAddressToProtocol(audioLevelInfoChangeAction.MacAddress);
                        // Skipped when no protocol exists for the MAC address.
                        if (audioLevelProtocol != null)
                        {
                            // Sent through the generic ExecuteCommand with a query built from the
                            // action's Info.
                            _cameraControlMiddlewareService.ExecuteCommand(audioLevelProtocol, audioLevelProtocol.CreateAudioLevelInfoChangeQuery(audioLevelInfoChangeAction.Info));
                        }
                        return action;
                    // Recalls the auto-track setting set numbered Num on each controlled camera.
                    case AutoTrackSettingSetNumberChangedAction autoTrackSettingSetNumberChangedAction:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAutoTrackSettingRecall(protocol, autoTrackSettingSetNumberChangedAction.Num).ConfigureAwait(false);
                        });
                        return action;
                    // The discard pattern means the action carries nothing that this case needs.
                    case AutoTrackSaveSettingSetButtonClickedAction _:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            // Registers the current auto-track settings on each controlled camera.
                            await _cameraControlMiddlewareService.ExecuteAutoTrackSettingRegist(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the auto-tracking start position command to each controlled camera.
                    case AutoTrackingStartPositionButtonClickedAction _:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAutoTrackStartPosition(protocol).ConfigureAwait(false);
                        });
                        return action;
                    // Sends the AF change popup command to each controlled camera.
                    case FaceCatchAFChangedPopupClickedAction _:
                        _cameraControlMiddlewareService.MacAddressesToProtocol(_cameraControlMiddlewareService.ExtractControlledMacAddresses(store)).ForEach(async protocol =>
                        {
                            await _cameraControlMiddlewareService.ExecuteAFChangePopup(protocol).ConfigureAwait(false);
                        });
                        return action;



                    // Any action type not listed above passes through untouched, after HoldAction
                    // has already seen it.
                    default:
                        return next(action);
                }
            };

    }
}
