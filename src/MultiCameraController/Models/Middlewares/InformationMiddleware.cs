/*
 * Polls each camera, keyed by MAC address, for a raw key/value information dictionary and turns
 * every recognised key into a typed action sent down the Redux dispatch chain. FetchInformation
 * intercepts actions. A thumbnail update, or a Standby, SwitchIdle or SwitchStandby confirmation,
 * starts FetchInformationAsync, which registers a CancellationTokenSource in _tokenTable, fetches
 * model-specific data and the web-app setting, then loops on GetInformation until it is cancelled,
 * the protocol disappears or a request fails. Each successful result is posted to the captured
 * SynchronizationContext and fanned out by ExtractInfoValues through the Create* helpers. Stop
 * actions, window closing and camera-list import cancel tokens, close sessions and drop protocols,
 * with _tokenLock guarding the shared table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.Exposure;
using Redux;
using NLog;
using static System.Console;

namespace MultiCameraController.Models.Middlewares
{
    #region
    /// <summary>
    /// Keeps one cancellation source per camera being polled. It reads CameraProtocol objects from
    /// the factory and also writes pan, tilt, zoom and focus speed limits back onto them when the
    /// camera reports them.
    /// </summary>
    public class InformationMiddleware
    {
        /// <summary>
        /// NLog logger used for the start of polling and the model-specific fetch. The cancellation
        /// message in FetchInformationAsync goes to the console instead.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Resolves a MAC address to its CameraProtocol. The polling loop checks
        /// ExistsCameraProtocol on every pass, so a protocol removed from the factory ends that
        /// camera's loop even if its token is never cancelled.
        /// </summary>
        private ICameraProtocolFactory _cameraProtocolFactory;
        /// <summary>
        /// Key is the MAC address. A present key means a poll for that camera is running or about
        /// to run, and FetchInformationAsync refuses to start a second one for the same key.
        /// Entries leave the table on a stop action, on a failed request, in the poll's finally
        /// block (only for its own source), or all at once in CloseSessionAllCamera.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _tokenTable = new Dictionary<string, CancellationTokenSource>();
        /// <summary>
        /// Guards every read and write of _tokenTable. The poll loop runs on the thread pool
        /// through Task.Run, while the middleware runs on whatever thread dispatches actions.
        /// </summary>
        private readonly object _tokenLock = new object();
        /// <summary>
        /// Captured once at construction. Every Post from the polling loop runs on this context, so
        /// ExtractInfoValues and failure actions reach next on the thread that built the
        /// middleware. The instance must therefore be created where SynchronizationContext.Current
        /// is not null.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        /// <summary>
        /// Stores the protocol factory. No polling starts until a matching action passes through
        /// FetchInformation.
        /// </summary>
        public InformationMiddleware(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        /// <summary>
        /// Builds the middleware in the next =&gt; action shape. The store is captured only so
        /// ExtractInfoValues can read the current state and dispatch from the top of the chain.
        /// </summary>
        public Func<Dispatcher, Dispatcher> FetchInformation(IStore<State> store)
        {
            // next is the downstream dispatcher. Actions sent with it skip this middleware, while
            // store.Dispatch passes through it again.
            return next => action =>
            {
                switch (action)
                {
                    // Thumbnail updates go to next before polling starts, so reducers see the
                    // thumbnail first. The case returns the original action rather than the result
                    // of next.
                    case ThumbnailUpdatedAction thumbnailUpdatedAction:
                        next(action);
                        // Not awaited, because FetchInformationAsync is async void. It runs
                        // synchronously up to its first await, so the table entry already exists
                        // when this returns.
                        FetchInformationAsync(next, thumbnailUpdatedAction.MacAddress, store);
                        return action;
                    // When no poll is registered for the camera, the action passes straight
                    // through and the session and factory entry are left as they are.
                    case IStopInformationRequestAction stopInformationAction:
                        lock (_tokenLock)
                        {
                            if (!_tokenTable.ContainsKey(stopInformationAction.MacAddress))
                            {
                                return next(action);
                            }
                        }

                        // Cancel stops the loop condition and the Task.Run, and the removal lets a
                        // later thumbnail or confirmation start a fresh poll. The source is
                        // disposed by the poll's own finally block, not here.
                        lock (_tokenLock)
                        {
                            _tokenTable[stopInformationAction.MacAddress].Cancel();
                            _tokenTable.Remove(stopInformationAction.MacAddress);
                        }

                        // The protocol may already be gone from the factory. The session is closed
                        // only when one is found, and CloseSession does not wait for the close to
                        // finish.
                        var cameraProtocol = _cameraProtocolFactory.GetCameraProtocol(stopInformationAction.MacAddress);
                        if (cameraProtocol != null)
                        {
                            CloseSession(cameraProtocol);
                        }

                        // Dropping the protocol also ends the loop at its next
                        // ExistsCameraProtocol check, even if the loop is inside GetInformation
                        // when cancellation is requested.
                        _cameraProtocolFactory.RemoveCameraProtocol(stopInformationAction.MacAddress);

                        // Cleanup runs before the stop action reaches reducers.
                        return next(action);
                    // For a confirmation, Standby, SwitchIdle and SwitchStandby start polling,
                    // which is a no-op if a poll is already registered. Connectable only refreshes
                    // model-specific data, and only for a camera that already has a poll. Every
                    // state is forwarded afterwards.
                    case CameraStateConfirmedAction confirmAction:
                        if (confirmAction.State == CameraState.Standby ||
                            confirmAction.State == CameraState.SwitchIdle ||
                            confirmAction.State == CameraState.SwitchStandby)
                        {
                            FetchInformationAsync(next, confirmAction.MacAddress, store);
                        }
                        else if (confirmAction.State == CameraState.Connectable)
                        {
                            // The lookup is done under the lock and the token is used outside it.
                            // If the poll is cancelled later, FetchModelSpecific sees that only at
                            // its initial check.
                            var existsToken = false;
                            CancellationTokenSource value;
                            lock (_tokenLock)
                            {
                                existsToken = _tokenTable.TryGetValue(confirmAction.MacAddress, out value);
                            }

                            if (existsToken)
                            {
                                // The returned Task is not awaited, so the confirmation is
                                // forwarded without waiting for the model-specific request.
                                FetchModelSpecific(next, confirmAction.MacAddress, value.Token);
                            }
                        }
                        // Runs for every confirmation state, including the ones that start
                        // nothing.
                        return next(action);
                    // Blocks the dispatching thread for 100 ms, then cancels every poll, closes
                    // every session and clears the factory before the closing action goes on.
                    case MainWindowClosingAction _:
                        Thread.Sleep(100);
                        CloseSessionAllCamera();
                        return next(action);
                    // Only an import that replaces the camera list tears down all sessions. Other
                    // imports pass through untouched.
                    case ImportButtonClickedAction importButtonClickedAction:
                        if (importButtonClickedAction.DoesImportCameraList)
                        {
                            CloseSessionAllCamera();
                        }
                        return next(action);
                    // Any other action is passed on unchanged.
                    default:
                        return next(action);
                }
            };
        }

        /// <summary>
        /// Called on the captured context once per successful poll. Each block checks for one key
        /// or group through the protocol and sends a matching action with next, so keys the camera
        /// did not report produce no action and the state keeps its previous values. The blocks run
        /// in a fixed order and synchronously, and InformationFetchedAction with the whole raw
        /// dictionary is always sent last.
        /// </summary>
        public void ExtractInfoValues(CameraProtocol p, Dictionary<string, string> infoValues, Dispatcher next, IStore<State> store)
        {
            // Sent when at least one of the protocol's abstract item keys is present. The helper
            // copies only those keys.
            if (ContainsAbstractItems(p, infoValues))
            {
                next(CreateAbstractItemsUpdatedAction(p, infoValues));
            }

            // The camera series is sent only when the protocol can parse it from this dictionary.
            if (p.TryExtractCameraSeries(infoValues, out CameraSeries value))
            {
                next(CreateCameraSeriesUpdatedAction(p, value));
            }

            // Preset move status is read from the raw values by the protocol, and the action
            // carries the boolean result.
            if (p.ContainsPresetMoveStatusKey(infoValues))
            {
                next(CreatePresetMoveStatusUpdatedAction(p, infoValues));
            }

            // The action-list key decides whether preset shots are usable, and the protocol
            // derives the flag from its contents.
            if (p.ContainsPresetActionListKey(infoValues))
            {
                next(CreatePresetShotUseStatusUpdatedAction(p, infoValues));
            }

            // Speed-shot and time-shot actions carry only the MAC address, so the presence of the
            // key alone marks the feature as available.
            if (p.ContainsPresetSpeedShotKey(infoValues))
            {
                next(CreatePresetSpeedShotUseStatusUpdatedAction(p));
            }

            if (p.ContainsPresetTimeShotKey(infoValues))
            {
                next(CreatePresetTimeShotUseStatusUpdatedAction(p));
            }

            // Sends the shot minimum and maximum extracted from the raw values.
            if (p.ContainsPresetShotKey(infoValues))
            {
                next(CreatePresetShotItemsUpdatedAction(p, infoValues));
            }

            // Tally lamp mode and tally lamp state are separate keys and produce separate actions.
            if (p.ContainsTallyLampModeKey(infoValues))
            {
                next(CreateTallyLampModeUpdateAction(p, infoValues));
            }

            if (p.ContainsTallyLampKey(infoValues))
            {
                next(CreateTallyLampUpdateAction(p, infoValues));
            }

            // Sends the standby status whenever the standby key is present, independent of the
            // standby list below.
            if (p.ContainsStandbyKey(infoValues))
            {
                next(CreateStandbyUpdatedAction(p, infoValues));
            }

            // Both conditions are needed: the list key must exist and must include standby before
            // the use-status action goes out.
            if (p.ContainsStandbyListKey(infoValues) && p.ContainsStandbyInStandbyList(infoValues))
            {
                next(CreateStandbyUseStatusUpdatedAction(p, infoValues));
            }

            // Min and max are read together into one action, so the action is skipped if either
            // key is missing.
            if (p.ContainsAssignMinKey(infoValues) && p.ContainsAssignMaxKey(infoValues))
            {
                next(CreateAssignButtonUpdatedAction(p, infoValues));
            }

            // The name list is keyed by assign button number. The helper copies it into a new
            // dictionary before sending.
            if (p.TryExtractAssignNameList(infoValues, out Dictionary<int, string> assignNameList))
            {
                next(CreateAssignButtonNameUpdatedAction(p, assignNameList));
            }

            // A present mode key whose value the protocol cannot map returns null and sends
            // nothing. The helper extracts again and reads .Value, so this null check keeps it
            // from throwing.
            if (p.ContainsWhiteBalanceModeKey(infoValues))
            {
                if (p.ExtractWhiteBalanceMode(infoValues) != null)
                {
                    next(CreateWhiteBalanceModeUpdatedAction(p, infoValues));
                }
            }

            // The single RB-gain key fills both the R and B gains through separate extract calls.
            if (p.ContainsWhiteBalanceRBGainKey(infoValues))
            {
                next(CreateWhiteBalanceRBGainUpdatedAction(p, infoValues));
            }

            if (p.ContainsWhiteBalanceModeListKey(infoValues))
            {
                next(CreateWhiteBalanceModeListUpdatedAction(p, infoValues));
            }

            // Same pattern as the white balance mode: a null colour temperature sends nothing, and
            // the value is extracted a second time to build the action.
            if (p.ContainsColorTemperatureValueKey(infoValues))
            {
                if (p.ExtractColorTemperatureValue(infoValues) != null)
                {
                    next(CreateWhiteBalanceColorTemperatureValueUpdatedAction(p, p.ExtractColorTemperatureValue(infoValues).Value));
                }
            }

            if (p.ContainsColorTemperatureValueListKey(infoValues))
            {
                next(CreateWhiteBalanceColorTemperatureListUpdatedAction(p, infoValues));
            }

            // The current value, minimum and maximum are nullable and passed through unchanged, so
            // the action can carry a partial set.
            if (p.TryExtractKelvinCCValue(infoValues, out int? kelvinCCValue, out int? kelvinCCMinValue, out int? kelvinCCMaxValue))
            {
                next(CreateWhiteBalanceKelvinCCValueUpdatedAction(p, kelvinCCValue, kelvinCCMinValue, kelvinCCMaxValue));
            }

            // The helper reads awbLockValue.Value, so a true result here must come with a non-null
            // value.
            if (p.TryExtractAWBLockValue(infoValues, out WhiteBalance.AWBLock? awbLockValue))
            {
                next(CreateWhiteBalanceAWBLockUpdatedAction(p, awbLockValue));
            }

            // Focus mode, frame centre, frame size and frame list each have their own key and
            // action, so a camera can report any subset.
            if (p.ContainsFocuscModeKey(infoValues))
            {
                next(CreateFocusModeUpdatedAction(p, infoValues));
            }

            if (p.ContainsFocusFrameCenterKey(infoValues))
            {
                next(CreateFocusFrameCenterUpdatedAction(p, infoValues));
            }

            if (p.ContainsFocusFrameSizeKey(infoValues))
            {
                next(CreateFocusFrameSizeUpdatedAction(p, infoValues));
            }

            // The frame list arrives already parsed as FocusFrameType values from the protocol.
            if (p.TryExtractFocusFrameListKey(infoValues, out List<FocusFrameType> list))
            {
                next(CreateFocusFrameListUpdatedAction(p, list));
            }

            // Preset list and last-controlled preset number are checked independently.
            if (p.ContainsPresetListKey(infoValues))
            {
                next(CreatePresetListsUpdatedAction(p, infoValues));
            }

            if (p.ContainsPresetLastControledNumberKey(infoValues))
            {
                next(CreatePresetLastControledUpdatedAction(p, infoValues));
            }

            // Trace use status is driven by the same last-controlled-number key that
            // TraceLastControledUpdatedAction checks further down, so the two always go out
            // together.
            if (p.ContainstTraceLastControledNumberKey(infoValues))
            {
                next(CreateTraceUseStatusUpdatedAction(p, infoValues));
            }

            // Trace list and trace state each come from their own key.
            if (p.ContainsTraceListKey(infoValues))
            {
                next(CreateTraceListsUpdatedAction(p, infoValues));
            }

            if (p.ContainsTraceStateKey(infoValues))
            {
                next(CreateTraceStateUpdatedAction(p, infoValues));
            }

            if (p.ContainstTraceLastControledNumberKey(infoValues))
            {
                next(CreateTraceLastControledUpdatedAction(p, infoValues));
            }

            // The focus tracking flag is extracted by the protocol and sent as a boolean.
            if (p.ContainsFocusTrackingKey(infoValues))
            {
                next(CreateFocusTrackingUpdatedAction(p, infoValues));
            }


            // The speed limits from here through focus are stored on the protocol object itself,
            // not in the store. Only the zoom maximum is also dispatched. Pan and tilt maximum
            // keys are checked again later for click centering.
            if (p.ContainPanSpeedMaxKey(infoValues))
            {
                p.MaximumPanSpeed = p.ExtractPanSpeedMax(infoValues);
            }

            if (p.ContainPanSpeedMinKey(infoValues))
            {
                p.MinimumPanSpeed = p.ExtractPanSpeedMin(infoValues);
            }

            if (p.ContainTiltSpeedMaxKey(infoValues))
            {
                p.MaximumTiltSpeed = p.ExtractTiltSpeedMax(infoValues);
            }

            if (p.ContainTiltSpeedMinKey(infoValues))
            {
                p.MinimumTiltSpeed = p.ExtractTiltSpeedMin(infoValues);
            }

            if (p.ContainZoomSpeedMaxKey(infoValues))
            {
                p.MaximumZoomSpeed = p.ExtractZoomSpeedMax(infoValues);
                // Carries the value just written to the protocol, so the store and the protocol
                // hold the same maximum.
                next(new MaxZoomSpeedUpdatedAction {
                    MacAddress = p.MacAddress,
                    Value = p.MaximumZoomSpeed
                });
            }

            if (p.ContainZoomSpeedMinKey(infoValues))
            {
                p.MinimumZoomSpeed = p.ExtractZoomSpeedMin(infoValues);
            }

            if (p.ContainFocusSpeedMaxKey(infoValues))
            {
                p.MaximumFocusSpeed = p.ExtractFocusSpeedMax(infoValues);
            }

            if (p.ContainFocusSpeedMinKey(infoValues))
            {
                p.MinimumFocusSpeed = p.ExtractFocusSpeedMin(infoValues);
            }

            // The shooting mode and its selectable list are separate keys. The mode is unwrapped
            // with .Value, relying on a non-null out value whenever extraction succeeds.
            if (p.TryExtractShootingMode(infoValues, out Exposure.ShootingMode? mode))
            {
                next(CreateShootingModeUpdatedAction(p.MacAddress, mode.Value));
            }

            if (p.TryExtractShootingModeList(infoValues, out List<Exposure.ShootingMode> list2))
            {
                next(CreateShootingModeListUpdatedAction(p.MacAddress, list2));
            }

            // Exposure compensation sends current, min and max together. Any of them may be null.
            if (p.TryExtractExposureCompensation(infoValues, out double? exposureCompensationCurrent, out double? exposureCompensationMin, out double? exposureCompensationMax))
            {
                next(CreateExposureCompensationUpdatedAction(p.MacAddress, exposureCompensationCurrent, exposureCompensationMin, exposureCompensationMax));
            }

            // The iris mode, F/T mode, iris value and T-value blocks each send a current value
            // with its selectable list, both taken from the protocol's extraction.
            if (p.TryExtractIrisMode(infoValues, out Exposure.IrisMode? irisMode, out List<Exposure.IrisMode> irisModeList))
            {
                next(CreateExposureIrisModeUpdatedAction(p.MacAddress, irisMode, irisModeList));
            }

            if (p.TryExtractIrisFTMode(infoValues, out Exposure.IrisFTMode? irisFTMode, out List<Exposure.IrisFTMode> irisFTModeList))
            {
                next(CreateExposureIrisFTModeUpdatedAction(p.MacAddress, irisFTMode, irisFTModeList));
            }

            if (p.TryExtractIris(infoValues, out double? irisValue, out List<double> irisValueList))
            {
                next(CreateExposureIrisUpdatedAction(p.MacAddress, irisValue, irisValueList));
            }

            if (p.TryExtractIrisTValue(infoValues, out double? irisTValue, out List<double> irisTValueList))
            {
                next(CreateExposureIrisTValueUpdatedAction(p.MacAddress, irisTValue, irisTValueList));
            }

            // The iris shift keys only mark availability, so their actions carry just the MAC
            // address.
            if (p.ContainIrisShift(infoValues))
            {
                next(CreateExposureIrisShiftUseStatusUpdatedAction(p));
            }

            if (p.ContainIrisTShift(infoValues))
            {
                next(CreateExposureIrisTShiftUseStatusUpdatedAction(p));
            }

            // The ISO/gain mode, gain, gain mode, gain increment and ISO blocks are independent,
            // so one poll can send several exposure actions.
            if (p.TryExtractIsoGainMode(infoValues, out IsoGainMode? gainMode, out List<IsoGainMode> gainModeList))
            {
                next(CreateExposureIsoGainModeUpdatedAction(p.MacAddress, gainMode, gainModeList));
            }

            if (p.TryExtractGain(infoValues, out double? gainCurrent, out double? gainMin, out double? gainMax, out List<double> gainList))
            {
                next(CreateExposureGainUpdatedAction(p.MacAddress, gainCurrent, gainMin, gainMax, gainList));
            }

            // canChangeGainMode tells the UI whether the mode is editable. It is passed through as
            // nullable.
            if (p.TryExtractGainMode(infoValues, out Exposure.GainMode? gainMode2, out List<Exposure.GainMode> gainModeList2, out bool? canChangeGainMode))
            {
                next(CreateExposureGainModeUpdatedAction(p.MacAddress, gainMode2, gainModeList2, canChangeGainMode));
            }

            if (p.TryExtractGainIncrement(infoValues, out Exposure.GainIncrement? gainIncrement, out List<Exposure.GainIncrement> gainIncrementList))
            {
                next(CreateExposureGainIncrementUpdatedAction(p.MacAddress, gainIncrement, gainIncrementList));
            }

            if (p.TryExtractIso(infoValues, out int? isoValue, out List<int> isoList))
            {
                next(CreateExposureIsoUpdatedAction(p.MacAddress, isoValue, isoList));
            }

            // The base ISO value and the base ISO list come from separate extractions and are sent
            // as strings.
            if (p.TryExtractBaseIsoValue(infoValues, out string? baseIso))
            {
                next(CreateExposureBaseIsoValueUpdatedAction(p.MacAddress, baseIso));
            }

            if (p.TryExtractBaseIsoList(infoValues, out List<string>? baseIsoList))
            {
                next(CreateExposureBaseIsoListUpdatedAction(p.MacAddress, baseIsoList));
            }

            // The ISO mode action carries the mode, its list and whether the mode can be changed.
            if (p.TryExtractIsoMode(infoValues, out Exposure.IsoMode? isoMode, out List<Exposure.IsoMode> isoModeList, out bool? isoCanChangeMode))
            {
                next(CreateExposureIsoModeUpdatedAction(p.MacAddress, isoMode, isoModeList, isoCanChangeMode));
            }

            // The ND filter density and its selectable densities are sent together.
            if (p.TryExtractNdFilter(infoValues, out int? density, out List<int> ndFilterList))
            {
                next(CreateExposureNdFilterUpdatedAction(p.MacAddress, density, ndFilterList));
            }

            // The enhanced ND helper also sets CanUseEnhancedNdFilter to true, so receiving a
            // value marks the feature as usable.
            if (p.TryExtractEnhancedNdFilter(infoValues, out int enhancedDensity))
            {
                next(CreateExposureEnhancedNdFilterUpdatedAction(p.MacAddress, enhancedDensity));
            }

            // The ND filter mode and shutter speed mode each send the current mode with its list.
            if (p.TryExtractNdFilterMode(infoValues, out Exposure.NdFilterMode? ndFilterMode, out List<Exposure.NdFilterMode> ndFilterModeList))
            {
                next(CreateExposureNdFilterModeUpdatedAction(p.MacAddress, ndFilterMode, ndFilterModeList));
            }

            if (p.TryExtractShutterSpeedMode(infoValues, out Exposure.ShutterSpeedMode? shutterSpeedMode, out List<Exposure.ShutterSpeedMode> shutterSpeedModeList))
            {
                next(CreateExposureShutterSpeedModeUpdatedAction(p.MacAddress, shutterSpeedMode, shutterSpeedModeList));
            }

            //取得快門速度current轉快門速度陣列
            if (p.TryExtractShutterSpeed(infoValues, out int? shutterCurrent, out List<int> shutterList,
                                            out double? angleCurrent, out List<double> angleList,
                                            out double? clearScanCurrent, out double? clearScanMin, out double? clearScanMax))
            {
                // One action carries three shutter representations: speed value and list, angle
                // value and list, and clear-scan current, min and max. Whichever parts the camera
                // did not report stay null.
                next(CreateExposureShutterSpeedUpdatedAction(p.MacAddress, shutterCurrent, shutterList, angleCurrent, angleList, clearScanCurrent, clearScanMin, clearScanMax));
            }

            // The sharpness, black master, black gamma, knee and RGB gain blocks are gated on the
            // main value key only. Their helpers add min and max when those keys are also present.
            if (p.ContainsSharpnessLevelKey(infoValues))
            {
                next(CreateSharpnessLevelUpdatedAction(p, infoValues));
            }

            if (p.ContainsSharpnessLimitKey(infoValues))
            {
                next(CreateSharpnessLimitUpdatedAction(p, infoValues));
            }

            if (p.ContainsBlackMasterPedestalKey(infoValues))
            {
                next(CreateBlackMasterPedestalUpdatedAction(p, infoValues));
            }

            if (p.ContainsBlackMasterBlackRedKey(infoValues))
            {
                next(CreateBlackMasterBlackRedUpdatedAction(p, infoValues));
            }

            if (p.ContainsBlackMasterBlackBlueKey(infoValues))
            {
                next(CreateBlackMasterBlackBlueUpdatedAction(p, infoValues));
            }

            if (p.ContainsBlackGammaLebelKey(infoValues))
            {
                next(CreateBlackGammaLebelUpdatedAction(p, infoValues));
            }

            if (p.ContainsBlackGammaRangeKey(infoValues))
            {
                next(CreateBlackGammaRangeUpdatedAction(p, infoValues));
            }

            if (p.ContainsBlackGammaPointKey(infoValues))
            {
                next(CreateBlackGammaPointUpdatedAction(p, infoValues));
            }

            if (p.ContainsKneeSlopeKey(infoValues))
            {
                next(CreateKneeSlopeUpdatedAction(p, infoValues));
            }

            if (p.ContainsKneePointKey(infoValues))
            {
                next(CreateKneePointUpdatedAction(p, infoValues));
            }

            if (p.ContainsKneeSaturationKey(infoValues))
            {
                next(CreateKneeSaturationUpdatedAction(p, infoValues));
            }

            if (p.ContainsWhiteBalanceRGainKey(infoValues))
            {
                next(CreateWhiteBalanceRGainUpdatedAction(p, infoValues));
            }

            if (p.ContainsWhiteBalanceGGainKey(infoValues))
            {
                next(CreateWhiteBalanceGGainUpdatedAction(p, infoValues));
            }

            if (p.ContainsWhiteBalanceBGainKey(infoValues))
            {
                next(CreateWhiteBalanceBGainUpdatedAction(p, infoValues));
            }

            // The knee active and knee automatic blocks each send an on/off value with its
            // selectable list.
            if (p.TryImageDetailKneeActive(infoValues, out ImageDetail.KneeActive? offOn, out List<ImageDetail.KneeActive> offOnList))
            {
                next(CreateKneeActiveUpdatedAction(p.MacAddress, offOn, offOnList));
            }

            if (p.TryImageDetailKneeAutomatic(infoValues, out ImageDetail.KneeAutomatic? onOff, out List<ImageDetail.KneeAutomatic> onOffList))
            {
                next(CreateKneeAutomaticUpdatedAction(p.MacAddress, onOff, onOffList));
            }

            // The infrared mode is extracted as a non-nullable InfraredState.
            if (p.TryExtractInfraredMode(infoValues, out InfraredState mode2))
            {
                next(CreateExposureInfraredModeUpdatedAction(p.MacAddress, mode2));
            }
            // Wiper availability depends only on the key being present.
            if (p.ContainsWiperKey(infoValues))
            {
                next(CreateOtherWiperUseStatusUpdatedAction(p, infoValues));
            }

            // Click centering is marked usable only when both pan and tilt maximum speeds are
            // reported.
            if (p.ContainPanSpeedMaxKey(infoValues) && p.ContainTiltSpeedMaxKey(infoValues))
            {
                next(CreateClickCenteringUseStatusUpdatedAction(p, infoValues));
            }

            // OSD menu availability is sent when the key exists. The menu type and its list are a
            // separate extraction.
            if (p.ContainOSDMenu(infoValues))
            {
                next(CreateCanUseOSDMenuUpdatedAction(p.MacAddress));
            }

            if (p.TryExtractOSDMenuType(infoValues, out OSD.MenuType? osdType, out List<OSD.MenuType>? osdTypeList))
            {
                next(CreateOSDMenuUpdatedAction(p.MacAddress, osdType, osdTypeList));
            }

            // The on-screen destination and output blocks each send a dictionary keyed by output
            // number.
            if (p.TryExtractOnScreenDestination(infoValues, out Dictionary<int, OSD.OnScreen>? onScreenList))
            {
                next(CreateOnScreenDestinationUpdatedAction(p.MacAddress, onScreenList));
            }

            if (p.TryExtractOutputOnScreenList(infoValues, out Dictionary<int, List<OSD.OnScreen>>? outputOnScreenList))
            {
                next(CreateOutputOnScreenListUpdatedAction(p.MacAddress, outputOnScreenList));
            }

            if (p.TryExtractOutputDestinationList(infoValues, out Dictionary<int, OutputDestination>? outputList))
            {
                next(CreateOutputDestinationUpdatedAction(p.MacAddress, outputList));
            }

            if (p.TryExtractOutputInformationList(infoValues, out Dictionary<int, OutputInformation>? outputInfoList))
            {
                next(CreateOutputInformationUpdatedAction(p.MacAddress, outputInfoList));
            }

            if (p.TryExtractOutputIsUsingLutList(infoValues, out Dictionary<int, bool>? outputLutList))
            {
                next(CreateOutputIsUsingLutUpdatedAction(p.MacAddress, outputLutList));
            }

            if (p.TryExtractOutputIsUsingViewAssistList(infoValues, out Dictionary<int, bool>? outputViewAssistList))
            {
                next(CreateOutputIsUsingViewAssistUpdatedAction(p.MacAddress, outputViewAssistList));
            }
            // The media status, remaining time and recording actions are built directly with
            // constructors instead of Create* helpers, each carrying the MAC address and the
            // extracted value.
            if (p.TryExtractMediaStatusList(infoValues, out Dictionary<int, MediaStatus>? value_MediaStatus))
            {
                next(new MediaStatusUpdatedAction(p.MacAddress, value_MediaStatus));
            }
            if (p.TryExtractMediaRemainingTimeList(infoValues, out Dictionary<int, int>? value_MediaRemainTime))
            {
                next(new MediaRemainingTimeUpdatedAction(p.MacAddress, value_MediaRemainTime));
            }
            if (p.TryExtractMediaRecordingStatus(infoValues, out MediaRecordingStatus value_MediaRecordingStatus))
            {
                next(new MediaRecordingStatusUpdatedAction(p.MacAddress, value_MediaRecordingStatus));
            }
            if (p.TryExtractMediaRecordingContinuousStatus(infoValues, out MediaRecordingContinuousStatus value_MediaRecordingContinuousStatus))
            {
                next(new MediaRecordingContinuousStatusUpdatedAction(p.MacAddress, value_MediaRecordingContinuousStatus));
            }
            if (p.TryExtractMediaRecordingMode(infoValues, out MediaRecordingMode value_MediaRecordingMode))
            {
                next(new MediaRecordingModeUpdatedAction(p.MacAddress, value_MediaRecordingMode));
            }
            if (p.TryExtractMediaRecordingCommand(infoValues, out MediaRecordingCommand value_MediaRecordingCommand))
            {
                next(new MediaRecordingCommandUpdatedAction(p.MacAddress, value_MediaRecordingCommand));
            }
            // main is the extracted integer for the main recording slot value.
            if (p.TryExtractMediaRecordingMain(infoValues, out int main))
            {
                next(new MediaRecordingMainUpdatedAction(p.MacAddress, main));
            }
            if (p.TryExtractMediaRecordingFunctionProxy(infoValues, out MediaRecordingFunctionProxy value_MediaRecordingProxy))
            {
                next(new MediaRecordingFunctionProxyUpdatedAction(p.MacAddress, value_MediaRecordingProxy));
            }
            if (p.TryExtractMediaRecordingFunctionSub(infoValues, out MediaRecordingFunctionSub value_MediaRecordingSub))
            {
                next(new MediaRecordingFunctionSubUpdatedAction(p.MacAddress, value_MediaRecordingSub));
            }
            if (p.TryExtractMediaRecordingFunctionAudio(infoValues, out MediaRecordingFunctionAudio value_MediaRecordingAudio))
            {
                next(new MediaRecordingFunctionAudioUpdatedAction(p.MacAddress, value_MediaRecordingAudio));
            }
            if (p.TryExtractMediaRecordingFunctionChunk(infoValues, out MediaRecordingFunctionChunk value_MediaRecordingChunk))
            {
                next(new MediaRecordingFunctionChunkUpdatedAction(p.MacAddress, value_MediaRecordingChunk));
            }
            // The recording information list reuses the OutputInformation type, keyed by number.
            if (p.TryExtractMediaRecordInformationList(infoValues, out Dictionary<int, OutputInformation>? value_Information))
            {
                next(new MediaRecordingInformationListpdatedAction(p.MacAddress, value_Information));
            }
            // Recording availability depends only on the rec key. The rec state and list come from
            // TryExtractRec further on.
            if (p.ContainsRecKey(infoValues))
            {
                next(CreateCanMediaRecordingUseStatusUpdatedAction(p, infoValues));
            }
            // The preset saved list is turned into the CanUsePTSpeed flag by the helper.
            if (p.ContainPresetSavedListKey(infoValues))
            {
                next(CreatePresetSavedUpdatedAction(p, infoValues));
            }

            if (p.TryExtractRec(infoValues, out RecState state, out List<RecState>? recStates))
            {
                next(CreateMediaRecordingUseStatusUpdatedAction(p.MacAddress, state, recStates));
            }

            // The one-shot AF, clear scan shift and white balance CC blocks are availability flags
            // that carry only the MAC address.
            if (p.ContainOneShotKey(infoValues))
            {
                next(CreateOneShotAFUseStatusUpdatedAction(p));
            }

            if (p.ContainClearScanShift(infoValues))
            {
                next(CreateClearScanShiftUseStatusUpdatedAction(p));
            }

            if (p.ContainWhiteBlanceCC(infoValues))
            {
                next(CreateWhiteBalanceCCUseStatusUpdatedAction(p));
            }

            // The custom picture list and the current custom picture come from separate keys.
            if (p.ContainsCustomPictureListKey(infoValues))
            {
                next(CreateCustomPictureListsUpdatedAction(p, infoValues));
            }

            if (p.ContainsCustomPictureKey(infoValues))
            {
                next(CreateCustomPictureUpdatedAction(p, infoValues));
            }
            // Gamma may come with a colour space. When it does, a ColorSpaceUpdatedAction follows
            // right away, and the independent colour space extraction below can send another one
            // in the same pass.
            if (p.TryExtractGamma(infoValues, out Gamma gamma, out ColorSpace? colorSpace))
            {
                next(new GammaUpdatedAction(p.MacAddress, gamma));
                if (colorSpace != null)
                    next(new ColorSpaceUpdatedAction(p.MacAddress, colorSpace.Value));
            }
            if (p.TryExtractColorSpace(infoValues, out ColorSpace value_ColorSpace))
            {
                next(new ColorSpaceUpdatedAction(p.MacAddress, value_ColorSpace));
            }
            // The look file and lens blocks each send one extracted value through a directly
            // constructed action.
            if (p.TryExtractIsUsingLookFile(infoValues, out bool value_IsUsingLookFile))
            {
                next(new IsUsingLookFileUpdatedAction(p.MacAddress, value_IsUsingLookFile));
            }
            if (p.TryExtractLensMountStatus(infoValues, out bool value_LensMountStatus))
            {
                next(new LensMountStatusUpdatedAction(p.MacAddress, value_LensMountStatus));
            }
            if (p.TryExtractLensName(infoValues, out string value_LensName))
            {
                next(new LensNameUpdatedAction(p.MacAddress, value_LensName));
            }
            if (p.TryExtractLensFocusSwitchStatus(infoValues, out LensFocusSwitch value_LensFocusStatus))
            {
                next(new LensFocusStatusUpdatedAction(p.MacAddress, value_LensFocusStatus));
            }
            if (p.TryExtractLensIrisSwitchStatus(infoValues, out LensIrisSwitch value_LensIrisStatus))
            {
                next(new LensIrisStatusUpdatedAction(p.MacAddress, value_LensIrisStatus));
            }
            if (p.TryExtractLensZoomSwitchStatus(infoValues, out LensZoomSwitch value_LensZoomStatus))
            {
                next(new LensZoomStatusUpdatedAction(p.MacAddress, value_LensZoomStatus));
            }
            // The focus detect, detect list, face and eye blocks are independent extractions.
            if (p.TryExtractFocusDetect(infoValues, out FocusDetectState value_FocusDetect))
            {
                next(CreateFocusDetectUpdatedAction(p.MacAddress, value_FocusDetect));
            }
            if (p.TryExtractFocusDetectList(infoValues, out List<FocusDetectState> value_FocusDetectList))
            {
                next(CreateFocusDetectListUpdatedAction(p.MacAddress, value_FocusDetectList));
            }
            if (p.TryExtractFocusDetectFaceae(infoValues, out FocusDetectFaceaeState value_FocusDetectFaceae))
            {
                next(CreateFocusDetectFaceaeUpdatedAction(p.MacAddress, value_FocusDetectFaceae));
            }
            if (p.TryExtractFocusDetectEye(infoValues, out FocusDetectEyeState value_FocusDetectEye))
            {
                next(CreateFocusDetectEyeUpdatedAction(p.MacAddress, value_FocusDetectEye));
            }
            // Focus target availability depends only on the action-list key.
            if (p.ContainsFocusTargetActionListKey(infoValues))
            {
                next(CreateCanUseFocusTargetUpdatedAction(p.MacAddress));
            }
            if (p.TryExtractAutoFocusLock(infoValues, out AutoFocusLockState value_AutoFocus))
            {
                next(CreateAutoFocusLockUpdatedAction(p.MacAddress, value_AutoFocus));
            }
            // The assist focus guide helper sets IsSupportAssistFocusGuide to true whenever the
            // key is present.
            if (p.ContainsAssistFocusGuide(infoValues))
            {
                next(CreateAssistFocusGuideUpdatedAction(p.MacAddress));
            }
            // Crop availability needs both the crop count key and a positive answer from
            // ExistsCrop.
            if (p.ContainsCropCountKey(infoValues) && p.ExistsCrop(infoValues))
            {
                next(CreateCanUseCropUpdatedAction(p.MacAddress));
            }
            // The two out booleans say whether crop 1 and crop 2 are usable and are copied
            // straight into the action.
            if (p.TryExtractContainsCrop(infoValues, out bool crop, out bool crop2))
            {
                next(CreateCropOperationCanUseCropUpdatedAction(p, infoValues, crop, crop2));
            }
            if (p.ContainsCropKey(infoValues))
            {
                next(CreateCropUpdatedAction(p, infoValues));
            }
            if (p.ContainsOutputSourceCropSelectableItemsKey(infoValues))
            {
                next(CreateOutputSourceCropSelectableItemsUpdatedAction(p, infoValues));
            }
            if (p.ContainsOutputSourceCropKey(infoValues))
            {
                next(CreateOutputSourceCropUpdatedAction(p, infoValues));
            }
            // Save-setting availability needs the system action list to exist and to include the
            // save entry.
            if (p.ContainsSystemActionListKey(infoValues) && p.ContainsSaveInSystemActionList(infoValues))
            {
                next(CreateCanUseSaveSettingUpdatedAction(p, infoValues));
            }
            // System status, colour bar mode and the thumbnail id sets each come from their own
            // key.
            if (p.ContainsSystemStatus(infoValues))
            {
                next(CreateSystemStatusUpdatedAction(p, infoValues));
            }
            if (p.ContainsColorbarModeKey(infoValues))
            {
                next(CreateColorbarModeUpdatedAction(p, infoValues));
            }
            if (p.ContainsPresetThumbnailIdKey(infoValues))
            {
                next(CreatePresetThumbnailIdsUpdatedAction(p, infoValues));
            }
            if (p.ContainsTraceThumbnailIdKey(infoValues))
            {
                next(CreateTraceThumbnailIdsUpdatedAction(p, infoValues));
            }
            // The preset freeze helper indexes the dictionary directly, so this key check must
            // come before it.
            if (p.ContainsPresetFreezeKey(infoValues))
            {
                next(CreatePresetFreezeUpdateAction(p, infoValues));
            }
            // The hardware name, firmware version and power readings are sent as raw strings,
            // without conversion.
            if (p.TryExtractHardwareName(infoValues, out string value_HardwareName))
            {
                next(new HardwareNameUpdatedAction { MacAddress = p.MacAddress, Value = value_HardwareName });
            }
            if (p.TryExtractFirmwareVersion(infoValues, out string value_FirmwareVersion))
            {
                next(new FirmwareVersionUpdatedAction { MacAddress = p.MacAddress, Value = value_FirmwareVersion });
            }
            if (p.TryExtractPowerSource(infoValues, out string value_PowerSource))
            {
                next(new PowerSourceUpdatedAction { MacAddress = p.MacAddress, Value = value_PowerSource });
            }
            if (p.TryExtractPowerVolt(infoValues, out string value_PowerVolt))
            {
                next(new PowerVoltUpdatedAction { MacAddress = p.MacAddress, Value = value_PowerVolt });
            }
            if (p.TryExtractPowerMinute(infoValues, out string value_PowerMinute))
            {
                next(new PowerMinuteUpdatedAction { MacAddress = p.MacAddress, Value = value_PowerMinute });
            }
            if (p.TryExtractPowerPercent(infoValues, out string value_PowerPercent))
            {
                next(new PowerPercentUpdatedAction { MacAddress = p.MacAddress, Value = value_PowerPercent });
            }
            // Power condition is extracted by the protocol before being sent.
            if (p.ContainsPowerCondition(infoValues))
            {
                next(CreatePowerConditionUpdatedAction(p, infoValues));
            }
            if (p.ContainsAudioLevelInfoKey(infoValues))
            {
                //取得Audio Level的顯示狀態，並更新至State
                next(CreateAudioLevelInfoUpdatedAction(p, infoValues));

                //取得State中的顯示狀態
                store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var currentCameraInformation);
                // Reads the state right after the info update went through next. With synchronous
                // reducers this reflects the value just reported. A null or empty entity sends
                // nothing, "off" triggers a change to "on", and "on" leaves it alone.
                // store.Dispatch starts from the top of the middleware chain, unlike the next
                // calls around it.
                if (!string.IsNullOrEmpty(currentCameraInformation?.AudioLevelInfo.Entity) && currentCameraInformation.AudioLevelInfo.Entity != "on")
                {
                    //State中的狀態非on時，發送Action控制Audio Level為on
                    store.Dispatch(new AudioLevelInfoChangeAction
                    {
                        MacAddress = p.MacAddress,
                        Info = "on"
                    });
                }

            }
            // The four channel levels and four channel peaks are separate keys, each with its own
            // action.
            if (p.ContainsAudioLevelCh1Key(infoValues))
            {
                next(CreateAudioLevelCh1UpdatedAction(p, infoValues));
            }
            if (p.ContainsAudioLevelCh2Key(infoValues))
            {
                next(CreateAudioLevelCh2UpdatedAction(p, infoValues));
            }
            if (p.ContainsAudioLevelCh3Key(infoValues))
            {
                next(CreateAudioLevelCh3UpdatedAction(p, infoValues));
            }
            if (p.ContainsAudioLevelCh4Key(infoValues))
            {
                next(CreateAudioLevelCh4UpdatedAction(p, infoValues));
            }
            if (p.ContainsAudioLevelCh1PeakKey(infoValues))
            {
                next(CreateAudioLevelCh1PeakUpdatedAction(p, infoValues));
            }
            if (p.ContainsAudioLevelCh2PeakKey(infoValues))
            {
                next(CreateAudioLevelCh2PeakUpdatedAction(p, infoValues));
            }
            if (p.ContainsAudioLevelCh3PeakKey(infoValues))
            {
                next(CreateAudioLevelCh3PeakUpdatedAction(p, infoValues));
            }
            if (p.ContainsAudioLevelCh4PeakKey(infoValues))
            {
                next(CreateAudioLevelCh4PeakUpdatedAction(p, infoValues));
            }
            // The white level key is checked last among the per-key actions.
            if (p.ContainsWhiteLevel100Key(infoValues))
            {
                next(CreateWhiteLevel100UpdatedAction(p, infoValues));
            }
            // Always sent, even when no key matched, so listeners learn that a poll finished and
            // get the full raw dictionary.
            next(new InformationFetchedAction {
                MacAddress = p.MacAddress,
                Items = infoValues
            });
        }

        /// <summary>
        /// Runs one camera's polling session. It registers the token, logs, fetches model-specific
        /// data and the web-app setting on the caller's context, then polls in Task.Run until a
        /// stop condition is reached. It is async void, so callers cannot await it, and its cleanup
        /// happens in finally.
        /// </summary>
        private async void FetchInformationAsync(Dispatcher next, string macAddress, IStore<State> store)
        {
            // A fresh source is created on every call. When the camera is already registered, it
            // returns below without being stored.
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;

            lock (_tokenLock)
            {
                // A second start for a camera that is already polling returns here, which makes
                // repeated thumbnails and confirmations harmless.
                if (_tokenTable.ContainsKey(macAddress))
                {
                    return;
                }

                _tokenTable[macAddress] = tokenSource;
            }

            // Uses ?. because the protocol can already be missing, in which case the log line
            // starts with an empty host.
            Logger.Info(_cameraProtocolFactory.GetCameraProtocol(macAddress)?.Host + ", Start info polling.");

            // These awaits run before the loop. FetchModelSpecific returns early if the token is
            // already cancelled or the protocol is gone. TrySettingWebApp does not look at the
            // token.
            await FetchModelSpecific(next, macAddress, token);
            await TrySettingWebApp(next, macAddress);

            try
            {
                // Passing the token means that if it is cancelled before the task starts, Task.Run
                // throws OperationCanceledException, which the catch below handles.
                await Task.Run(async () =>
                {
                    // The loop ends on cancellation, when the factory no longer has the camera, or
                    // by break on a missing protocol or a failed request.
                    while (!token.IsCancellationRequested && _cameraProtocolFactory.ExistsCameraProtocol(macAddress))
                    {
                        var p = _cameraProtocolFactory.GetCameraProtocol(macAddress);
                        // The protocol vanished between the existence check and the lookup. A
                        // failure action is posted, and the table entry is left for the finally
                        // block.
                        if (p == null)
                        {
                            _context.Post(_ =>
                            {
                                next(new FailedFetchInformtionAction {
                                    MacAddress = macAddress
                                });
                            }, null);
                            break;
                        }

                        // Without a session id the loop moves straight to the next pass with no
                        // wait, until a session exists or the loop condition fails.
                        var sessionId = p.GetSessionId();
                        if (sessionId == null)
                        {
                            continue;
                        }

                        // There is no delay between requests here, so the polling pace is set only
                        // by how long GetInformation takes.
                        var result = await p.GetInformation();
                        if (result.IsSuccess)
                        {
                            // Extraction runs on the captured context. The loop does not wait for
                            // it, so results from several passes can be queued there. p and result
                            // are captured fresh on each pass.
                            _context.Post(_ =>
                            {
                                ExtractInfoValues(p, result.RawValues, next, store);
                            }, null);
                        }
                        else
                        {
                            // On failure the entry is removed at once, so a later thumbnail or
                            // confirmation can start a new poll even before this task finishes.
                            lock (_tokenLock)
                            {
                                _tokenTable.Remove(macAddress);
                            }

                            _context.Post(_ =>
                            {
                                next(new FailedFetchInformtionAction {
                                    MacAddress = macAddress
                                });
                            }, null);
                            break;
                        }
                    }
                }, token);
            }
            catch (OperationCanceledException e)
            {
                // Uses Console.WriteLine through the static using. Cancellation is expected, so
                // nothing is rethrown.
                WriteLine($"OperationCanceledException thrown with message: {e.Message}");
            }
            finally
            {
                // Removes the entry only if it is still this run's source. Example: poll A fails
                // and removes its entry, poll B registers a new source, then A's finally finds B's
                // source and leaves it in place.
                lock (_tokenLock)
                {
                    if (_tokenTable.TryGetValue(macAddress, out var current) && current == tokenSource)
                    {
                        _tokenTable.Remove(macAddress);
                    }
                }

                // Disposed here whichever way the loop ended. Stop actions and
                // CloseSessionAllCamera only cancel.
                tokenSource.Dispose();
            }
        }

        /// <summary>
        /// Fetches the model-specific lists once. It skips the request when cancelled or when the
        /// camera is not in the factory, and sends nothing when the request fails.
        /// </summary>
        private async Task FetchModelSpecific(Dispatcher next, string macAddress, CancellationToken token)
        {
            if (token.IsCancellationRequested || !_cameraProtocolFactory.ExistsCameraProtocol(macAddress))
            {
                return;
            }

            // No null check is done here, because existence was confirmed just above.
            var p = _cameraProtocolFactory.GetCameraProtocol(macAddress);
            Logger.Info(p.Host + ", Fetch model-specific.");

            var res = await p.FetchModelSpecific();
            if (res.IsSuccess)
            {
                // Carries the diaphragm-to-F-number/ND combination list and the shooting mode list
                // from the same response.
                next(new ModelSpecificFetchedAction {
                    MacAddress = macAddress,
                    DiaphragmToFnoNdCombinationList = res.DiaphragmToFnoNdCombinationList,
                    ShootingModeList = res.ShootingModeList
                });
            }
        }

        /// <summary>
        /// Only a true result is sent. A missing protocol or false leaves the existing support flag
        /// untouched.
        /// </summary>
        private async Task TrySettingWebApp(Dispatcher next, string macAddress)
        {
            var p = _cameraProtocolFactory.GetCameraProtocol(macAddress);
            if (p != null && await p.TrySettingWebApp())
            {
                next(new ChangeCanUseSettingWebAppAction {
                    MacAddress = p.MacAddress,
                    IsSupport = true,
                });
            }
        }

        /// <summary>
        /// True if any abstract item key appears in the raw values. The || skips further
        /// ContainsKey calls after the first hit, and an empty key list gives false.
        /// </summary>
        private bool ContainsAbstractItems(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return p.GetAbstractItemKeys().Aggregate(false, (acc, e) => acc || rawValues.ContainsKey(e));
        }
        /// <summary>
        /// Keeps only the raw entries whose key is an abstract item key and converts each key with
        /// KeyToEnum. If two kept keys map to the same enum value, ToDictionary throws
        /// ArgumentException.
        /// </summary>
        private AbstractItemsUpdatedAction CreateAbstractItemsUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new AbstractItemsUpdatedAction {
                MacAddress = p.MacAddress,
                Items = rawValues
                    .Where(v => p.GetAbstractItemKeys().Contains(v.Key))
                    .ToDictionary(pair => p.KeyToEnum(pair.Key), pair => pair.Value),
            };
        }
        /// <summary>
        /// Wraps the protocol's preset-moving flag with the MAC address.
        /// </summary>
        private PresetMoveStatusUpdatedAction CreatePresetMoveStatusUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new PresetMoveStatusUpdatedAction {
                MacAddress = p.MacAddress,
                IsPresetMoving = p.ExtractPresetMoveStatusFromInfo(rawValues)
            };
        }
        /// <summary>
        /// CanUseShot comes from the preset action list in the raw values.
        /// </summary>
        private PresetShotUseStatusUpdatedAction CreatePresetShotUseStatusUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new PresetShotUseStatusUpdatedAction {
                MacAddress = p.MacAddress,
                CanUseShot = p.ExtractPresetShotUseStatusFromInfo(rawValues),
            };
        }

        /// <summary>
        /// The saved-list extraction feeds the CanUsePTSpeed property of the action.
        /// </summary>
        private PresetSavedListUpdatedAction CreatePresetSavedUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new PresetSavedListUpdatedAction {
                MacAddress = p.MacAddress,
                CanUsePTSpeed = p.ExtractPresetSavedListFromInfo(rawValues)
            };
        }

        /// <summary>
        /// Availability-only action. Receiving it is the signal, so it holds nothing but the MAC
        /// address.
        /// </summary>
        private PresetSpeedShotUseStatusUpdatedAction CreatePresetSpeedShotUseStatusUpdatedAction(CameraProtocol p)
        {
            return new PresetSpeedShotUseStatusUpdatedAction {
                MacAddress = p.MacAddress
            };
        }
        /// <summary>
        /// Same availability-only shape, for time shots.
        /// </summary>
        private PresetTimeShotUseStatusUpdatedAction CreatePresetTimeShotUseStatusUpdatedAction(CameraProtocol p)
        {
            return new PresetTimeShotUseStatusUpdatedAction {
                MacAddress = p.MacAddress
            };
        }
        /// <summary>
        /// ShotMinMax is whatever range the protocol extracts from the raw values.
        /// </summary>
        private PresetShotItemsUpdatedAction CreatePresetShotItemsUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new PresetShotItemsUpdatedAction {
                MacAddress = p.MacAddress,
                ShotMinMax = p.ExtractPresetShotMinMaxFromInfo(rawValues),
            };
        }
        /// <summary>
        /// Wraps the focus tracking flag extracted by the protocol.
        /// </summary>
        private FocusTrackingStateUpdatedAction CreateFocusTrackingUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new FocusTrackingStateUpdatedAction {
                MacAddress = p.MacAddress,
                IsFocusTracking = p.ExtractFocusTrackingFromInfo(rawValues)
            };
        }
        /// <summary>
        /// TraceList holds the protocol's parsed trace list.
        /// </summary>
        private TraceListUpdatedAction CreateTraceListsUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new TraceListUpdatedAction {
                MacAddress = p.MacAddress,
                TraceList = p.ExtractTraceListFromInfo(rawValues)
            };
        }

        /// <summary>
        /// State is the trace state as extracted by the protocol.
        /// </summary>
        private TraceStateUpdatedAction CreateTraceStateUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new TraceStateUpdatedAction {
                MacAddress = p.MacAddress,
                State = p.ExtractTraceState(rawValues)
            };
        }

        /// <summary>
        /// Carries the last-controlled trace number.
        /// </summary>
        private TraceLastControledUpdatedAction CreateTraceLastControledUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new TraceLastControledUpdatedAction {
                MacAddress = p.MacAddress,
                LastControledNumber = p.ExtractTraceLastControledNumber(rawValues)
            };
        }

        /// <summary>
        /// Carries only the MAC address. The raw values are not read.
        /// </summary>
        private TraceUseStatusUpdatedAction CreateTraceUseStatusUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new TraceUseStatusUpdatedAction {
                MacAddress = p.MacAddress
            };
        }

        /// <summary>
        /// PresetList holds the protocol's parsed preset list.
        /// </summary>
        private PresetListUpdatedAction CreatePresetListsUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new PresetListUpdatedAction {
                MacAddress = p.MacAddress,
                PresetList = p.ExtractPresetListFromInfo(rawValues)
            };
        }
        /// <summary>
        /// Carries the last-controlled preset number.
        /// </summary>
        private PresetLastControledUpdatedAction CreatePresetLastControledUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new PresetLastControledUpdatedAction {
                MacAddress = p.MacAddress,
                LastControledNumber = p.ExtractPresetLastControledNumber(rawValues)
            };
        }
        /// <summary>
        /// Wraps the tally lamp mode state.
        /// </summary>
        private TallyLampModeUpdatedAction CreateTallyLampModeUpdateAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new TallyLampModeUpdatedAction {
                MacAddress = p.MacAddress,
                TallyLampModeState = p.ExtractTallyLampModeState(rawValues),
            };
        }

        /// <summary>
        /// Wraps the tally lamp on/off state.
        /// </summary>
        private TallyLampUpdatedAction CreateTallyLampUpdateAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new TallyLampUpdatedAction {
                MacAddress = p.MacAddress,
                TallyLampState = p.ExtractTallyLampState(rawValues),
            };
        }

        /// <summary>
        /// Carries the standby status extracted from the raw values.
        /// </summary>
        private StandbyUpdatedAction CreateStandbyUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new StandbyUpdatedAction {
                MacAddress = p.MacAddress,
                StandbyStatus = p.ExtractStandbyStatus(rawValues),
            };
        }

        /// <summary>
        /// Availability-only. Its conditions are checked by the caller.
        /// </summary>
        private StandbyUseStatusUpdatedAction CreateStandbyUseStatusUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new StandbyUseStatusUpdatedAction {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Both bounds are extracted here, which is why the caller requires both keys.
        /// </summary>
        private AssignButtonUpdatedAction CreateAssignButtonUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new AssignButtonUpdatedAction {
                MacAddress = p.MacAddress,
                Min = p.ExtractAssignMin(rawValues),
                Max = p.ExtractAssignMax(rawValues),
            };
        }

        /// <summary>
        /// Copies the name list, so the action does not share the dictionary instance produced by
        /// TryExtractAssignNameList.
        /// </summary>
        private AssignButtonNameUpdatedAction CreateAssignButtonNameUpdatedAction(CameraProtocol p, Dictionary<int, string> assignNameList)
        {
            return new AssignButtonNameUpdatedAction {
                MacAddress = p.MacAddress,
                Name = new Dictionary<int, string>(assignNameList)
            };
        }

        /// <summary>
        /// .Value throws InvalidOperationException on null. ExtractInfoValues calls this only after
        /// seeing a non-null mode.
        /// </summary>
        private WhiteBalanceModeUpdatedAction CreateWhiteBalanceModeUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new WhiteBalanceModeUpdatedAction {
                MacAddress = p.MacAddress,
                WhiteBalanceMode = p.ExtractWhiteBalanceMode(rawValues).Value,
            };
        }

        /// <summary>
        /// ModeList holds the selectable white balance modes.
        /// </summary>
        private WhiteBalanceModeListUpdatedAction CreateWhiteBalanceModeListUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new WhiteBalanceModeListUpdatedAction {
                MacAddress = p.MacAddress,
                ModeList = p.ExtractWhiteBalanceModeList(rawValues),
            };
        }
        /// <summary>
        /// Takes the already unwrapped temperature, so no extraction happens here.
        /// </summary>
        private WhiteBalanceColorTemperatureValueUpdatedAction CreateWhiteBalanceColorTemperatureValueUpdatedAction(CameraProtocol p, int colorTemperatureValue)
        {
            return new WhiteBalanceColorTemperatureValueUpdatedAction {
                MacAddress = p.MacAddress,
                ColorTemperatureValue = colorTemperatureValue,
            };
        }
        /// <summary>
        /// Carries the selectable colour temperature list.
        /// </summary>
        private WhiteBalanceColorTemperatureListUpdatedAction CreateWhiteBalanceColorTemperatureListUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new WhiteBalanceColorTemperatureListUpdatedAction {
                MacAddress = p.MacAddress,
                ColorTemperatureList = p.ExtractColorTemperatureValueList(rawValues),
            };
        }
        /// <summary>
        /// Passes the three nullable Kelvin CC values through unchanged.
        /// </summary>
        private WhiteBalanceKelvinCCValueUpdatedAction CreateWhiteBalanceKelvinCCValueUpdatedAction(CameraProtocol p, int? kelvinCCValue, int? kelvinCCMinValue, int? kelvinCCMaxValue)
        {
            return new WhiteBalanceKelvinCCValueUpdatedAction {
                MacAddress = p.MacAddress,
                KelvinCCValue = kelvinCCValue,
                KelvinCCMinValue = kelvinCCMinValue,
                KelvinCCMaxValue = kelvinCCMaxValue
            };
        }
        /// <summary>
        /// .Value on a null lock value would throw, so the caller must pass a value from a
        /// successful extraction.
        /// </summary>
        private WhiteBalanceAWBLockUpdatedAction CreateWhiteBalanceAWBLockUpdatedAction(CameraProtocol p, WhiteBalance.AWBLock? awbLockValue)
        {
            return new WhiteBalanceAWBLockUpdatedAction
            {
                MacAddress = p.MacAddress,
                AWBLockValue = awbLockValue.Value,
            };
        }
        /// <summary>
        /// Fills both gains from one call, using separate extractions for R and B.
        /// </summary>
        private WhiteBalanceRBGainUpdatedAction CreateWhiteBalanceRBGainUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new WhiteBalanceRBGainUpdatedAction {
                MacAddress = p.MacAddress,
                RGain = p.ExtractWhiteBalanceRGain(rawValues),
                BGain = p.ExtractWhiteBalanceBGain(rawValues),
            };
        }
        /// <summary>
        /// This helper and those below take the MAC address as a string instead of the protocol,
        /// because their values were extracted beforehand.
        /// </summary>
        private ShootingModeUpdatedAction CreateShootingModeUpdatedAction(string target, Exposure.ShootingMode mode)
        {
            return new ShootingModeUpdatedAction {
                MacAddress = target,
                Mode = mode,
            };
        }

        /// <summary>
        /// ModeList is the list instance produced by the extraction, not a copy.
        /// </summary>
        private ShootingModeListUpdatedAction CreateShootingModeListUpdatedAction(string target, List<Exposure.ShootingMode> list)
        {
            return new ShootingModeListUpdatedAction {
                MacAddress = target,
                ModeList = list,
            };
        }

        /// <summary>
        /// Any of current, min and max may be null, and they are passed through as is.
        /// </summary>
        private ExposureCompensationUpdatedAction CreateExposureCompensationUpdatedAction(string target, double? current, double? min, double? max)
        {
            return new ExposureCompensationUpdatedAction {
                MacAddress = target,
                Current = current,
                Min = min,
                Max = max,
            };
        }

        /// <summary>
        /// Mode may be null while the list is set, or the other way round.
        /// </summary>
        private ExposureIrisModeUpdatedAction CreateExposureIrisModeUpdatedAction(string target, Exposure.IrisMode? mode, List<Exposure.IrisMode> list)
        {
            return new ExposureIrisModeUpdatedAction {
                MacAddress = target,
                List = list,
                Mode = mode,
            };
        }

        /// <summary>
        /// Carries the iris F/T mode and its list.
        /// </summary>
        private ExposureIrisFTModeUpdatedAction CreateExposureIrisFTModeUpdatedAction(string target, Exposure.IrisFTMode? mode, List<Exposure.IrisFTMode> list)
        {
            return new ExposureIrisFTModeUpdatedAction {
                MacAddress = target,
                Mode = mode,
                IrisFTModeList = list,
            };
        }

        /// <summary>
        /// Maps the iris value and its list onto the action's properties as they are named.
        /// </summary>
        private ExposureIrisUpadatedAction CreateExposureIrisUpdatedAction(string target, double? value, List<double> list)
        {
            return new ExposureIrisUpadatedAction {
                MacAddress = target,
                IrisVlaue = value,
                IrisValueList = list,
            };
        }

        /// <summary>
        /// Same shape for the T-value and its list.
        /// </summary>
        private ExposureIrisTValueUpdatedAction CreateExposureIrisTValueUpdatedAction(string target, double? current, List<double> list)
        {
            return new ExposureIrisTValueUpdatedAction {
                MacAddress = target,
                IrisTVlaue = current,
                IrisTValueList = list,
            };
        }

        /// <summary>
        /// Availability-only action for iris shift.
        /// </summary>
        private ExposureIrisShiftUseStatusUpdatedAction CreateExposureIrisShiftUseStatusUpdatedAction(CameraProtocol p)
        {
            return new ExposureIrisShiftUseStatusUpdatedAction {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Availability-only action for iris T-shift.
        /// </summary>
        private ExposureIrisTShiftUseStatusUpdatedAction CreateExposureIrisTShiftUseStatusUpdatedAction(CameraProtocol p)
        {
            return new ExposureIrisTShiftUseStatusUpdatedAction {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Carries the ISO/gain mode and its list.
        /// </summary>
        private ExposureIsoGainModeUpdatedAction CreateExposureIsoGainModeUpdatedAction(string target, IsoGainMode? mode, List<IsoGainMode> list)
        {
            return new ExposureIsoGainModeUpdatedAction {
                MacAddress = target,
                IsoGainMode = mode,
                IsoGainModeList = list,
            };
        }

        /// <summary>
        /// Adds the nullable can-change flag to the gain mode and its list.
        /// </summary>
        private ExposureGainModeUpdatedAction CreateExposureGainModeUpdatedAction(string target, Exposure.GainMode? mode, List<Exposure.GainMode> list, bool? canChangeMode)
        {
            return new ExposureGainModeUpdatedAction {
                MacAddress = target,
                GainMode = mode,
                GainModeList = list,
                CanChangeGainMode = canChangeMode,
            };
        }

        /// <summary>
        /// Carries the gain value, range and discrete list together. Any part may be null.
        /// </summary>
        private ExposureGainUpdatedAction CreateExposureGainUpdatedAction(string target, double? current, double? min, double? max, List<double> list)
        {
            return new ExposureGainUpdatedAction {
                MacAddress = target,
                GainValue = current,
                GainMinValue = min,
                GainMaxValue = max,
                GainList = list,
            };
        }

        /// <summary>
        /// Carries the gain increment and its list.
        /// </summary>
        private ExposureGainIncrementUpdatedAction CreateExposureGainIncrementUpdatedAction(string target, Exposure.GainIncrement? current, List<Exposure.GainIncrement> list)
        {
            return new ExposureGainIncrementUpdatedAction {
                MacAddress = target,
                GainIncrement = current,
                GainIncrementList = list,
            };
        }

        /// <summary>
        /// Carries the ISO mode, its list and the can-change flag.
        /// </summary>
        private ExposureIsoModeUpdatedAction CreateExposureIsoModeUpdatedAction(string target, Exposure.IsoMode? mode, List<Exposure.IsoMode> list, bool? canChangeMode)
        {
            return new ExposureIsoModeUpdatedAction {
                MacAddress = target,
                IsoMode = mode,
                IsoModeList = list,
                CanChangeIsoMode = canChangeMode,
            };
        }

        /// <summary>
        /// Carries the ISO value and its list.
        /// </summary>
        private ExposureIsoUpdatedAction CreateExposureIsoUpdatedAction(string target, int? current, List<int> list)
        {
            return new ExposureIsoUpdatedAction {
                MacAddress = target,
                IsoValue = current,
                IsoList = list,
            };
        }

        /// <summary>
        /// The base ISO is kept as the raw string.
        /// </summary>
        private ExposureBaseIsoValueUpdatedAction CreateExposureBaseIsoValueUpdatedAction(string target, string current)
        {
            return new ExposureBaseIsoValueUpdatedAction {
                MacAddress = target,
                Value = current,
            };
        }

        /// <summary>
        /// The base ISO list is kept as strings.
        /// </summary>
        private ExposureBaseIsoListUpdatedAction CreateExposureBaseIsoListUpdatedAction(string target, List<string> list)
        {
            return new ExposureBaseIsoListUpdatedAction {
                MacAddress = target,
                Value = list,
            };
        }

        /// <summary>
        /// Carries the ND filter mode and its list.
        /// </summary>
        private ExposureNdFilterModeUpdatedAction CreateExposureNdFilterModeUpdatedAction(string target, Exposure.NdFilterMode? mode, List<Exposure.NdFilterMode> list)
        {
            return new ExposureNdFilterModeUpdatedAction {
                MacAddress = target,
                Mode = mode,
                ModeList = list,
            };
        }

        /// <summary>
        /// Carries the shutter speed mode and its list.
        /// </summary>
        private ExposureShutterSpeedModeUpdatedAction CreateExposureShutterSpeedModeUpdatedAction(string target, Exposure.ShutterSpeedMode? mode, List<Exposure.ShutterSpeedMode> list)
        {
            return new ExposureShutterSpeedModeUpdatedAction {
                MacAddress = target,
                Mode = mode,
                ModeList = list,
            };
        }

        /// <summary>
        /// Copies all eight shutter values onto named properties. Argument order differs from
        /// property order, but every value is assigned by name.
        /// </summary>
        private ExposureShutterSpeedUpdatedAction CreateExposureShutterSpeedUpdatedAction(string target, int? shutterCurrent, List<int> shutterList, double? angleCurrent, List<double> angleList, double? clearScanCurrent, double? clearScanMin, double? clearScanMax)
        {
            return new ExposureShutterSpeedUpdatedAction {
                MacAddress = target,
                ShutterSpeedCurrentValue = shutterCurrent,
                ShutterSpeedValueList = shutterList,
                ClearScanCurrentValue = clearScanCurrent,
                ClearScanMinValue = clearScanMin,
                ClearScanMaxValue = clearScanMax,
                AngleCurrentValue = angleCurrent,
                AngleValueList = angleList,
            };
        }

        /// <summary>
        /// Carries the ND density and its list.
        /// </summary>
        private ExposureNdFilterUpdatedAction CreateExposureNdFilterUpdatedAction(string target, int? current, List<int> list)
        {
            return new ExposureNdFilterUpdatedAction {
                MacAddress = target,
                NdFilter = current,
                NdFilterList = list,
            };
        }

        /// <summary>
        /// Always marks the enhanced ND filter as usable, since this is only reached when a value
        /// was extracted.
        /// </summary>
        private ExposureEnhancedNdFilterUpdatedAction CreateExposureEnhancedNdFilterUpdatedAction(string target, int current)
        {
            return new ExposureEnhancedNdFilterUpdatedAction {
                MacAddress = target,
                EnhancedNdFilter = current,
                CanUseEnhancedNdFilter = true
            };
        }
        /// <summary>
        /// Mode comes straight from the protocol's focus mode extraction.
        /// </summary>
        private FocusModeUpdatedAction CreateFocusModeUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new FocusModeUpdatedAction {
                MacAddress = p.MacAddress,
                Mode = p.ExtractFocusMode(rawValues),
            };
        }

        /// <summary>
        /// Carries the knee active state and its list.
        /// </summary>
        private KneeActiveUpdatedAction CreateKneeActiveUpdatedAction(string target, ImageDetail.KneeActive? active, List<ImageDetail.KneeActive> list)
        {
            return new KneeActiveUpdatedAction {
                MacAddress = target,
                KneeActive = active,
                KneeActiveList = list,
            };
        }

        /// <summary>
        /// Carries the knee automatic state and its list.
        /// </summary>
        private KneeAutomaticUpdatedAction CreateKneeAutomaticUpdatedAction(string target, ImageDetail.KneeAutomatic? automatic, List<ImageDetail.KneeAutomatic> list)
        {
            return new KneeAutomaticUpdatedAction {
                MacAddress = target,
                KneeAutomatic = automatic,
                KneeAutomaticList = list,
            };
        }
        /// <summary>
        /// Sets Value, Min and Max only when their keys exist, and any that are missing keep the
        /// action's defaults. Example: level and max present but no min, so Min is never assigned.
        /// The key check on the value repeats the caller's check.
        /// </summary>
        private SharpnessLevelUpdatedAction CreateSharpnessLevelUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new SharpnessLevelUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsSharpnessLevelKey(rawValues))
                action.Value = p.ExtractSharpnessLevel(rawValues);
            if (p.ContainsSharpnessLevelMinKey(rawValues))
                action.Min = p.ExtractSharpnessLevelMin(rawValues);
            if (p.ContainsSharpnessLevelMaxKey(rawValues))
                action.Max = p.ExtractSharpnessLevelMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same optional value/min/max pattern for the sharpness limit.
        /// </summary>
        private SharpnessLimitUpdatedAction CreateSharpnessLimitUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new SharpnessLimitUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsSharpnessLimitKey(rawValues))
                action.Value = p.ExtractSharpnessLimit(rawValues);
            if (p.ContainsSharpnessLimitMinKey(rawValues))
                action.Min = p.ExtractSharpnessLimitMin(rawValues);
            if (p.ContainsSharpnessLimitMaxKey(rawValues))
                action.Max = p.ExtractSharpnessLimitMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same optional value/min/max pattern for the master pedestal.
        /// </summary>
        private BlackMasterPedestalUpdatedAction CreateBlackMasterPedestalUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new BlackMasterPedestalUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsBlackMasterPedestalKey(rawValues))
                action.Value = p.ExtractBlackMasterPedestal(rawValues);
            if (p.ContainsBlackMasterPedestalMinKey(rawValues))
                action.Min = p.ExtractBlackMasterPedestalMin(rawValues);
            if (p.ContainsBlackMasterPedestalMaxKey(rawValues))
                action.Max = p.ExtractBlackMasterPedestalMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the black red level.
        /// </summary>
        private BlackMasterBlackRedUpdatedAction CreateBlackMasterBlackRedUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new BlackMasterBlackRedUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsBlackMasterBlackRedKey(rawValues))
                action.Value = p.ExtractBlackMasterBlackRed(rawValues);
            if (p.ContainsBlackMasterBlackRedMinKey(rawValues))
                action.Min = p.ExtractBlackMasterBlackRedMin(rawValues);
            if (p.ContainsBlackMasterBlackRedMaxKey(rawValues))
                action.Max = p.ExtractBlackMasterBlackRedMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the black blue level.
        /// </summary>
        private BlackMasterBlackBlueUpdatedAction CreateBlackMasterBlackBlueUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new BlackMasterBlackBlueUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsBlackMasterBlackBlueKey(rawValues))
                action.Value = p.ExtractBlackMasterBlackBlue(rawValues);
            if (p.ContainsBlackMasterBlackBlueMinKey(rawValues))
                action.Min = p.ExtractBlackMasterBlackBlueMin(rawValues);
            if (p.ContainsBlackMasterBlackBlueMaxKey(rawValues))
                action.Max = p.ExtractBlackMasterBlackBlueMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the black gamma level, with keys named as they are.
        /// </summary>
        private BlackGammaLebelUpdatedAction CreateBlackGammaLebelUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new BlackGammaLebelUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsBlackGammaLebelKey(rawValues))
                action.Value = p.ExtractBlackGammaLebel(rawValues);
            if (p.ContainsBlackGammaLebelMinKey(rawValues))
                action.Min = p.ExtractBlackGammaLebelMin(rawValues);
            if (p.ContainsBlackGammaLebelMaxKey(rawValues))
                action.Max = p.ExtractBlackGammaLebelMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the black gamma range.
        /// </summary>
        private BlackGammaRangeUpdatedAction CreateBlackGammaRangeUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new BlackGammaRangeUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsBlackGammaRangeKey(rawValues))
                action.Value = p.ExtractBlackGammaRange(rawValues);
            if (p.ContainsBlackGammaRangeMinKey(rawValues))
                action.Min = p.ExtractBlackGammaRangeMin(rawValues);
            if (p.ContainsBlackGammaRangeMaxKey(rawValues))
                action.Max = p.ExtractBlackGammaRangeMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the black gamma point.
        /// </summary>
        private BlackGammaPointUpdatedAction CreateBlackGammaPointUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new BlackGammaPointUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsBlackGammaPointKey(rawValues))
                action.Value = p.ExtractBlackGammaPoint(rawValues);
            if (p.ContainsBlackGammaPointMinKey(rawValues))
                action.Min = p.ExtractBlackGammaPointMin(rawValues);
            if (p.ContainsBlackGammaPointMaxKey(rawValues))
                action.Max = p.ExtractBlackGammaPointMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the knee slope.
        /// </summary>
        private KneeSlopeUpdatedAction CreateKneeSlopeUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new KneeSlopeUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsKneeSlopeKey(rawValues))
                action.Value = p.ExtractKneeSlope(rawValues);
            if (p.ContainsKneeSlopeMinKey(rawValues))
                action.Min = p.ExtractKneeSlopeMin(rawValues);
            if (p.ContainsKneeSlopeMaxKey(rawValues))
                action.Max = p.ExtractKneeSlopeMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the knee point.
        /// </summary>
        private KneePointUpdatedAction CreateKneePointUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new KneePointUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsKneePointKey(rawValues))
                action.Value = p.ExtractKneePoint(rawValues);
            if (p.ContainsKneePointMinKey(rawValues))
                action.Min = p.ExtractKneePointMin(rawValues);
            if (p.ContainsKneePointMaxKey(rawValues))
                action.Max = p.ExtractKneePointMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the knee saturation.
        /// </summary>
        private KneeSaturationUpdatedAction CreateKneeSaturationUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new KneeSaturationUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsKneeSaturationKey(rawValues))
                action.Value = p.ExtractKneeSaturation(rawValues);
            if (p.ContainsKneeSaturationMinKey(rawValues))
                action.Min = p.ExtractKneeSaturationMin(rawValues);
            if (p.ContainsKneeSaturationMaxKey(rawValues))
                action.Max = p.ExtractKneeSaturationMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the R gain. The value is read by the upper-case GAIN extractor.
        /// </summary>
        private WhiteBalanceRGainUpdatedAction CreateWhiteBalanceRGainUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new WhiteBalanceRGainUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsWhiteBalanceRGainKey(rawValues))
                action.Value = p.ExtractWhiteBalanceRGAIN(rawValues);
            if (p.ContainsWhiteBalanceRGainMinKey(rawValues))
                action.Min = p.ExtractWhiteBalanceRGainMin(rawValues);
            if (p.ContainsWhiteBalanceRGainMaxKey(rawValues))
                action.Max = p.ExtractWhiteBalanceRGainMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the G gain.
        /// </summary>
        private WhiteBalanceGGainUpdatedAction CreateWhiteBalanceGGainUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new WhiteBalanceGGainUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsWhiteBalanceGGainKey(rawValues))
                action.Value = p.ExtractWhiteBalanceGGAIN(rawValues);
            if (p.ContainsWhiteBalanceGGainMinKey(rawValues))
                action.Min = p.ExtractWhiteBalanceGGainMin(rawValues);
            if (p.ContainsWhiteBalanceGGainMaxKey(rawValues))
                action.Max = p.ExtractWhiteBalanceGGainMax(rawValues);
            return action;
        }

        /// <summary>
        /// Same pattern for the B gain.
        /// </summary>
        private WhiteBalanceBGainUpdatedAction CreateWhiteBalanceBGainUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var action = new WhiteBalanceBGainUpdatedAction();
            action.MacAddress = p.MacAddress;
            if (p.ContainsWhiteBalanceBGainKey(rawValues))
                action.Value = p.ExtractWhiteBalanceBGAIN(rawValues);
            if (p.ContainsWhiteBalanceBGainMinKey(rawValues))
                action.Min = p.ExtractWhiteBalanceBGainMin(rawValues);
            if (p.ContainsWhiteBalanceBGainMaxKey(rawValues))
                action.Max = p.ExtractWhiteBalanceBGainMax(rawValues);
            return action;
        }

        /// <summary>
        /// The protocol returns the centre as an (x, y) tuple, which is split into XPos and YPos.
        /// </summary>
        private FocusFrameCenterUpdatedAction CreateFocusFrameCenterUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var (xPos, yPos) = p.ExtractFocusFrameCenter(rawValues);
            return new FocusFrameCenterUpdatedAction {
                MacAddress = p.MacAddress,
                XPos = xPos,
                YPos = yPos,
            };
        }

        /// <summary>
        /// The size tuple is split into Width and Height.
        /// </summary>
        private FocusFrameSizeUpdatedAction CreateFocusFrameSizeUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var (width, height) = p.ExtractFocusFrameSize(rawValues);
            return new FocusFrameSizeUpdatedAction {
                MacAddress = p.MacAddress,
                Width = width,
                Height = height,
            };
        }

        /// <summary>
        /// The frame list is passed by reference, not copied.
        /// </summary>
        private FocusFrameListUpdatedAction CreateFocusFrameListUpdatedAction(CameraProtocol p, List<FocusFrameType> list)
        {
            return new FocusFrameListUpdatedAction {
                MacAddress = p.MacAddress,
                List = list,
            };
        }

        /// <summary>
        /// Wraps the infrared state.
        /// </summary>
        private ExposureInfraredModeUpdatedAction CreateExposureInfraredModeUpdatedAction(string target, InfraredState mode)
        {
            return new ExposureInfraredModeUpdatedAction {
                MacAddress = target,
                InfraredMode = mode,
            };
        }

        /// <summary>
        /// Availability-only. The raw values are not read.
        /// </summary>
        private OtherWiperUseStatusUpdatedAction CreateOtherWiperUseStatusUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new OtherWiperUseStatusUpdatedAction {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Availability-only. The caller has already checked the pan and tilt maximum keys.
        /// </summary>
        private ClickCenteringUseStatusUpdatedAction CreateClickCenteringUseStatusUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new ClickCenteringUseStatusUpdatedAction {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Availability-only action for the OSD menu.
        /// </summary>
        private CanUseOSDMenuUpdatedAction CreateCanUseOSDMenuUpdatedAction(string target)
        {
            return new CanUseOSDMenuUpdatedAction {
                MacAddress = target
            };
        }

        /// <summary>
        /// Type and List may each be null.
        /// </summary>
        private OSDMenuUpdatedAction CreateOSDMenuUpdatedAction(string target, OSD.MenuType? type, List<OSD.MenuType>? list)
        {
            return new OSDMenuUpdatedAction {
                MacAddress = target,
                Type = type,
                List = list
            };
        }

        /// <summary>
        /// The ! only silences the nullable warning. A null dictionary would still be assigned as
        /// is.
        /// </summary>
        private OnScreenDestinationsUpdatedAction CreateOnScreenDestinationUpdatedAction(string target, Dictionary<int, OSD.OnScreen>? onScreenList)
        {
            return new OnScreenDestinationsUpdatedAction {
                MacAddress = target,
                OnScreenDestinations = onScreenList!,
            };
        }
        /// <summary>
        /// This and the output helpers below pass the extracted dictionaries, keyed by output
        /// number, straight into the actions.
        /// </summary>
        private OutputOnScreenListUpdatedAction CreateOutputOnScreenListUpdatedAction(string target, Dictionary<int, List<OSD.OnScreen>> outputOnScreenList)
        {
            return new OutputOnScreenListUpdatedAction
            {
                MacAddress = target,
                OutputOnScreenList = outputOnScreenList
            };
        }
        private OutputDestinationUpdatedAction CreateOutputDestinationUpdatedAction(string target, Dictionary<int, OutputDestination> outputList)
        {
            return new OutputDestinationUpdatedAction
            {
                MacAddress = target,
                OutputList = outputList
            };
        }
        /// <summary>
        /// Takes a read-only view. The caller passes its Dictionary unchanged.
        /// </summary>
        private OutputInformationUpdatedAction CreateOutputInformationUpdatedAction(string target, IReadOnlyDictionary<int, OutputInformation> outputInfoList)
        {
            return new OutputInformationUpdatedAction
            {
                MacAddress = target,
                InformationList = outputInfoList
            };
        }
        private OutputIsUsingLutUpdatedAction CreateOutputIsUsingLutUpdatedAction(string target, IReadOnlyDictionary<int, bool> outputLutList)
        {
            return new OutputIsUsingLutUpdatedAction
            {
                MacAddress = target,
                IsUsingLutList = outputLutList
            };
        }
        private OutputIsUsingViewAssistUpdatedAction CreateOutputIsUsingViewAssistUpdatedAction(string target, IReadOnlyDictionary<int, bool> outputViewAssistList)
        {
            return new OutputIsUsingViewAssistUpdatedAction
            {
                MacAddress = target,
                IsUsingViewAssistList = outputViewAssistList
            };
        }
        /// <summary>
        /// Availability-only action for media recording.
        /// </summary>
        private CanMediaRecordingUseStatusUpdatedAction CreateCanMediaRecordingUseStatusUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new CanMediaRecordingUseStatusUpdatedAction
            {
                MacAddress = p.MacAddress,
            };
        }
        /// <summary>
        /// Carries the current rec state and the optional list of states.
        /// </summary>
        private MediaRecordingUseStatusUpdatedAction CreateMediaRecordingUseStatusUpdatedAction(string target, RecState value, List<RecState>? values)
        {
            return new MediaRecordingUseStatusUpdatedAction
            {
                MacAddress = target,
                Value = value,
                Values = values
            };
        }
        /// <summary>
        /// Availability-only action for one-shot AF.
        /// </summary>
        private OneShotAfUseStatusUpdatedAction CreateOneShotAFUseStatusUpdatedAction(CameraProtocol p)
        {
            return new OneShotAfUseStatusUpdatedAction
            {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Availability-only action for clear scan shift.
        /// </summary>
        private ClearScanShiftUseStatusUpdatedAction CreateClearScanShiftUseStatusUpdatedAction(CameraProtocol p)
        {
            return new ClearScanShiftUseStatusUpdatedAction
            {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Availability-only action for white balance CC.
        /// </summary>
        private WhiteBalanceCCUseStatusUpdatedAction CreateWhiteBalanceCCUseStatusUpdatedAction(CameraProtocol p)
        {
            return new WhiteBalanceCCUseStatusUpdatedAction
            {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Carries the custom picture list parsed by the protocol.
        /// </summary>
        private CustomPictureListUpdatedAction CreateCustomPictureListsUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new CustomPictureListUpdatedAction {
                MacAddress = p.MacAddress,
                CustomPictureList = p.ExtractCustomPictureListFromInfo(rawValues)
            };
        }

        /// <summary>
        /// Carries the current custom picture value.
        /// </summary>
        private CustomPictureUpdatedAction CreateCustomPictureUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new CustomPictureUpdatedAction {
                MacAddress = p.MacAddress,
                CurrentCustomPictureValue = p.ExtractCustomPictureValue(rawValues)
            };
        }

        /// <summary>
        /// Wraps the camera series value already extracted by the caller.
        /// </summary>
        private CameraSeriesUpdatedAction CreateCameraSeriesUpdatedAction(CameraProtocol p, CameraSeries value)
        {
            return new CameraSeriesUpdatedAction {
                MacAddress = p.MacAddress,
                Value = value,
            };
        }

        /// <summary>
        /// Wraps the focus detect state.
        /// </summary>
        private FocusDetectUpdatedAction CreateFocusDetectUpdatedAction(string target, FocusDetectState mode)
        {
            return new FocusDetectUpdatedAction {
                MacAddress = target,
                Mode = mode
            };
        }
        /// <summary>
        /// Wraps the list of selectable focus detect states.
        /// </summary>
        private FocusDetectListUpdatedAction CreateFocusDetectListUpdatedAction(string target, List<FocusDetectState> list)
        {
            return new FocusDetectListUpdatedAction {
                MacAddress = target,
                List = list
            };
        }
        /// <summary>
        /// Wraps the face focus detect state.
        /// </summary>
        private FocusDetectFaceaeUpdatedAction CreateFocusDetectFaceaeUpdatedAction(string target, FocusDetectFaceaeState mode)
        {
            return new FocusDetectFaceaeUpdatedAction {
                MacAddress = target,
                Mode = mode
            };
        }
        /// <summary>
        /// Wraps the eye focus detect state.
        /// </summary>
        private FocusDetectEyeUpdatedAction CreateFocusDetectEyeUpdatedAction(string target, FocusDetectEyeState mode)
        {
            return new FocusDetectEyeUpdatedAction {
                MacAddress = target,
                Mode = mode
            };
        }

        /// <summary>
        /// Availability-only action for the focus target.
        /// </summary>
        private CanUseFocusTargetUpdatedAction CreateCanUseFocusTargetUpdatedAction(string target)
        {
            return new CanUseFocusTargetUpdatedAction {
                MacAddress = target
            };
        }

        /// <summary>
        /// Wraps the autofocus lock state.
        /// </summary>
        private AutoFocusLockUpdatedAction CreateAutoFocusLockUpdatedAction(string target, AutoFocusLockState mode)
        {
            return new AutoFocusLockUpdatedAction {
                MacAddress = target,
                Mode = mode
            };
        }

        /// <summary>
        /// Always reports the assist focus guide as supported.
        /// </summary>
        private ChangeIsSupportAssistFocusGuideAction CreateAssistFocusGuideUpdatedAction(string target)
        {
            return new ChangeIsSupportAssistFocusGuideAction {
                MacAddress = target,
                IsSupportAssistFocusGuide = true
            };
        }

        /// <summary>
        /// Availability-only action for crop.
        /// </summary>
        private CanUseCropUpdatedAction CreateCanUseCropUpdatedAction(string target)
        {
            return new CanUseCropUpdatedAction {
                MacAddress = target
            };
        }

        /// <summary>
        /// Copies the two flags. The protocol and raw values are used only for the MAC address.
        /// </summary>
        private CropOperationCanUseCropUpdatedAction CreateCropOperationCanUseCropUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues, bool containsCrop1, bool containsCrop2)
        {
            return new CropOperationCanUseCropUpdatedAction {
                MacAddress = p.MacAddress,
                CanUseCrop1 = containsCrop1,
                CanUseCrop2 = containsCrop2
            };
        }
        /// <summary>
        /// CropList is parsed by the protocol.
        /// </summary>
        private CropUpdatedAction CreateCropUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new CropUpdatedAction {
                MacAddress = p.MacAddress,
                CropList = p.ExtractCropList(rawValues)
            };
        }
        /// <summary>
        /// Carries the selectable output source crop items.
        /// </summary>
        private OutputSourceCropSelectableItemsUpdatedAction CreateOutputSourceCropSelectableItemsUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new OutputSourceCropSelectableItemsUpdatedAction{
                MacAddress = p.MacAddress,
                OutputSourceCropSelectableItemsList = p.ExtractOutputSourceCropSelectableItemsList(rawValues)
            };
        }
        /// <summary>
        /// Carries the current output source crop list.
        /// </summary>
        private OutputSourceCropUpdatedAction CreateOutputSourceCropUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new OutputSourceCropUpdatedAction
            {
                MacAddress = p.MacAddress,
                OutputSourceCropList = p.ExtractOutputSourceCropList(rawValues)
            };
        }
        /// <summary>
        /// Availability-only action for save setting.
        /// </summary>
        private CanUseSaveSettingUpdatedAction CreateCanUseSaveSettingUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new CanUseSaveSettingUpdatedAction {
                MacAddress = p.MacAddress,
            };
        }

        /// <summary>
        /// Carries the extracted system status.
        /// </summary>
        private SystemStatusUpdatedAction CreateSystemStatusUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new SystemStatusUpdatedAction {
                MacAddress = p.MacAddress,
                CurrentSystemStatus = p.ExtractSystemStatus(rawValues)
            };
        }

        /// <summary>
        /// Carries the extracted colour bar mode.
        /// </summary>
        private ColorbarModeUpdatedAction CreateColorbarModeUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new ColorbarModeUpdatedAction {
                MacAddress = p.MacAddress,
                ColorbarMode = p.ExtractColorbarMode(rawValues)
            };
        }

        /// <summary>
        /// Scans every raw key against the PresetThumbnailIdKey pattern and uses the first run of
        /// digits in a matching key as the preset number. Example: a matching key whose first
        /// digits are 12 maps 12 to its value. int.Parse throws when the key has no digits or the
        /// number overflows, and Add throws on a repeated number.
        /// </summary>
        private PresetThumbnailIdUpdateAction CreatePresetThumbnailIdsUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var presetThumbnailIds = new Dictionary<int, string>();
            foreach (var pair in rawValues)
            {
                if (Regex.IsMatch(pair.Key, p.PresetThumbnailIdKey))
                {
                    presetThumbnailIds.Add(int.Parse(Regex.Match(pair.Key, @"\d+").Value), pair.Value);
                }
            }
            return new PresetThumbnailIdUpdateAction {
                MacAddress = p.MacAddress,
                ThumbnailIds = presetThumbnailIds
            };
        }

        /// <summary>
        /// Same scan as the preset version, using TraceThumbnailIdKey, with the same parse and
        /// duplicate rules.
        /// </summary>
        private TraceThumbnailIdUpdateAction CreateTraceThumbnailIdsUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var traceThumbnailIds = new Dictionary<int, string>();
            foreach (var pair in rawValues)
            {
                if (Regex.IsMatch(pair.Key, p.TraceThumbnailIdKey))
                {
                    traceThumbnailIds.Add(int.Parse(Regex.Match(pair.Key, @"\d+").Value), pair.Value);
                }
            }
            return new TraceThumbnailIdUpdateAction {
                MacAddress = p.MacAddress,
                ThumbnailIds = traceThumbnailIds
            };
        }

        /// <summary>
        /// Indexes the key directly, so it throws KeyNotFoundException unless the caller checked
        /// the key first. Only the exact lowercase "on" gives On, and any other value gives Off.
        /// </summary>
        private PresetFreezeUpdateAction CreatePresetFreezeUpdateAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new PresetFreezeUpdateAction
            {
                MacAddress = p.MacAddress,
                State = rawValues[p.PresetFreezeKey] == "on" ? PresetFreezeStatus.On : PresetFreezeStatus.Off
            };
        }

        /// <summary>
        /// Carries the extracted power condition.
        /// </summary>
        private PowerConditionUpdatedAction CreatePowerConditionUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            return new PowerConditionUpdatedAction {
                MacAddress = p.MacAddress,
                Value = p.ExtractPowerCondition(rawValues)
            };
        }

        /// <summary>
        /// The extracted info value is what the state later compares with "on".
        /// </summary>
        private AudioLevelInfoUpdatedAction CreateAudioLevelInfoUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelInfo(rawValues);
            return new AudioLevelInfoUpdatedAction
            {
                MacAddress = p.MacAddress,
                Info = value
            };
        }
        /// <summary>
        /// This and the channel helpers below each wrap one extracted level or peak value.
        /// </summary>
        private AudioLevelCh1UpdatedAction CreateAudioLevelCh1UpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelCh1(rawValues);
            return new AudioLevelCh1UpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        private AudioLevelCh2UpdatedAction CreateAudioLevelCh2UpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelCh2(rawValues);
            return new AudioLevelCh2UpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        private AudioLevelCh3UpdatedAction CreateAudioLevelCh3UpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelCh3(rawValues);
            return new AudioLevelCh3UpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        private AudioLevelCh4UpdatedAction CreateAudioLevelCh4UpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelCh4(rawValues);
            return new AudioLevelCh4UpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        private AudioLevelCh1PeakUpdatedAction CreateAudioLevelCh1PeakUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelCh1Peak(rawValues);
            return new AudioLevelCh1PeakUpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        private AudioLevelCh2PeakUpdatedAction CreateAudioLevelCh2PeakUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelCh2Peak(rawValues);
            return new AudioLevelCh2PeakUpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        private AudioLevelCh3PeakUpdatedAction CreateAudioLevelCh3PeakUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelCh3Peak(rawValues);
            return new AudioLevelCh3PeakUpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        private AudioLevelCh4PeakUpdatedAction CreateAudioLevelCh4PeakUpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractAudioLevelCh4Peak(rawValues);
            return new AudioLevelCh4PeakUpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        /// <summary>
        /// Carries the extracted white level value.
        /// </summary>
        private WhiteLevel100UpdatedAction CreateWhiteLevel100UpdatedAction(CameraProtocol p, Dictionary<string, string> rawValues)
        {
            var value = p.ExtractWhiteLevel100(rawValues);
            return new WhiteLevel100UpdatedAction
            {
                MacAddress = p.MacAddress,
                Value = value
            };
        }
        /// <summary>
        /// Under the lock, cancels every registered poll, starts closing each camera's session
        /// without waiting, then clears the factory and the table. Sources are not disposed here:
        /// each poll disposes its own in finally, where it no longer finds itself in the cleared
        /// table.
        /// </summary>
        private void CloseSessionAllCamera()
        {
            lock (_tokenLock)
            {
                foreach (var pair in _tokenTable)
                {
                    pair.Value.Cancel();
                    var p = _cameraProtocolFactory.GetCameraProtocol(pair.Key);
                    if (p != null)
                    {
                        CloseSession(p);
                    }
                }

                _cameraProtocolFactory.ClearCameraProtocols();
                _tokenTable.Clear();
            }
        }

        /// <summary>
        /// async void wrapper, so callers continue at once. An exception from CloseSession is
        /// raised on the synchronization context instead of reaching the caller.
        /// </summary>
        private async void CloseSession(CameraProtocol p)
        {
            await p.CloseSession();
        }
    }
    #endregion
}
