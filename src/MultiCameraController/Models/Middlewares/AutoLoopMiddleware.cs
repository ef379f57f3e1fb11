/*
 * Redux middleware that keeps one background polling loop per camera MAC address. Camera-control
 * selection actions start these loops, and a stop-information action cancels one. Each loop asks
 * the camera protocol for auto-loop config, then auto-loop info, about once a second. It posts the
 * results back to the synchronization context captured at construction, where they become store
 * actions. A lock-guarded table of cancellation sources allows at most one loop per MAC. A loop
 * removes its own entry when it ends, and DeleteToken cancels and removes an entry from outside.
 */
using System.Collections.Generic;
using Prism.Ioc;
using Redux;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.Models.APIs.v1;
using System.Threading.Tasks;
using System.Threading;
using System.Net;
using Prism.Events;
using System.Linq;
using System;
using NLog;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoLoopMiddleware
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        private readonly ICameraProtocolFactory _cameraProtocolFactory;

        // UIスレッド側から実行するためにキャプチャ
        private readonly SynchronizationContext? _context = SynchronizationContext.Current;
        /// <summary>
        /// Maps a MAC address to the cancellation source of its running loop; the mere presence of
        /// a key is what stops a second loop for that camera from starting.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _tokenTable = [];
        /// <summary>
        /// Guards every access to _tokenTable, which is touched both from dispatch and from the
        /// thread-pool loops.
        /// </summary>
        private readonly object _tokenLock = new();

        public AutoLoopMiddleware(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        /// <summary>
        /// Standard Redux middleware shape: given the next dispatcher, returns a dispatcher that
        /// inspects each action; polling starts are fire-and-forget, so dispatch never waits on
        /// network calls.
        /// </summary>
        public Func<Dispatcher, Dispatcher> FetchAutoLoop(IStore<State> store)
        {
            return next => action =>
            {
                if (action is SelectedCameraControlChangedAction selectedCameraControlChanged)
                {
                    // FetchAutoLoopAsync is async void and returns to the caller at its first
                    // await, so the action is forwarded without delay.
                    FetchAutoLoopAsync(store, next, selectedCameraControlChanged.MacAddress);
                    return next(action);
                }
                else if (action is ControlCameraSelectionChangedAction controlOperationChanged)
                {
                    // Forwarded first so the state read below already reflects the new control
                    // number.
                    next(action);

                    // Single throws unless exactly one group is selected; SingleOrDefault gives a
                    // null target when no camera has that Order, e.g. ChangeControlNumber 3 with
                    // cameras ordered 1 and 2 starts nothing.
                    var target = store.GetState().ApplicationState.GroupList.Entity.Single(c => c.IsSelected)
                        .GroupCameraList.SingleOrDefault(c => c.Order == controlOperationChanged.ChangeControlNumber)?.MacAddress;
                    if (target is not null)
                    {
                        var info = store.GetState().InformationState;
                        // Keeps the target only if it is marked DoesControl and has an entry in
                        // CameraInformationTable; ToList takes a snapshot before any loop starts.
                        foreach (string mac in store.GetState().ApplicationState.GroupList.Entity.Single(c => c.IsSelected)
                            .GroupCameraList.Where(c => c.DoesControl && c.MacAddress == target).Where(c => info.CameraInformationTable.ContainsKey(c.MacAddress)).Select(c => c.MacAddress).ToList())
                        {
                            FetchAutoLoopAsync(store, next, mac);
                        }
                    }

                    // Returns the action itself because next has already been called above.
                    return action;
                }
                else if (action is AllControlCameraSelectionSelectedAction allCameraChanged)
                {
                    next(action);

                    var info = store.GetState().InformationState;
                    // Starts a loop for every controlled camera with known information; cameras
                    // that already have a loop are skipped inside FetchAutoLoopAsync.
                    foreach (string mac in store.GetState().ApplicationState.GroupList.Entity.Single(c => c.IsSelected)
                        .GroupCameraList.Where(c => c.DoesControl).Where(c => info.CameraInformationTable.ContainsKey(c.MacAddress)).Select(c => c.MacAddress).ToList())
                    {
                        FetchAutoLoopAsync(store, next, mac);
                    }

                    return action;
                }
                else if (action is IStopInformationRequestAction stopInformationRequest)
                {
                    // Cancels before forwarding; the loop sees the flag at its next pass.
                    DeleteToken(stopInformationRequest.MacAddress);
                    return next(action);
                }
                else
                {
                    return next(action);
                }
            };
        }

        /// <summary>
        /// Invoked through Post, so both actions are dispatched on the captured context rather than
        /// the polling thread.
        /// </summary>
        public void ExtractConfigValues(CameraProtocol p, AutoLoopConfigRawValue values, Dispatcher next)
        {
            next(CreateLastUsedLoopNoUpdatedAction(p.MacAddress, values));
            next(CreateLoopNameListUpdatedAction(p.MacAddress, values));
        }

        /// <summary>
        /// When ProfileRunnable is null no runnable list is dispatched; int.Parse throws on a
        /// non-numeric No, and Runnable must equal "true" exactly, so "True" yields false.
        /// </summary>
        public void ExtractInfoValues(CameraProtocol p, AutoLoopInfoRawValue values, Dispatcher next)
        {
            next(CreateExecuteStatusUpdatedAction(p.MacAddress, values));
            next(CreateExecuteLoopNoUpdatedAction(p.MacAddress, values));
            next(CreateExecuteModeUpdatedAction(p.MacAddress, values));

            if (values.ProfileRunnable is not null)
            {
                var tmp = new List<AutoLoopRunnable>();
                foreach (var v in values.ProfileRunnable)
                {
                    var r = new AutoLoopRunnable
                    {
                        Number = int.Parse(v.No),
                        IsExecutable = v.Runnable == "true" ? true : false
                    };
                    tmp.Add(r);
                }

                next(new RunnableListUpdatedAction { MacAddress = p.MacAddress, Runnable = tmp });
            }

        }

        /// <summary>
        /// Registration happens under the lock before the first await, so concurrent calls for the
        /// same MAC start only one loop and the others return at once.
        /// </summary>
        private async void FetchAutoLoopAsync(IStore<State> store, Dispatcher next, string macAddress)
        {

            // The same instance is stored in the table and later compared against on exit, which
            // is how a loop recognises its own entry.
            var source = new CancellationTokenSource();
            var token = source.Token;
            lock (_tokenLock)
            {
                if (_tokenTable.ContainsKey(macAddress))
                {
                    return;
                }
                else
                {
                    _tokenTable[macAddress] = source;
                }
            }

            // Null-conditional access, so a missing protocol logs an empty host instead of
            // throwing.
            Logger.Info(_cameraProtocolFactory.GetCameraProtocol(macAddress)?.Host + ", Start info polling.");

            try
            {
                // The token passed here only stops the task from starting if it is already
                // cancelled; later cancellation is seen by the check at the top of the loop, which
                // exits with a return.
                await Task.Run(async () =>
                {
                    while (true)
                    {
                        // Ends the loop when it has been cancelled or the camera's protocol no
                        // longer exists, reporting a failure either way.
                        if (token.IsCancellationRequested || !_cameraProtocolFactory.ExistsCameraProtocol(macAddress))
                        {
                            // remove token
                            lock (_tokenLock)
                            {
                                // Removes the entry only if it still holds this loop's source, so
                                // a newer loop registered for the same MAC after DeleteToken is
                                // not unregistered by this older one.
                                if (_tokenTable.TryGetValue(macAddress, out var owner) && owner == source)
                                {
                                    _tokenTable.Remove(macAddress);
                                }
                            }

                            // next is called through the captured context instead of directly from
                            // the pool thread.
                            _context.Post(_ =>
                            {
                                next(new FailedFetchAutoLoopAction { MacAddress = macAddress });
                            }, null);

                            return;
                        }

                        var p = _cameraProtocolFactory.GetCameraProtocol(macAddress);
                        // The protocol can disappear between ExistsCameraProtocol and
                        // GetCameraProtocol, so the null case ends the loop the same way.
                        if (p is null)
                        {
                            // remove token
                            lock (_tokenLock)
                            {
                                if (_tokenTable.TryGetValue(macAddress, out var owner) && owner == source)
                                {
                                    _tokenTable.Remove(macAddress);
                                }
                            }

                            _context.Post(_ =>
                            {
                                next(new FailedFetchAutoLoopAction { MacAddress = macAddress });
                            }, null);

                            return;
                        }

                        // EntityにAttachするとこの値が書き換えられてしまうため
                        if (CopyHelper.DeepCopy(store.GetState().ApplicationState.GroupList.Entity).Single(g => g.IsSelected).GroupCameraList.SingleOrDefault(c => c.MacAddress == macAddress)?.DoesControl == false)
                        {
                            // A camera in the selected group with DoesControl false is not
                            // queried, only rechecked each second; a camera absent from the group
                            // yields null, which is not false, so it is still polled.
                            await Task.Delay(1000);
                            continue;
                        }

                        // Config is fetched first, and info is only requested in a pass where
                        // config succeeded.
                        var configResult = await p.GetAutoLoopConfig();

                        if (configResult.IsSuccess)
                        {
                            // The success action and the extracted values are posted separately;
                            // the closures capture p and configResult, so extraction runs later on
                            // the context thread.
                            _context.Post(_ =>
                            {
                                next(new SuccessedFetchAutoLoopAction { MacAddress = macAddress });
                            }, null);

                            _context.Post(_ =>
                            {
                                ExtractConfigValues(p, configResult.Values, next);
                            }, null);
                        }
                        else if (configResult.StatusCode == HttpStatusCode.NotFound)
                        {
                            // remove token
                            lock (_tokenLock)
                            {
                                // NotFound ends the loop for good, while any other failure keeps
                                // polling.
                                if (_tokenTable.TryGetValue(macAddress, out var owner) && owner == source)
                                {
                                    _tokenTable.Remove(macAddress);
                                }
                            }

                            _context.Post(_ =>
                            {
                                next(new FailedFetchAutoLoopAction { MacAddress = macAddress });
                            }, null);

                            return;
                        }
                        else
                        {
                            // Retry
                            _context.Post(_ =>
                            {
                                // Any other failure reports a failure, waits one second and
                                // restarts the pass from the config request.
                                next(new FailedFetchAutoLoopAction { MacAddress = macAddress });
                            }, null);
                            await Task.Delay(1000);
                            continue;
                        }

                        // Reached only after config succeeded in this same pass.
                        var infoResult = await p.GetAutoLoopInfo();

                        if (infoResult.IsSuccess)
                        {
                            _context.Post(_ =>
                            {
                                ExtractInfoValues(p, infoResult.Values, next);
                            }, null);
                        }
                        else if (infoResult.StatusCode == HttpStatusCode.NotFound)
                        {
                            // remove token
                            lock (_tokenLock)
                            {
                                // Same ownership check as above, so only this loop's own entry is
                                // removed.
                                if (_tokenTable.TryGetValue(macAddress, out var owner) && owner == source)
                                {
                                    _tokenTable.Remove(macAddress);
                                }
                            }

                            _context.Post(_ =>
                            {
                                next(new FailedFetchAutoLoopAction { MacAddress = macAddress });
                            }, null);

                            return;
                        }
                        else
                        {
                            // Retry
                            _context.Post(_ =>
                            {
                                next(new FailedFetchAutoLoopAction { MacAddress = macAddress });
                            }, null);
                            // Retries after a one-second wait, starting again from config.
                            await Task.Delay(1000);
                            continue;
                        }

                        // Sets the polling interval: after a full successful pass each camera is
                        // queried again about one second later, plus request time.
                        await Task.Delay(1000);
                    }
                }, token);
            }
            catch (OperationCanceledException ex)
            {

                // Written to the console, not to the NLog logger.
                Console.WriteLine("OperationCanceledException thrown with message: " + ex.Message);
            }
            finally
            {
                // Disposed once the loop finishes by any path; DeleteToken may already have
                // removed it from the table.
                source.Dispose();
            }
        }

        /// <summary>
        /// Cancels and forgets the loop for mac, and does nothing for an unknown key; it only sets
        /// the flag, and the loop stops at its next check, up to about one delay later.
        /// </summary>
        private void DeleteToken(string mac)
        {
            lock (_tokenLock)
            {
                if (_tokenTable.ContainsKey(mac))
                {
                    Logger.Info("Stop fetch metadata, " + mac);
                    _tokenTable[mac].Cancel();
                    _tokenTable.Remove(mac);
                }
            }
        }

        /// <summary>
        /// Adds one to the parsed value, so "0" becomes 1; int.Parse throws on null or non-numeric
        /// text.
        /// </summary>
        private LastUsedLoopNoUpdatedAction CreateLastUsedLoopNoUpdatedAction(string target, AutoLoopConfigRawValue values)
        {
            return new LastUsedLoopNoUpdatedAction
            {
                MacAddress = target,
                Number = int.Parse(values.LastUsedLoopNo) + 1
            };
        }

        /// <summary>
        /// Keys are always 1 to 5, whatever the camera sent; missing names stay null.
        /// </summary>
        private LoopNameListUpdatedAction CreateLoopNameListUpdatedAction(string target, AutoLoopConfigRawValue values)
        {
            return new LoopNameListUpdatedAction
            {
                MacAddress = target,
                LoopNameList = new Dictionary<int, string>
                {
                    {1, values.L1LoopName},
                    {2, values.L2LoopName},
                    {3, values.L3LoopName},
                    {4, values.L4LoopName},
                    {5, values.L5LoopName}
                }
            };
        }

        /// <summary>
        /// Any status text other than the four known values becomes Error.
        /// </summary>
        private ExecuteStatusUpdatedAction CreateExecuteStatusUpdatedAction(string target, AutoLoopInfoRawValue values)
        {
            return new ExecuteStatusUpdatedAction { MacAddress = target, Status = ConvertStringToAutoLoopExecuteState(values.ExecStatus) };
        }

        private ExecuteModeUpdatedAction CreateExecuteModeUpdatedAction(string target, AutoLoopInfoRawValue values)
        {
            return new ExecuteModeUpdatedAction { MacAddress = target, Mode = ConvertStringToAutoLoopExecuteMode(values.ExecMode) };
        }

        /// <summary>
        /// Convert input into AutoLoopExecuteState
        /// </summary>
        /// <param name="input">execution state</param>
        /// <returns>AutoLoopExecuteState</returns>
        private AutoLoopExecuteState ConvertStringToAutoLoopExecuteState(string input) => input switch
        {
            "Idle" => AutoLoopExecuteState.Idle,
            "Running" => AutoLoopExecuteState.Running,
            "Stop" => AutoLoopExecuteState.Stop,
            "Stopping" => AutoLoopExecuteState.Stopping,
            _ => AutoLoopExecuteState.Error,
        };

        /// <summary>
        /// Unknown mode text falls back to Loop, just as "Loop" does.
        /// </summary>
        private AutoLoopExecuteMode ConvertStringToAutoLoopExecuteMode(string input) => input switch
        {
            "Loop" => AutoLoopExecuteMode.Loop,
            "Route" => AutoLoopExecuteMode.Route,
            _ => AutoLoopExecuteMode.Loop,
        };

        /// <summary>
        /// Exact string match, so " 1" or "01" give 0.
        /// </summary>
        private ExecuteLoopNoUpdatedAction CreateExecuteLoopNoUpdatedAction(string target, AutoLoopInfoRawValue values)
        {
            return new ExecuteLoopNoUpdatedAction { MacAddress = target, ExecuteLoopNo = ConvertStringToIntForLoopNo(values.ExecLoopNo) };
        }

        /// <summary>
        /// Convert input into loop number
        /// </summary>
        /// <param name="input">loop number</param>
        /// <returns>loop number, 0 if unknown</returns>
        private int ConvertStringToIntForLoopNo(string input) => input switch
        {
            "1" => 1,
            "2" => 2,
            "3" => 3,
            "4" => 4,
            "5" => 5,
            _ => 0,
        };
    }
}
