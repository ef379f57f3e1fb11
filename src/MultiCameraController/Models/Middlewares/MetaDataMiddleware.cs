/*
 * Redux middleware that starts and stops per-camera metadata streams in response to actions and
 * feeds the received metadata back through the dispatcher. FetchMetaData intercepts actions:
 * touch-focus and focus-guide starts open a stream, stop actions, a standby state or leaving the
 * selected list cancel it, and a support check runs a one-shot fetch. Each open stream is tracked
 * by MAC address in a lock-guarded token table, so one camera has at most one stream at a time.
 * Results arrive in callbacks and are posted to the synchronization context captured at
 * construction before being dispatched.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using NLog;
using Redux;
using System.Threading;

namespace MultiCameraController.Models.Middlewares
{
    public class MetaDataMiddleware
    {
        private readonly ICameraProtocolFactory _cameraProtocolFactory;
        /// <summary>
        /// Captured at construction, so the middleware must be created on the thread that
        /// dispatched actions should run on.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        /// <summary>
        /// Maps a MAC address to the token source of its running stream; having a key is what marks
        /// a stream as active.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _tokenTable = [];
        private readonly object _tokenLock = new();
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public MetaDataMiddleware(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }
        public Func<Dispatcher, Dispatcher> FetchMetaData(IStore<State> store)
        {
            // Each branch does its side effect first and then still forwards the action to next,
            // so reducers see every action.
            return next => action =>
            {
                switch (action)
                {
                    case TouchFocusStartedAction a:
                        StartFetchMetaData(next, a.MacAddress);
                        return next(action);
                    case FocusGuideStartedAction a:
                        StartFetchMetaData(next, a.MacAddress);
                        return next(action);
                    // Any action implementing IStopMetaDataStreamAction cancels that camera's
                    // stream.
                    case IStopMetaDataStreamAction a:
                        DeleteToken(a.MacAddress);
                        return next(action);
                    case CameraStateConfirmedAction a:
                        CancelStreamTaskIfStandby(a.MacAddress, a.State);
                        return next(action);
                    case SelectionMonitoredListChangedAction a:
                        UpdateToken(a.SelectedMacAddresses);
                        return next(action);
                    case IsSupportFocusCheckAction a:
                        FetchOnceMetaData(next, a.MacAddress);
                        return next(action);
                    default:
                        return next(action);
                }
            };
        }

        private static bool IsDetectObjectsNull(MetaDataMessagePack fetchedMeta)
        {
            if (fetchedMeta.DetectObjects != null)
            {
                return true;
            }

            return false;
        }

        private static bool IsFGuideObjectsNull(MetaDataMessagePack fetchedMeta)
        {
            if (fetchedMeta.FGuideObjects != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Queries the camera state and opens the stream only when it is Connectable; as async
        /// void, StartFetchMetaData does not wait for it.
        /// </summary>
        private async void FetchMetaData(Dispatcher next, string macAddress, CancellationToken token)
        {
            var protocol = _cameraProtocolFactory.GetCameraProtocol(macAddress);
            if (protocol is null) return;
            var cameraStateResult = await protocol.GetCameraState();
            if (protocol is not null && cameraStateResult.CameraState == CameraState.Connectable)
            {
                FetchMetaDataStream(next, macAddress, token);
            }
        }

        private void FetchMetaDataStream(Dispatcher next, string macAddress, CancellationToken token)
        {
            // Re-checks cancellation and that the protocol still exists, because during the
            // awaited state query a stop or removal may have happened.
            if (token.IsCancellationRequested || !_cameraProtocolFactory.ExistsCameraProtocol(macAddress))
            { 
                return; 
            }

            // The callback runs per received packet and posts to the captured context, so next
            // runs there rather than on the callback's thread.
            _cameraProtocolFactory.GetCameraProtocol(macAddress).FetchMetaDataStream(token, meta =>
            {
                _context.Post(_ =>
                {
                    next(new MetaDataUpdatedAction
                    {
                        MacAddress = macAddress,
                        MetaData = ConvertMetaDataFormatFromMetaCgi(meta),
                        IsDetectObjectsNull = IsDetectObjectsNull(meta),
                        IsfGuideObjectsNull = IsFGuideObjectsNull(meta),
                    });
                }, null);
            });
        }

        /// <summary>
        /// Maps the wire model to MetaData: a null list stays null through ?., a null Disp becomes
        /// null, and type, level and direction go through MetaData helpers.
        /// </summary>
        private MetaData ConvertMetaDataFormatFromMetaCgi(MetaDataMessagePack fetchedMeta)
        {
            var metaData = new MetaData
            {
                DetectObjects = fetchedMeta.DetectObjects?.Select(d => new MetaData.Detect
                {
                    IsMainTarget = d.IsMainTarget,
                    IsTracking = d.IsTracking,
                    RectanglCoordinate = new MetaData.RectanglCoordinate(
                        d.Position.XPosition,
                        d.Position.YPosition,
                        d.Position.Width,
                        d.Position.Height),
                    Type = MetaData.ConvertStringToDetectionType(d.Type),
                    Disp = d.Disp != null
                        ? new MetaData.MetaDetectDisp(d.Disp.Frame, d.Disp.Arrow)
                        : null,
                }).ToList(),

                FGuideObjects = fetchedMeta.FGuideObjects?.Select(d => new MetaData.FGuide
                {
                    Status = d.Status,
                    Level = MetaData.ConvertStringToDirectionLevel(d.Level),
                    RectanglCoordinate = new MetaData.RectanglCoordinate(
                        d.Position.XPosition,
                        d.Position.YPosition,
                        d.Position.Width,
                        d.Position.Height),
                    Dir = MetaData.ConvertStringToPintDirection(d.Dir),
                    Angle = d.Angle,
                }).ToList()
            };
            return metaData;
        }

        /// <summary>
        /// The token source is made before the lock but is stored only if the MAC has no entry; a
        /// duplicate start returns early and leaves the running stream untouched.
        /// </summary>
        private void StartFetchMetaData(Dispatcher next, string mac)
        {
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;
            lock (_tokenLock)
            {
                if (_tokenTable.ContainsKey(mac))
                {
                    return;
                }
                _tokenTable[mac] = tokenSource;
            }

            Logger.Info("Start fetch metadata, " + mac);
            FetchMetaData(next, mac, token);
        }

        /// <summary>
        /// Uses its own fresh token that no table entry holds, so stop actions cannot cancel this
        /// fetch; the result is posted as ChangeIsSupportFocusGuideAction.
        /// </summary>
        private async void FetchOnceMetaData(Dispatcher next, string mac)
        {
            var tokenSource = new CancellationTokenSource();
            var token = tokenSource.Token;

            var protocol = _cameraProtocolFactory.GetCameraProtocol(mac);
            if (protocol is null) return;
            var cameraStateResult = await protocol.GetCameraState();
            if (protocol is not null && cameraStateResult.CameraState == CameraState.Connectable)
            {
                var isSupportFocusGuide = await protocol.FetchOnceMetaData(mac, token);

                _context.Post(_ =>
                {
                    next(new ChangeIsSupportFocusGuideAction
                    {
                        MacAddress = mac,
                        IsSupportFocusGuide = isSupportFocusGuide
                    });
                }, null);
            }
        }

        /// <summary>
        /// Cancelling reaches FetchMetaDataStream through the token, and removing the entry lets a
        /// later start open a new stream for the same MAC.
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
        /// Cancels every stream whose MAC is not in the new selection. Example: table {A, B} with
        /// selection [A] cancels and removes B only.
        /// </summary>
        private void UpdateToken(IEnumerable<string> macList)
        {
            lock (_tokenLock)
            {
                var removeKeys = _tokenTable.Keys.Where(key => !macList.Contains(key));
                foreach(var key in removeKeys)
                {
                    _tokenTable[key].Cancel();
                    _tokenTable.Remove(key);
                }
            }
        }

        /// <summary>
        /// Only SwitchStandby stops the stream; every other state leaves it running.
        /// </summary>
        private void CancelStreamTaskIfStandby(string mac, CameraState status)
        {
            if (status == CameraState.SwitchStandby)
            {
                DeleteToken(mac);
            }
        }
    }
}
