/*
 * Turns joystick left/right camera selection and preset, trace and PTZ-stop requests into camera
 * commands. The joystick handlers read the selected group from the store, pick a target Order with
 * FindLeftOrder/FindRightOrder or the minimum/maximum helpers, stop PTZ on cameras losing control,
 * then dispatch a selection-changed action through next. The preset and trace senders filter MAC
 * addresses from the action payload, map them to protocol objects with MacAddressesToProtocol and
 * send each query through ExecuteCommand. A camera counts as out of control when it is not
 * Connectable or its control is disabled, and group entries with Order -1 are left out when
 * choosing a target.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using NLog;
using Prism.Commands;
using Redux;
using System.IO.Ports;
using System.Windows;
using System.Windows.Input;
using System;
using System.Reactive.Linq;
using System.Timers;
using System.Threading.Tasks;
using System.Reactive.Concurrency;
using System.Collections.Generic;
using System.Linq;
using Prism.Events;
using Prism.Ioc;

namespace MultiCameraController.Models.Middlewares
{
    public partial class CameraMiddleware
    {
        /// <summary>
        /// Finds the nearest lower Order among group entries whose Order is not -1 and whose camera
        /// is not out of control, wrapping to the highest order when nothing lies below. Example:
        /// current 3 with orders 1, 2, 5 gives 2; current 1 finds nothing below and falls through
        /// to FindMaximumOrder.
        /// </summary>
        private int FindLeftOrder(int currentSelectedNumber, List<GroupCamera> selectedGroupList, IEnumerable<Camera> outOfControlList)
        {
            // 10 is both the search window and a sentinel: a candidate must be fewer than 10
            // orders away, and minDiff still equal to 10 after the loop means no candidate was
            // found.
            var minDiff = 10;
            var targetNumber = currentSelectedNumber;
            selectedGroupList.Where(c => c.Order != -1).ToList().ForEach(cl =>
            {
                if (!outOfControlList.Any(e => e.MacAddress == cl.MacAddress))
                {
                    if (cl.Order < currentSelectedNumber)
                    {
                        if (currentSelectedNumber - cl.Order < minDiff)
                        {
                            targetNumber = cl.Order;
                            minDiff = currentSelectedNumber - cl.Order;
                        }
                    }
                }
            });

            // Wrap-around case: the result comes from FindMaximumOrder over the same ordered
            // entries, with the out-of-control list passed along.
            if (minDiff == 10)
            {
                var selectedList = selectedGroupList.Where(c => c.Order != -1).ToList();
                var order = FindMaximumOrder(selectedList, outOfControlList);
                targetNumber = order;
            }
            return targetNumber;
        }

        /// <summary>
        /// Mirror of FindLeftOrder that looks for the nearest higher Order and wraps to
        /// FindMinimumOrder. Example: current 3 with orders 1, 2, 5 gives 5; current 5 finds
        /// nothing above and wraps.
        /// </summary>
        private int FindRightOrder(int currentSelectedNumber, List<GroupCamera> selectedGroupList, IEnumerable<Camera> outOfControlList)
        {
            // Same 10 sentinel as in FindLeftOrder; only candidates fewer than 10 above are
            // considered.
            var minDiff = 10;
            var targetNumber = currentSelectedNumber;
            selectedGroupList.Where(c => c.Order != -1).ToList().ForEach(cl =>
            {
                if (cl.Order > currentSelectedNumber)
                {
                    if (!outOfControlList.Any(e => e.MacAddress == cl.MacAddress))
                    {
                        if (cl.Order - currentSelectedNumber < minDiff)
                        {
                            targetNumber = cl.Order;
                            minDiff = cl.Order - currentSelectedNumber;
                        }
                    }
                }
            });

            if (minDiff == 10)
            {
                var selectedList = selectedGroupList.Where(c => c.Order != -1).ToList();
                var order = FindMinimumOrder(selectedList, outOfControlList);
                targetNumber = order;
            }
            return targetNumber;
        }

        /// <summary>
        /// Moves control one step to the left. The branch depends on how many cameras are selected
        /// and how many already have control; each branch ends, at most, in one selection-changed
        /// action dispatched through next.
        /// </summary>
        private void ExecuteJoystickLeftCameraSelectOperation(IStore<State> store, Dispatcher next)
        {
            var state = store.GetState();
            var selectedGroupList = state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList;
            var selectedMacList = ExtractSelectedMacAddresses(store);
            var controlledMacList = ExtractControlledMacAddresses(store);
            //マルチ画面でカメラが表示されていない状態
            var outOfControlList = store.GetState().ApplicationState.CameraList.Entity.Where(c => c.State != CameraState.Connectable || !c.IsControlEnabled);
            
            // With no selected camera the joystick press does nothing.
            if (selectedMacList.Count() == 0)
            {
                return;
            }

            // With a single selected camera, control is only given when no camera has it yet; if
            // it is already controlled nothing changes.
            if (selectedMacList.Count() == 1)
            {
                if (controlledMacList.Count() == 0)
                {
                    // Single throws unless exactly one group entry has an Order other than -1.
                    var selectedCamera = selectedGroupList.Single(c => c.Order != -1);
                    if (!outOfControlList.Any(outOfControlList => outOfControlList.MacAddress == selectedCamera.MacAddress))
                    {
                        //カメラが表示されていない状態でなければ、カメラを切り替える
                        next.Invoke(CreateControlCameraSelectionChangedAction(selectedCamera.Order, store));
                    }
                }
            }
            else
            {
                // Several selected and none controlled: the left move starts from the highest
                // order.
                if (controlledMacList.Count() == 0)
                {
                    var selectedList = selectedGroupList.Where(c => c.Order != -1).ToList();
                    var order = FindMaximumOrder(selectedList, outOfControlList);
                    next.Invoke(CreateControlCameraSelectionChangedAction(order, store));
                }
                else if (controlledMacList.Count() == 1)
                {
                    // Exactly one camera has control: step left from its Order, wrapping around as
                    // FindLeftOrder does.
                    var currentOrder = selectedGroupList.Single(c => c.DoesControl).Order;
                    var leftOrder = FindLeftOrder(currentOrder, selectedGroupList, outOfControlList);
                    // PTZの停止を送信
                    SendPtzStopRequest(store.GetState().ApplicationState.PtzControlStatus.Entity, controlledMacList, false, next);
                    // The PTZ stop above goes to the camera holding control before selection moves
                    // away from it; isClearAllSelection is false, so no PtzStopRequestSentAction
                    // is dispatched.
                    next.Invoke(CreateControlCameraSelectionChangedAction(leftOrder, store));
                }
                else
                {
                    // Several cameras have control: control collapses to the lowest-order one.
                    // Example: controlled orders 2, 4 and 6 give minOrder 2, and the stop is sent
                    // to the cameras at 4 and 6.
                    var selectedList = selectedGroupList.Where(c => c.DoesControl && c.Order != -1).ToList();
                    var minOrder = FindMinimumOrder(selectedList, outOfControlList);

                    // PTZの停止を送信
                    var targetList = selectedGroupList.Where(c => c.Order != minOrder).Where(c => c.DoesControl).Select(c => c.MacAddress); ;
                    // Stop goes out before the selection change is dispatched, only to controlled
                    // cameras other than the one keeping control.
                    SendPtzStopRequest(store.GetState().ApplicationState.PtzControlStatus.Entity, targetList, false, next);

                    next.Invoke(CreateControlCameraSelectionChangedAction(minOrder, store));
                }
            }
        }

        /// <summary>
        /// Mirror of ExecuteJoystickLeftCameraSelectOperation: with nothing controlled it starts
        /// from the lowest order, with one controlled it steps right, and with several it keeps
        /// only the highest-order controlled camera.
        /// </summary>
        private void ExecuteJoystickRightCameraSelectOperation(IStore<State> store, Dispatcher next)
        {
            var selectedGroupList = store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList;
            var selectedMacList = ExtractSelectedMacAddresses(store);
            var controlledMacList = ExtractControlledMacAddresses(store);
            //マルチ画面でカメラが表示されていない状態
            var outOfControlList = store.GetState().ApplicationState.CameraList.Entity.Where(c => c.State != CameraState.Connectable || !c.IsControlEnabled);

            // No selected camera means no action.
            if (selectedMacList.Count() == 0)
            {
                return;
            }

            if (selectedMacList.Count() == 1)
            {
                if (controlledMacList.Count() == 0)
                {
                    var selectedCamera = selectedGroupList.Single(c => c.Order != -1);
                    if (!outOfControlList.Any(outOfControlList => outOfControlList.MacAddress == selectedCamera.MacAddress))
                    {
                        //カメラが表示されていない状態でなければ、カメラを切り替える
                        next.Invoke(CreateControlCameraSelectionChangedAction(selectedCamera.Order, store));
                    }
                }
            }
            else
            {
                if (controlledMacList.Count() == 0)
                {
                    var selectedList = selectedGroupList.Where(c => c.Order != -1).ToList();
                    // Several selected and none controlled: the right move starts from the lowest
                    // order.
                    var order = FindMinimumOrder(selectedList, outOfControlList);
                    next.Invoke(CreateControlCameraSelectionChangedAction(order, store));
                }
                else if (controlledMacList.Count() == 1)
                {
                    // Exactly one entry in the selected group must have DoesControl, or Single
                    // throws.
                    var currentOrder = store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Single(c => c.DoesControl).Order;
                    var rightOrder = FindRightOrder(currentOrder, selectedGroupList, outOfControlList);
                    // PTZの停止を送信
                    SendPtzStopRequest(store.GetState().ApplicationState.PtzControlStatus.Entity, controlledMacList, false, next);
                    next.Invoke(CreateControlCameraSelectionChangedAction(rightOrder, store));
                }
                else
                {
                    var selectedList = selectedGroupList.Where(c => c.DoesControl && c.Order != -1).ToList();
                    // Example: controlled orders 2, 4 and 6 give maxOrder 6; stop is sent to the
                    // cameras at 2 and 4.
                    var maxOrder = FindMaximumOrder(selectedList, outOfControlList);

                    // PTZの停止を送信
                    var targetList = selectedGroupList.Where(c => c.Order != maxOrder).Where(c => c.DoesControl).Select(c => c.MacAddress); ;
                    SendPtzStopRequest(store.GetState().ApplicationState.PtzControlStatus.Entity, targetList, false, next);

                    next.Invoke(CreateControlCameraSelectionChangedAction(maxOrder, store));
                }
            }
        }

        /// <summary>
        /// Sends CallPreset for the preset number in the action to every camera that has it
        /// registered. Cameras that can also run a shot are moved into a separate list, so each
        /// camera gets one command: either a shot-style call or a plain CallPreset.
        /// </summary>
        private void SendCallPresetRequest(IStore<State> store, PresetClickedAction prc)
        {
            var canExecuteList = new List<string>();
            var canExecuteListWithShot = new List<string>();
            // A camera is added once for every registered entry of its preset list that matches
            // the number.
            prc.PresetInfo.ToList().ForEach(c =>
            {
                c.Value.ForEach(p =>
                {
                    if (p.PresetNumber == prc.Number && p.DoesRegistered)
                    {
                        canExecuteList.Add(c.Key);
                    }
                });
            });
            // Removing the key here keeps a shot camera from also receiving the plain CallPreset
            // at the end.
            prc.ShotExecuteList.ToList().ForEach(c =>
            {
                if (c.Value.CanShotExecute && canExecuteList.Contains(c.Key))
                {
                    canExecuteListWithShot.Add(c.Key);
                    canExecuteList.Remove(c.Key);
                }
            });

            //shotを再生
            if (canExecuteListWithShot.Count() > 0)
            {
                var appState = store.GetState();
                //CallPresetの実行パターンが、速度指定の時
                if (prc.PresetSpeedMode == PresetActive.On)
                {
                    // Speed mode on and shot mode Speed: each camera is called with speed using
                    // its own ShotValue from ShotExecuteList.
                    if (appState.ApplicationState.ShotMode.Entity == PresetShotMode.Speed)
                    {
                        MacAddressesToProtocol(canExecuteListWithShot).ForEach(p =>
                        {
                            // The camera's stored freeze state is used only when exactly one
                            // camera in the selected group has control and its information entry
                            // exists and is not null; otherwise Run is sent.
                            var freezeState = appState.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).ToList().Count == 1 ?
                                appState.InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var cameraInformation) && cameraInformation != null ?
                                cameraInformation.PresetFreezeState.Entity : PresetFreezeStatus.Run : PresetFreezeStatus.Run;

                            // FirstOrDefault always finds the key here, because
                            // canExecuteListWithShot only holds keys taken from ShotExecuteList.
                            ExecuteCommand(
                                p, p.CreateCallPresetQueryWithSpeed(
                                    prc.Number.ToString(),
                                    prc.ShotExecuteList.FirstOrDefault(s => s.Key == p.MacAddress).Value.ShotValue.ToString(),
                                    freezeState
                                )
                            );
                        });
                    }
                    //CallPresetの実行パターンが、CallPresetと同時の時
                    else
                    {
                        // Speed mode on with any other shot mode: the ShotValue is sent as a time
                        // instead of a speed.
                        MacAddressesToProtocol(canExecuteListWithShot).ForEach(p =>
                        {
                            var freezeState = appState.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).ToList().Count == 1 ?
                                appState.InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var cameraInformation) && cameraInformation != null ?
                                cameraInformation.PresetFreezeState.Entity : PresetFreezeStatus.Run : PresetFreezeStatus.Run;

                            // Same freeze-state rule and ShotValue lookup as the speed branch, but
                            // with CreateCallPresetQueryWithTime.
                            ExecuteCommand(p, p.CreateCallPresetQueryWithTime(
                                    prc.Number.ToString(),
                                    prc.ShotExecuteList.FirstOrDefault(s => s.Key == p.MacAddress).Value.ShotValue.ToString(),
                                    freezeState
                                )
                            );
                        });
                    }
                }
                else
                {
                    // Speed mode off: the command depends on each camera's capabilities, checked
                    // in this order: saved PT speed, speed shot with MaximumSpeed, time shot with
                    // MinimumTime, else plain CallPreset.
                    MacAddressesToProtocol(canExecuteListWithShot).ForEach(p =>
                    {
                        // A camera with no entry in CameraInformationTable gets no command at all
                        // in this branch.
                        if (appState.InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var cameraInformation))
                        {
                            // Freeze state follows the same one-controlled-camera rule as above.
                            var freezeState = appState.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(i => i.DoesControl).ToList().Count == 1 ?
                                cameraInformation.PresetFreezeState.Entity : PresetFreezeStatus.Run;

                            if (cameraInformation.CanUsePresetPTSpeed.Entity)
                            {
                                ExecuteCommand(p,
                                   p.CreateCallPresetQueryWithSpeedSaved(
                                       prc.Number.ToString(),
                                       freezeState
                                   )
                                );
                            }
                            //CallPresetの実行パターンが、速度指定の時
                            else if (cameraInformation.CanUsePresetSpeedShot.Entity)
                            {
                                // Uses the camera's maximum shot speed as the speed value.
                                ExecuteCommand(p,
                                    p.CreateCallPresetQueryWithSpeed(
                                        prc.Number.ToString(),
                                        cameraInformation.ShotMinMax.Entity.MaximumSpeed.ToString(),
                                        freezeState
                                    )
                                );
                            }
                            //CallPresetの実行パターンが、CallPresetと同時の時
                            else if (cameraInformation.CanUsePresetTimeShot.Entity)
                            {
                                // Uses the camera's minimum shot time as the time value.
                                ExecuteCommand(
                                    p,
                                    p.CreateCallPresetQueryWithTime(
                                        prc.Number.ToString(),
                                        cameraInformation.ShotMinMax.Entity.MinimumTime.ToString(),
                                        freezeState
                                    )
                                );
                            }
                            else
                            {
                                ExecuteCommand(p, p.CreateCallPresetQuery(prc.Number.ToString()));
                            }
                        }
                    });
                }
            }

            //普通の写し方
            if ((canExecuteList.Count() > 0))
            {
                // Remaining cameras with the preset registered but no executable shot get a plain
                // CallPreset.
                MacAddressesToProtocol(canExecuteList).ForEach(p =>
                {
                    ExecuteCommand(p, p.CreateCallPresetQuery(prc.Number.ToString()));
                });
            }
        }

        /// <summary>
        /// Sends CallPresetStop to every MAC address in the action's target list; an empty list
        /// sends nothing.
        /// </summary>
        private void SendCallPresetStopRequest(IStore<State> store, PresetStopClickedAction psc)
        {
            //初期値はちゃんとリストを取得
            var targetList = new List<string>(psc.TargetList.ToList());
            if (targetList.Count() > 0)
            {
                MacAddressesToProtocol(targetList).ForEach(p =>
                {
                    ExecuteCommand(p, p.CreateCallPresetStopQuery());
                });
            }
        }

        /// <summary>
        /// Prepares trace Number on every camera that has that trace recorded.
        /// </summary>
        private void SendPrepareTraceRequest(IStore<State> store, PrepareTraceClickedAction ptc)
        {
            var canPrepareList = new List<string>();
            ptc.TraceInfo.ToList().ForEach(c =>
            {
                // Trace numbers are 1-based: Number 3 needs at least 3 slots and checks Trace[2].
                // The Count check runs first, so a number beyond the stored slots is skipped.
                if (c.Value.Trace.Count >= ptc.Number && c.Value.Trace[ptc.Number - 1].IsRecord)
                {
                    canPrepareList.Add(c.Key);
                }
            });

            //通常の写し方
            if (canPrepareList.Count > 0)
            {
                MacAddressesToProtocol(canPrepareList).ForEach(p =>
                {
                    ExecuteCommand(p, p.CreatePrepareTraceQuery(ptc.Number.ToString()));
                });
            }
        }

        /// <summary>
        /// Plays traces only on cameras whose trace state is Prepared, each one playing its own
        /// LastControledNumber rather than a number from the action.
        /// </summary>
        private void SendPlayTraceRequest(IStore<State> store, MultiplePlayTraceClickedAction mpt)
        {
            var controlledList = ExtractControlledMacAddresses(store);
            var canPlayList = new Dictionary<string, string>();
            mpt.TraceInfo.ToList().ForEach(c =>
            {
                if (c.Value.State == TraceState.Prepared)
                {
                    // Keys must be unique, since Dictionary.Add throws on a duplicate.
                    canPlayList.Add(c.Key, c.Value.LastControledNumber.ToString());
                }
            });

            //通常の写し方
            if (canPlayList.Count() > 0)
            {
                var info = canPlayList;
                MacAddressesToProtocol(canPlayList.Keys).ForEach(p =>
                {
                    // The number is looked up by each protocol's MacAddress, which has to match
                    // one of the dictionary keys.
                    ExecuteCommand(p, p.CreatePlayTraceQuery(info[p.MacAddress]));
                });
            }
        }

        /// <summary>
        /// Sends stop only for the axes the PTZ status marks as moving, by buttons or joystick: a
        /// pan/tilt stop and/or a zoom stop, both with speed 0.
        /// </summary>
        private void SendPtzStopRequest(PtzControlStatus ptzControlState, IEnumerable<string> targetList, bool isClearAllSelection, Dispatcher next)
        {
            var protocolList = MacAddressesToProtocol(targetList);
            if (ptzControlState.IsPanControl || ptzControlState.IsTiltControl || ptzControlState.IsJoystickPanControl || ptzControlState.IsJoystickTiltControl)
            {
                protocolList.ForEach(p =>
                    ExecuteCommand(p, p.CreateControlPtQuery(
                        new PtParameters()
                        {
                            PanParameter = PanParameter.Stop,
                            TiltParameter = TiltParameter.Stop
                        }, 0, PtSpeedControlMode.None)));
                // When both pan/tilt and zoom flags are set and isClearAllSelection is true,
                // PtzStopRequestSentAction is dispatched twice, once per branch.
                if (isClearAllSelection)
                {
                    next(new PtzStopRequestSentAction());
                }
            }
            if (ptzControlState.IsZoomControl || ptzControlState.IsJoystickZoomControl)
            {
                protocolList.ForEach(p => ExecuteCommand(p, p.CreateControlZoomQuery(ZoomParameter.Stop, 0)));
                if (isClearAllSelection)
                {
                    next(new PtzStopRequestSentAction());
                }
            }
        }

        /// <summary>
        /// 指定した時間後に停止命令を送る関数
        /// </summary>
        private async Task SendStopCommandAfterAFewMillisecondsAsync(List<CameraProtocol> protocols, IAction action)
        {
            // Fixed 100 ms wait. Pan/tilt and zoom then send the parameters carried by the action
            // with speed 0, focus sends an explicit stop query, and any other action type sends
            // nothing.
            await Task.Delay(100);

            if (action is PtButtonUpDownAction pbud)
            {
                protocols.ForEach(p => ExecuteCommand(p,
                        p.CreateControlPtQuery(pbud.Parameters, 0, PtSpeedControlMode.None)));
            }
            else if (action is ZoomButtonUpDownAction zbud)
            {
                protocols.ForEach(p => ExecuteCommand(p,
                        p.CreateControlZoomQuery(zbud.Parameter, 0)));
            }
            else if (action is FocusNearFarButtonUpAction)
            {
                protocols.ForEach(p => ExecuteCommand(p,
                        p.CreateControlFocusStopQuery()));
            }
        }

        /// <summary>
        /// 指定したゲイン量のリストを取得できるか
        /// </summary>
        private bool CanSelectGainList(Exposure exposure)
        {
            // True only when gain increment is supported, the current increment is Normal and the
            // gain list is supported; any other combination returns false.
            if (exposure.CanUseGainIncrement &&
                exposure.CurrentGainIncrement == Exposure.GainIncrement.Normal &&
                exposure.CanUseGainList)
            {
                return true;
            }
            return false;
        }
    }
}
