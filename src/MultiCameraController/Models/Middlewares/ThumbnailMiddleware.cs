/*
 * Redux middleware that watches camera selection, control and thumbnail-ID actions. When a camera
 * still has thumbnails to fetch, it pulls preset and trace images from the camera's protocol
 * object in the background. FetchThumbnail decides which cameras need work. It hands them to
 * StartFetchThumbnail, which fetches the unacquired presets (current preset page first) and
 * traces, or to StartFetchThumbnailSpecifyingTheNumber, which fetches only the numbers whose IDs
 * changed. Both call GetThumbnail for each image and post a fetched action back through next on
 * the synchronization context captured at construction. A per-MAC table stops two full fetches
 * from running for one camera at once.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;
using System.Linq;
using System;
using static MultiCameraController.Models.Middlewares.Webview;
using System.Threading;
using NLog;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Threading.Tasks;

namespace MultiCameraController.Models.Middlewares
{
    public class ThumbnailMiddleware
    {
        /// <summary>
        /// State object handed through SynchronizationContext.Post, so the callback gets the
        /// 1-based number, the image and, for the numbered fetch, which kind of fetched action to
        /// build.
        /// </summary>
        private class FetchThumbnallParams
        {
            public int Number { get; set; }
            public BitmapImage Thumbnail { get; set; }
            public ThumbnailType Type { get; set; }

        }


        private readonly ICameraProtocolFactory _cameraProtocolFactory;
        /// <summary>
        /// Captured from the thread that constructs the middleware, and every fetched action is
        /// posted here. The middleware must therefore be built on the thread that should run those
        /// dispatches.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        /// <summary>
        /// Keyed by MAC address. An entry exists while StartFetchThumbnail is working on that
        /// camera, and a second request for the same camera returns at once. The key's presence is
        /// what matters, and all access goes through _tokenLock because several fetches can touch
        /// it.
        /// </summary>
        private readonly Dictionary<string, CancellationTokenSource> _tokenTable = [];
        private readonly object _tokenLock = new object();
        /// <summary>
        /// Page size of the preset view (presets per page) and also the number of trace slots
        /// StartFetchThumbnail looks at.
        /// </summary>
        private readonly int _presetNumbersCount = 10;

        public ThumbnailMiddleware(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        /// <summary>
        /// サムネイルの取得要否判定
        /// </summary>
        public Func<Dispatcher, Dispatcher> FetchThumbnail(IStore<State> store)
        {
            // A camera qualifies only when the info table has it, at least one preset is
            // Unacquires, and both preset and trace thumbnails are usable. Fetches are
            // fire-and-forget, so the action goes on down the chain without waiting for any image.
            return next => action =>
            {
                //選択カメラ変更時
                if (action is SelectedCameraControlChangedAction selectedChangeCamera)
                {
                    var cameraInfoTable = store.GetState().InformationState;
                    if (cameraInfoTable.CameraInformationTable.ContainsKey(selectedChangeCamera.MacAddress))
                    {
                        if (cameraInfoTable.CameraInformationTable[selectedChangeCamera.MacAddress].PresetList.Entity.Preset.Any(p => p.ThumbnailStatus == PresetThumbnailStatus.Unacquires)
                                    && cameraInfoTable.CameraInformationTable[selectedChangeCamera.MacAddress].CanUsePresetThumbnail.Entity
                                    && cameraInfoTable.CameraInformationTable[selectedChangeCamera.MacAddress].CanUseTraceThumbnail.Entity)
                        {
                            StartFetchThumbnail(store, next, [selectedChangeCamera.MacAddress]);
                        }
                    }
                    // The fetch lambda has already run up to its first await, so this camera's
                    // token entry is in place before the action reaches the rest of the chain.
                    return next(action);
                }
                // 選択カメラコンフィグLoaded時
                else if (action is TraceConfigDialogLoadedAction)
                {
                    // Uses the first camera of the selected group. Single throws unless exactly
                    // one group is selected, and First throws on an empty camera list.
                    var target = store.GetState().ApplicationState.GroupList.Entity.Single(c => c.IsSelected).GroupCameraList.First().MacAddress;
                    var cameraInfoTable = store.GetState().InformationState;
                    if (cameraInfoTable.CameraInformationTable.ContainsKey(target))
                    {
                        if (cameraInfoTable.CameraInformationTable[target].PresetList.Entity.Preset.Any(p => p.ThumbnailStatus == PresetThumbnailStatus.Unacquires)
                            && cameraInfoTable.CameraInformationTable[target].CanUsePresetThumbnail.Entity
                            && cameraInfoTable.CameraInformationTable[target].CanUseTraceThumbnail.Entity)
                        {
                            StartFetchThumbnail(store, next, [target]);
                        }
                    }
                    return next(action);
                }
                // 目標カメラ変更時
                else if (action is TargetCameraChangedAction target)
                {
                    var cameraInfoTable = store.GetState().InformationState;
                    if (cameraInfoTable.CameraInformationTable.ContainsKey(target.MacAddress))
                    {
                        if (cameraInfoTable.CameraInformationTable[target.MacAddress].PresetList.Entity.Preset.Any(p => p.ThumbnailStatus == PresetThumbnailStatus.Unacquires)
                            && cameraInfoTable.CameraInformationTable[target.MacAddress].CanUsePresetThumbnail.Entity
                            && cameraInfoTable.CameraInformationTable[target.MacAddress].CanUseTraceThumbnail.Entity)
                        {
                            StartFetchThumbnail(store, next, [target.MacAddress]);
                        }
                    }
                    return next(action);
                }
                // 制御権選択時
                else if (action is IAllControlCameraSelectionSelectedAction)
                {
                    // Passed on first, unlike the branches above, so the state read below already
                    // reflects the new control selection. The action itself is returned instead of
                    // next's result.
                    next(action);
                    var info = store.GetState().InformationState;
                    // Keeps controlled cameras that also meet the same three conditions as the
                    // other branches; an empty list starts nothing.
                    var targetMacAddress = store.GetState().ApplicationState.GroupList.Entity.Single(c => c.IsSelected).GroupCameraList
                        .Where(c => c.DoesControl)
                        .Where(c =>
                        {
                            if (info.CameraInformationTable.ContainsKey(c.MacAddress))
                            {
                                if (info.CameraInformationTable[c.MacAddress].PresetList.Entity.Preset.Any(p => p.ThumbnailStatus == PresetThumbnailStatus.Unacquires)
                                    && info.CameraInformationTable[c.MacAddress].CanUsePresetThumbnail.Entity)
                                {
                                    return info.CameraInformationTable[c.MacAddress].CanUseTraceThumbnail.Entity;
                                }
                            }
                            return false;
                        })
                        .Select(c => c.MacAddress).ToList();
                    StartFetchThumbnail(store, next, targetMacAddress);
                    return action;
                }
                // 制御権切り替え時
                else if (action is ControlCameraSelectionChangedAction cameraSelection)
                {
                    next(action);
                    // Finds the camera whose Order equals the changed control number; null (no
                    // such camera) skips fetching. The DoesControl filter below then limits the
                    // fetch to a camera that is controlled after the change.
                    var controlTarget = store.GetState().ApplicationState.GroupList.Entity.Single(c => c.IsSelected).GroupCameraList.SingleOrDefault(c => c.Order == cameraSelection.ChangeControlNumber)?.MacAddress;
                    if (controlTarget != null)
                    {
                        var info = store.GetState().InformationState;
                        var targetMacAddress = store.GetState().ApplicationState.GroupList.Entity.Single(c => c.IsSelected).GroupCameraList
                            .Where(c => c.DoesControl && c.MacAddress == controlTarget)
                            .Where(c =>
                            {
                                if (info.CameraInformationTable.ContainsKey(c.MacAddress))
                                {
                                    if (info.CameraInformationTable[c.MacAddress].PresetList.Entity.Preset.Any(p => p.ThumbnailStatus == PresetThumbnailStatus.Unacquires)
                                        && info.CameraInformationTable[c.MacAddress].CanUsePresetThumbnail.Entity)
                                    {
                                        return info.CameraInformationTable[c.MacAddress].CanUseTraceThumbnail.Entity;
                                    }
                                }
                                return false;
                            })
                            .Select(c => c.MacAddress).ToList();
                        StartFetchThumbnail(store, next, targetMacAddress);
                    }
                    return action;
                }
                // プリセットサムネイル更新時
                else if (action is PresetThumbnailIdUpdateAction presetThumbnailIdUpdateAction && store.GetState().InformationState.CameraInformationTable.ContainsKey(presetThumbnailIdUpdateAction.MacAddress))
                {
                    var info = store.GetState().InformationState;
                    var thumbnailIds = new Dictionary<int, string>();
                    foreach (var thumbnailId in presetThumbnailIdUpdateAction.ThumbnailIds)
                    {
                        // Keeps only numbers whose ID differs from the stored one. The key is
                        // 1-based, so key 3 is compared with Preset[2]. A number past the end of
                        // the list compares against null and is kept when its new ID is non-null.
                        if (thumbnailId.Value != info.CameraInformationTable[presetThumbnailIdUpdateAction.MacAddress].PresetList.Entity.Preset.ElementAtOrDefault(thumbnailId.Key - 1)?.ThumbnailId)
                        {
                            thumbnailIds.Add(thumbnailId.Key, thumbnailId.Value);
                        }
                    }
                    // An empty dictionary still queries the camera state but posts nothing.
                    StartFetchThumbnailSpecifyingTheNumber(store, next, presetThumbnailIdUpdateAction.MacAddress, thumbnailIds, ThumbnailType.Preset);
                    return next(action);
                }
                // トレースサムネイル更新時
                else if (action is TraceThumbnailIdUpdateAction traceThumbnailIdUpdateAction && store.GetState().InformationState.CameraInformationTable.ContainsKey(traceThumbnailIdUpdateAction.MacAddress))
                {
                    var info = store.GetState().InformationState;
                    var thumbnailIds = new Dictionary<int, string>();
                    foreach (var thumbnailId in traceThumbnailIdUpdateAction.ThumbnailIds)
                    {
                        // Same change filter as the preset branch, against the trace list.
                        if (thumbnailId.Value != info.CameraInformationTable[traceThumbnailIdUpdateAction.MacAddress].TraceList.Entity.Trace.ElementAtOrDefault(thumbnailId.Key - 1)?.ThumbnailId)
                        {
                            thumbnailIds.Add(thumbnailId.Key, thumbnailId.Value);
                        }
                    }
                    StartFetchThumbnailSpecifyingTheNumber(store, next, traceThumbnailIdUpdateAction.MacAddress, thumbnailIds, ThumbnailType.Trace);
                    return next(action);
                }
                return next(action);
            };
        }

        /// <summary>
        /// Used by GetThumbnail; the other methods fetch the class logger at each call.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Turns a failed fetch into an empty BitmapImage: an unsuccessful response, a response
        /// carrying the camera's error header, or an exception while decoding all log and return
        /// one. Its StreamSource is null, which is what StartFetchThumbnail tests to spot a
        /// failure.
        /// </summary>
        private static async Task<BitmapImage> GetThumbnail(CameraProtocol protocol, ThumbnailType type, int no, string mac)
        {
            var result = await protocol.GetThumbnail(type, no);
            if (!result.IsSuccess)
            {
                Logger.Error(result.StatusCode);
                return new BitmapImage();
            }
            else if (protocol.ContainErrorHeader(result))
            {
                // Logs the first livescope-status header value together with the camera's MAC.
                Logger.Debug($"wvhttp: {mac}, status={result.GetHeaders("livescope-status").FirstOrDefault()}");
                return new BitmapImage();
            }
            try
            {
                return await result.GetImage();
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return new BitmapImage();
            }
        }


        /// <summary>
        /// Starts one async lambda per MAC through List.ForEach. Each lambda is async void, so it
        /// runs synchronously up to its first await before ForEach moves on. The cameras are then
        /// fetched concurrently, and no caller awaits them.
        /// </summary>
        private void StartFetchThumbnail(IStore<State> store, Dispatcher next, List<string> macList)
        {
            macList.ForEach(async target =>
            {
                // Claims the camera under the lock; if another fetch already holds it, this one
                // ends without doing anything.
                lock (_tokenLock)
                {
                    if (_tokenTable.ContainsKey(target)) return;
                    var tokenSource = new CancellationTokenSource();
                    _ = tokenSource.Token;
                    _tokenTable[target] = tokenSource;
                }
                var protocol = _cameraProtocolFactory.GetCameraProtocol(target);
                if (protocol is null)
                {
                    lock (_tokenLock)
                    {
                        _tokenTable.Remove(target);
                    }
                    LogManager.GetCurrentClassLogger().Info($"StartFetchThmbnailData Failed: Not Found Camera Protocol: = {target}");
                    return;
                }
                var base_protocol = _cameraProtocolFactory.GetCameraProtocol(target);
                // Compares against a second lookup from the factory; a differing Host abandons the
                // fetch and frees the claim.
                if (protocol.Host != base_protocol.Host)
                {
                    lock (_tokenLock)
                    {
                        _tokenTable.Remove(target);
                    }
                    LogManager.GetCurrentClassLogger().Info($"StartFetchThmbnailData Failed: Connected by another host " + target);
                    return;
                }
                // Camera info is read once here. The status checks in the loop use this snapshot,
                // not the state updated by the actions the loop posts.
                if (store.GetState().InformationState.CameraInformationTable.TryGetValue(target, out var info))
                {

                    var presetNumList = CreateOrderOfPresetNumList(store, info.PresetList.Entity.Preset.Count);
                    // count counts loop passes, not presets, so the first _presetNumbersCount
                    // passes also handle trace slots 1 to 10 alongside whichever presets come
                    // first in the order.
                    var count = 0;
                    foreach (var preset in presetNumList)
                    {
                        // Checked again before every preset, so a protocol that disappears
                        // mid-fetch stops the loop and frees the claim.
                        if (_cameraProtocolFactory.GetCameraProtocol(target) is null)
                        {
                            lock (_tokenLock)
                            {
                                _tokenTable.Remove(target);
                            }
                            LogManager.GetCurrentClassLogger().Info($"StartFetchThmbnailData Failed: Not Found Camera Protocol: = {target}");
                            return;
                        }
                        //プリセットデータ
                        var presetThumbnail = new BitmapImage();
                        // preset is 1-based, hence the -1 index. An unacquired preset with no
                        // ThumbnailId still posts a fetched action, carrying an empty image.
                        if (info.PresetList.Entity.Preset[preset - 1].ThumbnailStatus == PresetThumbnailStatus.Unacquires)
                        {
                            if (info.PresetList.Entity.Preset.Count != 0 && !string.IsNullOrEmpty(info.PresetList.Entity.Preset[preset - 1].ThumbnailId))
                            {
                                presetThumbnail = await GetThumbnail(protocol, ThumbnailType.Preset, preset, target);
                                // An empty image alone doesn't stop the loop. The fetch gives up
                                // and frees the claim only when the camera is also not
                                // Connectable, leaving the remaining thumbnails in their
                                // unacquired status.
                                if (presetThumbnail.StreamSource is null && (await protocol.GetCameraState()).CameraState != CameraState.Connectable)
                                {
                                    lock (_tokenLock)
                                    {
                                        _tokenTable.Remove(target);
                                    }
                                    LogManager.GetCurrentClassLogger().Info($"StartFetchThmbnailData Failed: cameraState != Connectable");
                                    return;
                                }
                            }
                            // 取得したプリセットサムネイルをuiに反映
                            _context.Post(new SendOrPostCallback(obj =>
                            {
                                next(new PresetThumbnailFetchedAction()
                                {
                                    MacAddress = target,
                                    PresetNumber = (obj as FetchThumbnallParams).Number,
                                    Thumbnail = (obj as FetchThumbnallParams).Thumbnail
                                });
                            }), new FetchThumbnallParams()
                            {
                                Number = preset,
                                Thumbnail = presetThumbnail,
                            });
                        }
                        //トレースデータ
                        if (count < _presetNumbersCount && info.TraceList.Entity.Trace[count].ThumbnailStatus == TraceThumbnailStatus.Unacquires)
                        {
                            var traceThumbnail = new BitmapImage();
                            if (info.TraceList.Entity.Trace.Count != 0 && !string.IsNullOrEmpty(info.TraceList.Entity.Trace[count].ThumbnailId))
                            {
                                traceThumbnail = await GetThumbnail(protocol, ThumbnailType.Trace, count + 1, target);
                                if (traceThumbnail.StreamSource is null && (await protocol.GetCameraState()).CameraState != CameraState.Connectable)
                                {
                                    lock (_tokenLock)
                                    {
                                        _tokenTable.Remove(target);
                                    }
                                    LogManager.GetCurrentClassLogger().Info($"StartFetchThmbnailData Failed: cameraState != Connectable");
                                    return;
                                }
                            }
                            // 取得したトレースサムネイルをuiに反映
                            _context.Post(new SendOrPostCallback(obj =>
                            {
                                next(new TraceThumbnailFetchedAction()
                                {
                                    MacAddress = target,
                                    TraceNumber = (obj as FetchThumbnallParams).Number,
                                    Thumbnail = (obj as FetchThumbnallParams).Thumbnail
                                });
                            }), new FetchThumbnallParams()
                            {
                                Number = count + 1,
                                Thumbnail = traceThumbnail,
                            });
                        }
                        count++;
                    }
                    // Frees the claim once every number is done, so a later action can start a new
                    // fetch for this camera.
                    lock (_tokenLock)
                    {
                        _tokenTable.Remove(target);
                    }
                }
            });
            return;
        }


        /// <summary>
        /// 指定したカメラサムネイルを取得
        /// </summary>
        private async void StartFetchThumbnailSpecifyingTheNumber(IStore<State> store, Dispatcher next, string target, Dictionary<int, string> thumbnailIds, ThumbnailType type)
        {
            // async void with no _tokenTable claim, so this can run alongside StartFetchThumbnail
            // for the same camera. The caller continues with next(action) once this method reaches
            // an await that doesn't finish at once.
            var protocol = _cameraProtocolFactory.GetCameraProtocol(target);
            if (protocol is null)
            {
                LogManager.GetCurrentClassLogger().Info($"StartFetchThmbnailData Failed: Not Found Camera Protocol: = {target}");
                return;
            }
            // Camera state is read once up front; a failed image fetch later in the loop doesn't
            // re-check it.
            var checkStateResult = await protocol.GetCameraState();
            var base_protocol = _cameraProtocolFactory.GetCameraProtocol(target);
            if (protocol.Host != base_protocol?.Host)
            {
                LogManager.GetCurrentClassLogger().Info($"StartFetchThmbnailData Failed: Connected by another host " + target);
                return;
            }
            var info = store.GetState().InformationState;
            // Nothing is posted unless the camera is Connectable.
            if (checkStateResult.CameraState == CameraState.Connectable)
            {
                foreach (var thumbnailId in thumbnailIds)
                {
                    var thumbnail = new BitmapImage();

                    // Numbers still in Unacquires status are skipped, since they are the ones
                    // StartFetchThumbnail fetches. A number past the end of the list yields a null
                    // status and is not skipped.
                    if (type == ThumbnailType.Preset && info.CameraInformationTable[target].PresetList.Entity.Preset.ElementAtOrDefault(thumbnailId.Key - 1)?.ThumbnailStatus == PresetThumbnailStatus.Unacquires)
                    {
                        continue;
                    }
                    else if (type == ThumbnailType.Trace && info.CameraInformationTable[target].TraceList.Entity.Trace.ElementAtOrDefault(thumbnailId.Key - 1)?.ThumbnailStatus == TraceThumbnailStatus.Unacquires)
                    {
                        continue;
                    }
                    else if (!string.IsNullOrEmpty(thumbnailId.Value))
                    {
                        thumbnail = await GetThumbnail(protocol, type, thumbnailId.Key, target);
                    }
                    _context.Post(new SendOrPostCallback(obj =>
                    {
                        // Type carried in the params picks the preset or the trace fetched action.
                        if ((obj as FetchThumbnallParams).Type == ThumbnailType.Preset)
                        {
                            next(new PresetThumbnailFetchedAction()
                            {
                                MacAddress = target,
                                PresetNumber = (obj as FetchThumbnallParams).Number,
                                Thumbnail = (obj as FetchThumbnallParams).Thumbnail
                            });
                        }
                        else
                        {
                            next(new TraceThumbnailFetchedAction()
                            {
                                MacAddress = target,
                                TraceNumber = (obj as FetchThumbnallParams).Number,
                                Thumbnail = (obj as FetchThumbnallParams).Thumbnail
                            });
                        }

                    }), new FetchThumbnallParams()
                    {
                        Number = thumbnailId.Key,
                        Thumbnail = thumbnail,
                        Type = type,
                    });
                }
            }
        }

        /// <summary>
        /// 現在のプリセットページを判定し、表示するサムネイルの順番を作る
        /// </summary>
        private List<int> CreateOrderOfPresetNumList(IStore<State> store, int maxPresetCount)
        {
            var tester = store.GetState().ApplicationState.PresetPageNumber.Entity;
            // Page 1 yields presets 1 to 100 in order, whatever maxPresetCount is.
            if (tester is 1)
            {
                return Enumerable.Range(1, 100).ToList();
            }
            // Other pages give the page's ten presets, then preset 1, then 2 up to the page start,
            // then the presets after the page. On page 3, start is 21 and end 31, giving 21..30,
            // 1, 2..20, 31..maxPresetCount.
            var startpagePresetNumber = ((tester - 1) * _presetNumbersCount) + 1;
            var endpagePresetNumber = startpagePresetNumber + _presetNumbersCount;
            var presetNumList = Enumerable.Range(startpagePresetNumber, 10).ToList();
            presetNumList.Add(1);
            if (tester != 10)
            {
                // Range(2, start - 2) covers 2 to start - 1; for page 2 (start 11) that is 2..10.
                presetNumList.AddRange(Enumerable.Range(2, startpagePresetNumber - 2).ToList());
                // A count of maxPresetCount - end + 1 runs up to maxPresetCount inclusive; with
                // 100 presets and end 31 that is 70 numbers, 31..100.
                presetNumList.AddRange(Enumerable.Range(endpagePresetNumber, maxPresetCount - endpagePresetNumber + 1).ToList());
            }
            else
            {
                // Page 10 has no presets after it, so only the earlier ones are added: 91..100, 1,
                // then 2..90.
                presetNumList.AddRange(Enumerable.Range(2, startpagePresetNumber - 2).ToList());
            }
            return presetNumList;
        }
    }
}
