/*
 * Redux middleware that starts, watches and stops live image fetching for each camera, keyed by
 * MAC address. The public FetchImage builds the middleware. On image-initialized actions it
 * forwards the action and then calls StartFetchingImage, which registers a CancellationTokenSource
 * in _tokenTable and probes the camera state. From there it either reports a standby or
 * disconnected state, or opens a video session and calls the private FetchImage; that method
 * starts the stream callback and the ConnectStatePolling loop, both sharing one token. While the
 * loop runs, its MAC sits in _standbyPolongTable, and the edit and import handlers cancel tokens
 * and then spin until those entries disappear. Actions raised on background threads are posted
 * through the SynchronizationContext captured at construction.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using NLog;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace MultiCameraController.Models.Middlewares
{
    public class VideoMiddleware
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly ICameraProtocolFactory _cameraProtocolFactory;
        /// <summary>
        /// Captured on the thread that constructs the middleware; each _context.Post below runs its
        /// dispatch back on that context instead of on a pool thread.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current!;
        /// <summary>
        /// Holds one CancellationTokenSource per MAC while a fetch is active. A present key blocks
        /// a second StartFetchingImage for the same MAC and gates ImageFetchedAction dispatch.
        /// Removing the key lets a later init action start over.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _tokenTable = new();
        private readonly object _tokenLock = new();
        /// <summary>
        /// Holds the MACs whose ConnectStatePolling task is running. The task adds its MAC on start
        /// and removes it before each return, and the edit and import paths spin on this list to
        /// wait for the task to finish.
        /// </summary>
        private readonly List<string> _standbyPolongTable = new();
        private readonly object _standbyPolongTableLock = new();

        public VideoMiddleware(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        #region ImageFetch
        /// <summary>
        /// Returns the middleware in Redux form: given the downstream dispatcher next, it yields
        /// the dispatcher that inspects each action. The result of next is returned for
        /// pass-through cases, while the init cases return the original action.
        /// </summary>
        public Func<Dispatcher, Dispatcher> FetchImage(IStore<State> store)
        {
            return next =>
            {
                return action =>
                {
                    var cameraList = store.GetState().VideoState.ImageList.Entity;

                    switch (action)
                    {
                        // A single camera was initialized. The action is forwarded first, so the
                        // reducer has recorded the camera before fetching for it begins.
                        case IImageInitializedAction init:
                            {
                                next.Invoke(action);

                                StartFetchingImage(next, init.MacAddress);

                                break;
                            }
                        // Bulk initialization starts one fetch per listed MAC. A MAC that already
                        // has a token entry is skipped inside StartFetchingImage, so duplicates in
                        // the list start only one fetch.
                        case ImageListInitializedAction init:
                            {
                                next.Invoke(action);

                                foreach (var macAddress in init.MacAddresses)
                                {
                                    StartFetchingImage(next, macAddress);
                                }

                                break;
                            }
                        // Fetching is stopped before the import reaches the reducer, and only when
                        // the camera list itself is imported. StopFecthImage returns only after
                        // each listed camera's polling task has left _standbyPolongTable.
                        case ImportButtonClickedAction import:
                            {
                                if (import.DoesImportCameraList)
                                {
                                    StopFecthImage(store);
                                }

                                return next.Invoke(action);
                            }
                        // Cancels the edited camera's fetch before the edit is forwarded. The
                        // order matters: the reducer sees the edit only after the old polling loop
                        // has closed its session and exited.
                        case EditedCameraInfomationAction editedMacAddress:
                            {
                                lock (_tokenLock)
                                {
                                    if (_tokenTable.ContainsKey(editedMacAddress.MacAddress))
                                        _tokenTable[editedMacAddress.MacAddress].Cancel();
                                }

                                // Busy-waits with no delay, taking the lock only for each check,
                                // so the polling task can take it to remove its entry. If no
                                // polling task is registered for this MAC, the first check exits.
                                while (true)
                                {
                                    lock (_standbyPolongTableLock)
                                    {
                                        if (!_standbyPolongTable.Contains(editedMacAddress.MacAddress))
                                        {
                                            break;
                                        }
                                    }
                                }

                                return next.Invoke(action);
                            }
                        default:
                            {
                                return next.Invoke(action);
                            }
                    }

                    // Reached only by the two init cases, which break out of the switch instead of
                    // returning next's result.
                    return action;
                };
            };
        }

        /// <summary>
        /// Starts the streaming side of a fetch and then the polling loop, both tied to the same
        /// token. A protocol that has vanished since StartFetchingImage produces a posted
        /// disconnect and nothing else.
        /// </summary>
        private void FetchImage(Dispatcher next, string macAddress, CancellationToken token)
        {
            var protocol = _cameraProtocolFactory.GetCameraProtocol(macAddress);

            if (protocol is null)
            {
                _context.Post(_ =>
                {
                    next(new CameraDisconnectedAction { MacAddress = macAddress });
                }, null);
                return;
            }

            // The stream callback dispatches each good frame directly on the callback's thread,
            // not through _context, and only while the MAC still has a token entry. A failure that
            // was not caused by cancellation cancels the token, and the polling loop then takes
            // its cancellation exit on its next pass.
            protocol.FetchVideoStream((isSuccess, image, isStandby) =>
            {
                if (!token.IsCancellationRequested && isSuccess)
                {
                    if (_tokenTable.ContainsKey(macAddress))
                        next(new ImageFetchedAction { MacAddress = macAddress, Image = image });
                }
                else if (!token.IsCancellationRequested)
                {
                    lock (_tokenLock)
                    {
                        if (_tokenTable.ContainsKey(macAddress))
                            _tokenTable[macAddress].Cancel();
                    }
                }
            }, token);

            ConnectStatePolling(next, macAddress, token);
        }

        /// <summary>
        /// Runs as async void, so callers are not blocked and exceptions are not returned to them.
        /// The token entry is claimed under the lock before any awaits, which makes a second
        /// concurrent start for the same MAC return at once.
        /// </summary>
        private async void StartFetchingImage(Dispatcher next, string macAddress)
        {
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;
            lock (_tokenLock)
            {
                if (_tokenTable.ContainsKey(macAddress))
                {
                    return;
                }

                _tokenTable[macAddress] = tokenSource;
            }

            // No protocol for this MAC: a disconnect is posted and the just-claimed entry is
            // released, so a later init can try again.
            var protocol = _cameraProtocolFactory.GetCameraProtocol(macAddress);

            if (protocol is null)
            {
                _context.Post(_ =>
                {
                    next(new CameraDisconnectedAction { MacAddress = macAddress });
                }, null);

                lock (_tokenLock)
                {
                    if (_tokenTable.ContainsKey(macAddress))
                    {
                        _tokenTable[macAddress].Cancel();
                        _tokenTable[macAddress].Dispose();
                        _tokenTable.Remove(macAddress);
                    }
                }

                return;
            }

            // A second lookup for the same MAC is compared by Host with the first. When the two
            // differ, the attempt is logged, its token entry is removed and no action is
            // dispatched.
            var checkForClone = _cameraProtocolFactory.GetCameraProtocol(macAddress);
            if (checkForClone is not null && checkForClone.Host != protocol.Host)
            {
                Logger.Debug($"fetch failed: {macAddress}{protocol.Host}, Connected by another host{checkForClone.Host}");
                lock (_tokenLock)
                {
                    if (_tokenTable.ContainsKey(macAddress))
                    {
                        _tokenTable[macAddress].Cancel();
                        _tokenTable[macAddress].Dispose();
                        _tokenTable.Remove(macAddress);
                    }
                }
                return;
            }

            // Camera State
            var retryCount = 0;
            var cameraState = new GetCameraStateResult(CameraState.Unconnectable, false);
            while (retryCount < 3)
            {
                cameraState = await protocol.GetCameraState();
                if (cameraState.CameraState == CameraState.Connectable)
                    break;

                await Task.Delay(1000);
                retryCount++;
            }

            // The control-enabled flag from the last probe is posted whatever state follows,
            // including Unconnectable.
            _context.Post(_ =>
            {
                next(new IsControlEnabledConfirmedAction { MacAddress = macAddress, IsControlEnabled = cameraState.IsControlEnabled });
            }, null);

            // Still unconnectable after the retries: a disconnect is reported and the token entry
            // released.
            if (cameraState.CameraState == CameraState.Unconnectable)
            {
                _context.Post(_ =>
                {
                    next(new CameraDisconnectedAction { MacAddress = macAddress });
                }, null);

                lock (_tokenLock)
                {
                    if (_tokenTable.ContainsKey(macAddress))
                    {
                        _tokenTable[macAddress].Cancel();
                        _tokenTable[macAddress].Dispose();
                        _tokenTable.Remove(macAddress);
                    }
                }
            }
            else if (cameraState.CameraState == CameraState.Standby)
            {
                await protocol.CloseSession();
                await protocol.OpenVideoLessSession();

                _context.Post(_ =>
                {
                    next(new FetchStateConfirmedAction { MacAddress = macAddress, State = FetchState.Standby });
                }, null);

                lock (_tokenLock)
                {
                    if (_tokenTable.ContainsKey(macAddress))
                    {
                        _tokenTable[macAddress].Cancel();
                        _tokenTable[macAddress].Dispose();
                        _tokenTable.Remove(macAddress);
                    }
                }
            }
            else if (cameraState.CameraState == CameraState.SwitchStandby)
            {
                await protocol.CloseSession();
                await protocol.OpenVideoLessSession();

                _context.Post(_ =>
                {
                    next(new FetchStateConfirmedAction { MacAddress = macAddress, State = FetchState.SwitchStandby });
                }, null);

                lock (_tokenLock)
                {
                    if (_tokenTable.ContainsKey(macAddress))
                    {
                        _tokenTable[macAddress].Cancel();
                        _tokenTable[macAddress].Dispose();
                        _tokenTable.Remove(macAddress);
                    }
                }
            }
            else if (cameraState.CameraState == CameraState.SwitchIdle)
            {
                await protocol.CloseSession();
                await protocol.OpenVideoLessSession();

                _context.Post(_ =>
                {
                    next(new FetchStateConfirmedAction { MacAddress = macAddress, State = FetchState.SwitchIdle });
                }, null);

                lock (_tokenLock)
                {
                    if (_tokenTable.ContainsKey(macAddress))
                    {
                        _tokenTable[macAddress].Cancel();
                        _tokenTable[macAddress].Dispose();
                        _tokenTable.Remove(macAddress);
                    }
                }
            }
            else
            {
                await protocol.CloseSession();
                await protocol.OpenSession();

                FetchImage(next, macAddress, token);
            }
        }

        /// <summary>
        /// Runs the per-camera watch loop on a pool thread. Each round re-resolves the protocol,
        /// checks for cancellation, requests one image on a session the loop opened itself, and
        /// then sorts the result into continue, standby-type exit or disconnect exit. Because the
        /// token is passed to Task.Run, a token cancelled before the task starts means the loop
        /// never runs and never adds its MAC.
        /// </summary>
        private void ConnectStatePolling(Dispatcher next, string macAddress, CancellationToken token)
        {
            Task.Run(async () =>
            {
                // Counts connection resets in a row. The first is logged and retried at once, and
                // a second consecutive one ends the loop as a disconnect. The count is cleared
                // after each successful round. Example: reset, reset gives a disconnect, while
                // reset, image, reset keeps polling.
                var socketErrorConnectionResetCount = 0;
                // An empty string means this loop has not opened its own session yet; it decides
                // whether IndividualCloseSession is called on exit.
                var session = string.Empty;
                lock (_standbyPolongTableLock)
                {
                    _standbyPolongTable.Add(macAddress);
                }

                while (true)
                {
                    var protocol = _cameraProtocolFactory.GetCameraProtocol(macAddress);
                    // The protocol has disappeared: a disconnect is posted, the token is
                    // cancelled, disposed and removed, and the loop leaves the polling table.
                    if (protocol is null)
                    {
                        _context.Post(_ =>
                        {
                            next(new CameraDisconnectedAction { MacAddress = macAddress });
                        }, null);

                        if (_tokenTable.ContainsKey(macAddress))
                        {
                            lock (_tokenLock)
                            {
                                _tokenTable[macAddress].Cancel();
                                _tokenTable[macAddress].Dispose();
                                _tokenTable.Remove(macAddress);
                            }
                        }

                        lock (_standbyPolongTableLock)
                        {
                            _standbyPolongTable.Remove(macAddress);
                        }
                        return;
                    }


                    // Cancelled from outside, by an edit, an import or a stream failure. Only the
                    // table entry is removed here. The loop's own session is closed if it was
                    // opened, and removing the MAC from the polling table releases any spin-wait
                    // on it.
                    if (token.IsCancellationRequested)
                    {
                        lock (_tokenLock)
                        {
                            if (_tokenTable.ContainsKey(macAddress))
                            {
                                _tokenTable.Remove(macAddress);
                            }
                        }


                        if (session != string.Empty)
                        {
                            protocol.IndividualCloseSession(session);
                        }

                        lock (_standbyPolongTableLock)
                        {
                            _standbyPolongTable.Remove(macAddress);
                        }
                        return;
                    }

                    // The session is opened on the first pass and reused afterwards; .Result
                    // blocks this pool thread until the open completes.
                    if (session == string.Empty)
                    {
                        session = protocol.GetOpenSession().Result;
                    }


                    var result = await protocol.SpecifySessionFetchImage(session);

                    if (result.IsSocketErrorConnectionReset == true)
                    {
                        LogManager.GetCurrentClassLogger().Error($"SocketError.ConnectionReset occured!!!!!! retryCount={socketErrorConnectionResetCount}");
                        if (socketErrorConnectionResetCount > 0)
                        {
                            _context.Post(_ =>
                            {
                                next(new CameraDisconnectedAction { MacAddress = macAddress });
                            }, null);

                            if (_tokenTable.ContainsKey(macAddress))
                            {
                                lock (_tokenLock)
                                {
                                    _tokenTable[macAddress].Cancel();
                                    _tokenTable[macAddress].Dispose();
                                    _tokenTable.Remove(macAddress);
                                }
                            }

                            if (session != string.Empty)
                            {
                                protocol.IndividualCloseSession(session);
                            }

                            lock (_standbyPolongTableLock)
                            {
                                _standbyPolongTable.Remove(macAddress);
                            }

                            LogManager.GetCurrentClassLogger().Error($"SocketError.ConnectionReset occured!!!!!! return");
                            return;
                        }
                        else
                        {
                            socketErrorConnectionResetCount++;
                            LogManager.GetCurrentClassLogger().Error($"SocketError.ConnectionReset occured!!!!!! continue");
                        }
                    }
                    else
                    {
                        // An unsuccessful fetch that is not a reset counts as a disconnect and
                        // ends the loop after cleanup.
                        if (!result.IsSuccess)
                        {
                            _context.Post(_ =>
                            {
                                next(new CameraDisconnectedAction { MacAddress = macAddress });
                            }, null);

                            if (_tokenTable.ContainsKey(macAddress))
                            {
                                lock (_tokenLock)
                                {
                                    _tokenTable[macAddress].Cancel();
                                    _tokenTable[macAddress].Dispose();
                                    _tokenTable.Remove(macAddress);
                                }
                            }

                            if (session != string.Empty)
                            {
                                protocol.IndividualCloseSession(session);
                            }

                            lock (_standbyPolongTableLock)
                            {
                                _standbyPolongTable.Remove(macAddress);
                            }
                            return;
                        }
                        else
                        {
                            // The response headers are checked in order: SwitchStandby, then
                            // Standby, then SwitchIdle. The first match moves the protocol to a
                            // video-less session, reports that FetchState, releases the token and
                            // ends the loop.
                            if (protocol.ContainSwitchStandbyHeader(result))
                            {
                                await protocol.CloseSession();
                                await protocol.OpenVideoLessSession();

                                _context.Post(_ =>
                                {
                                    next(new FetchStateConfirmedAction { MacAddress = macAddress, State = FetchState.SwitchStandby });
                                }, null);

                                if (_tokenTable.ContainsKey(macAddress))
                                {
                                    lock (_tokenLock)
                                    {
                                        _tokenTable[macAddress].Cancel();
                                        _tokenTable[macAddress].Dispose();
                                        _tokenTable.Remove(macAddress);
                                    }
                                }

                                if (session != string.Empty)
                                {
                                    protocol.IndividualCloseSession(session);
                                }

                                lock (_standbyPolongTableLock)
                                {
                                    _standbyPolongTable.Remove(macAddress);
                                }
                                return;
                            }
                            else if (protocol.ContainStandbyHeader(result))
                            {
                                await protocol.CloseSession();
                                await protocol.OpenVideoLessSession();

                                _context.Post(_ =>
                                {
                                    next(new FetchStateConfirmedAction { MacAddress = macAddress, State = FetchState.Standby });
                                }, null);

                                if (_tokenTable.ContainsKey(macAddress))
                                {
                                    lock (_tokenLock)
                                    {
                                        _tokenTable[macAddress].Cancel();
                                        _tokenTable[macAddress].Dispose();
                                        _tokenTable.Remove(macAddress);
                                    }
                                }

                                if (session != string.Empty)
                                {
                                    protocol.IndividualCloseSession(session);
                                }

                                lock (_standbyPolongTableLock)
                                {
                                    _standbyPolongTable.Remove(macAddress);
                                }
                                return;
                            }
                            else if (protocol.ContainSwitchIdleHeader(result))
                            {
                                await protocol.CloseSession();
                                await protocol.OpenVideoLessSession();

                                _context.Post(_ =>
                                {
                                    next(new FetchStateConfirmedAction { MacAddress = macAddress, State = FetchState.SwitchIdle });
                                }, null);

                                if (_tokenTable.ContainsKey(macAddress))
                                {
                                    lock (_tokenLock)
                                    {
                                        _tokenTable[macAddress].Cancel();
                                        _tokenTable[macAddress].Dispose();
                                        _tokenTable.Remove(macAddress);
                                    }
                                }

                                if (session != string.Empty)
                                {
                                    protocol.IndividualCloseSession(session);
                                }

                                lock (_standbyPolongTableLock)
                                {
                                    _standbyPolongTable.Remove(macAddress);
                                }
                                return;
                            }
                            else if (protocol.ContainUnknownConnectionIdErrorHeader(result) && string.IsNullOrEmpty(protocol.GetSessionId()))
                            {
                                Logger.Debug("SessionClosed: " + macAddress + ", status=501");
                            }
                            else if (protocol.ContainErrorHeader(result))
                            {
                                Logger.Debug("wvhttp: " + macAddress + ", status=" + result.GetHeaders("livescope-status").FirstOrDefault());
                                _context.Post(_ =>
                                {
                                    next(new CameraDisconnectedAction { MacAddress = macAddress });
                                }, null);

                                if (_tokenTable.ContainsKey(macAddress))
                                {
                                    lock (_tokenLock)
                                    {
                                        _tokenTable[macAddress].Cancel();
                                        _tokenTable[macAddress].Dispose();
                                        _tokenTable.Remove(macAddress);

                                    }
                                }

                                if (session != string.Empty)
                                {
                                    protocol.IndividualCloseSession(session);
                                }

                                lock (_standbyPolongTableLock)
                                {
                                    _standbyPolongTable.Remove(macAddress);
                                }
                                return;
                            }
                            else
                            {
                                // A plain image response: the body is read and discarded, so the
                                // round only checks that the image can be read. If reading throws,
                                // the camera is reported disconnected and break ends the loop
                                // after the same cleanup.
                                try
                                {
                                    await result.GetImage();
                                }
                                catch (Exception e)
                                {
                                    Logger.Error(e);

                                    lock (_tokenLock)
                                    {
                                        if (_tokenTable.ContainsKey(macAddress))
                                        {
                                            _tokenTable[macAddress].Cancel();
                                            _tokenTable[macAddress].Dispose();
                                            _tokenTable.Remove(macAddress);
                                        }
                                    }

                                    _context.Post(_ =>
                                    {
                                        next(new CameraDisconnectedAction { MacAddress = macAddress });
                                    }, null);

                                    if (session != string.Empty)
                                    {
                                        protocol.IndividualCloseSession(session);
                                    }

                                    lock (_standbyPolongTableLock)
                                    {
                                        _standbyPolongTable.Remove(macAddress);
                                    }
                                    break;
                                }
                            }
                            // Reached after a readable image or the logged 501 case. The reset
                            // streak is cleared and the loop pauses 500 ms, so each round takes at
                            // least half a second plus the request time.
                            socketErrorConnectionResetCount = 0;
                            await Task.Delay(500);
                        }

                    }
                }

            }, token);
        }
        #endregion

        /// <summary>
        /// Cancels every registered fetch and then waits, camera by camera, for each polling loop
        /// to exit. Entries stay in _tokenTable here; each polling loop removes its own entry on
        /// its cancellation exit. The cameras come from the application state's camera list, so a
        /// running loop for a MAC not in that list is not waited for.
        /// </summary>
        private void StopFecthImage(IStore<State> store)
        {
            lock (_tokenLock)
            {
                // Sources are cancelled under the lock but not disposed or removed; null values
                // are skipped.
                foreach (var token in _tokenTable.Values.Where(v => v is not null))
                {
                    token.Cancel();
                }
            }

            foreach (var camera in store.GetState().ApplicationState.CameraList.Entity)
            {
                var protocol = _cameraProtocolFactory.GetCameraProtocol(camera.MacAddress);
                if (protocol is not null)
                {
                    if (protocol is not null)
                    {
                        protocol.CloseSession();
                    }
                }

                // Spins until this camera's polling loop has removed its MAC. A camera with no
                // running loop passes on the first check.
                while (true)
                {
                    lock (_standbyPolongTableLock)
                    {
                        if (!_standbyPolongTable.Contains(camera.MacAddress))
                        {
                            break;
                        }
                    }
                }
            }
        }
    }
}
