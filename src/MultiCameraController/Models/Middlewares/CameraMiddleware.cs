/*
 * Makes up the Redux middleware side of camera control: ManageConnect handles connecting, editing,
 * deleting and control-selection changes, and ExecuteCommand handles PTZ cancel, touch focus and
 * click centering. Connection attempts go through the injected protocol factory. When an attempt
 * finishes, its result and follow-up actions are dispatched to the next dispatcher. Selection
 * changes work out which MAC addresses lose control and pass them to SendPtzStopRequest. The rest
 * of the file holds the helpers the other partial part calls: MAC-to-protocol lookup, stepping
 * through exposure lists, direction inversion and the async senders that log each query before
 * awaiting the protocol.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using NLog;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Threading;
using MultiCameraController.Models;

namespace MultiCameraController.Models.Middlewares
{
    public partial class CameraMiddleware
    {
        /// <summary>
        /// The factory maps MAC addresses to CameraProtocol instances and is used here to look them
        /// up, create them and remove them.
        /// </summary>
        private readonly ICameraProtocolFactory _cameraProtocolFactory;
        /// <summary>
        /// Captured from the thread that constructs the middleware; this is null if that thread has
        /// no synchronization context.
        /// </summary>
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// A fixed 20-second span.
        /// </summary>
        private readonly TimeSpan _saveSettingTimeout = TimeSpan.FromSeconds(20);

        public CameraMiddleware(ICameraProtocolFactory cameraProtocolFactory)
        {
            _cameraProtocolFactory = cameraProtocolFactory;
        }

        /// <summary>
        /// 「接続」、「編集対象のカメラ選択」の際にDispatcherから呼ばれ、
        /// カメラへのプロトコル初期化処理及びPTZ制御リクエストの作成に遷移する。
        /// 状態遷移を行う場合、case内で__Actionを遷移先へdispatchする関数を呼ぶ。
        ///
        /// all -> ConnectButtonClickedAction        -> ConnectedResultAction
        /// 編集対象のカメラ                           -> EditedResultAction
        /// 全て                                      -> DeleteCameraButtonClickedAction -> CameraProtocolがnullの場合は処理なし
        /// 全て -> SelectedCameraControlChangedAction   -> PtzControlRequestCreatedAction
        /// （False -> True）
        /// 全て                                      -> ControlCameraSelectionChangedAction
        /// True  -> True                            -> PtzControlRequestCreatedAction
        /// True  -> False                           -> PtzControlRequestCreatedAction
        /// True  -> Clear                           -> PtzControlRequestCreatedAction
        /// Clear                                    -> PtzControlRequestCreatedAction
        /// </summary>
        public Func<Dispatcher, Dispatcher> ManageConnect(IStore<State> store)
        {
            // Standard middleware shape: it receives the next dispatcher and returns a dispatcher
            // that inspects each action before forwarding it.
            return next => action =>
            {
                switch (action)
                {
                    // The connect attempt runs fire-and-forget inside TryConnect, so the case
                    // returns before the camera answers.
                    case ConnectButtonClickedAction connectButtonClickedAction:
                        //押されたボタンがカメラ追加時の「接続」だった場合
                        TryConnect(next,
                            store.GetState().ApplicationState.CameraList.Entity,
                            connectButtonClickedAction.CameraName,
                            connectButtonClickedAction.IPv4Address,
                            connectButtonClickedAction.UserName,
                            connectButtonClickedAction.Password,
                            connectButtonClickedAction.IsSSL,
                            connectButtonClickedAction.Port,
                            connectButtonClickedAction.IsGuest);
                        // The click itself is returned without calling next; only the result
                        // actions that TryConnect dispatches later reach the rest of the chain.
                        return action;

                    //押されたボタンが編集時の「接続」だった場合
                    case EditDialogConnectButtonClickedAction editDialogConnectButtonClickedAction:
                        // Same fire-and-forget attempt as for adding a camera, but it also carries
                        // the MAC address being edited and the PT speed mode.
                        TryConnectEditedCamera(next,
                            store.GetState().ApplicationState.CameraList.Entity,
                            editDialogConnectButtonClickedAction.CameraName,
                            editDialogConnectButtonClickedAction.IPv4Address,
                            editDialogConnectButtonClickedAction.UserName,
                            editDialogConnectButtonClickedAction.Password,
                            editDialogConnectButtonClickedAction.IsSSL,
                            editDialogConnectButtonClickedAction.Port,
                            editDialogConnectButtonClickedAction.IsGuest,
                            editDialogConnectButtonClickedAction.MacAddress,
                            editDialogConnectButtonClickedAction.PtSpeedMode);
                        // Unlike the add case, the edit click is forwarded at once, before the
                        // connection result arrives.
                        return next(action);

                    //押されたボタンが「カメラ削除」だった場合
                    case DeleteCameraButtonClickedAction deleteCameraButtonClickedAction:
                        // A MAC address with no protocol skips both removal and session close. The
                        // action is still forwarded by the next call after the switch.
                        var closeProtocol = _cameraProtocolFactory.GetCameraProtocol(deleteCameraButtonClickedAction.MacAddress);
                        if (closeProtocol == null) break;
                        // The protocol is removed from the factory before its session is closed,
                        // so later lookups no longer find it.
                        _cameraProtocolFactory.RemoveCameraProtocol(deleteCameraButtonClickedAction.MacAddress);
                        CloseSession(closeProtocol);
                        break;

                    //Lockカメラを選択変更した場合、PTZ停止コマンドを送信する
                    case SelectedCameraControlChangedAction selectedCameraControlChangedAction:
                        // Looks at the camera's DoesControl flag in the single selected group; the
                        // flag is null when the camera is not in that group.
                        var controlFlg = store.GetState().ApplicationState.GroupList.Entity
                        .Single(g => g.IsSelected).GroupCameraList
                        .SingleOrDefault(gc => gc.MacAddress == selectedCameraControlChangedAction.MacAddress)?.DoesControl;
                        // A stop is requested only for a camera that currently has control.
                        if (controlFlg.HasValue && controlFlg.Value)
                        {
                            var selectedMacAddress = new List<string> { selectedCameraControlChangedAction.MacAddress };
                            // isReleaseAll is true when the only controlled camera is this one.
                            // Example: controlled {A}, selected A gives 1 - 1 = 0, so true;
                            // controlled {A, B} gives 1, so false.
                            var isReleaseAll = ExtractControlledMacAddresses(store).Count() - selectedMacAddress.Count == 0;
                            SendPtzStopRequest(store.GetState().ApplicationState.PtzControlStatus.Entity, selectedMacAddress, isReleaseAll, next);
                        }
                        return next(action);

                    //操作権に関わるActionが起こると呼ばれる。
                    case ControlCameraSelectionChangedAction controlCameraSelectionChangedAction:
                        var state = store.GetState();
                        // groupCameraList and target are both taken from the same state snapshot.
                        var groupCameraList = state.ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList;

                        // The target camera is found by its Order matching ChangeControlNumber;
                        // when no camera has that order, target is null.
                        var target = state.ApplicationState.GroupList.Entity.Single(e => e.IsSelected).GroupCameraList.SingleOrDefault(e => e.Order == controlCameraSelectionChangedAction.ChangeControlNumber)?.MacAddress;
                        var doesControlFlg = groupCameraList.SingleOrDefault(c => c.MacAddress == target)?.DoesControl;

                        // A null flag means no camera matched, and then no stop request is made.
                        if (doesControlFlg.HasValue)
                        {
                            // 除外カメラを操作状態へ変更する場合
                            if (controlCameraSelectionChangedAction.IsSingleSelectionChanged == true)
                            {
                                // When switching to a single selection, every camera that is in
                                // the selection (Order not -1) and has control gets a stop, and
                                // the selection as a whole is not cleared.
                                var releaseMacAddresses = groupCameraList.Where(c => c.Order != -1).Where(c => c.DoesControl).Select(c => c.MacAddress);
                                SendPtzStopRequest(state.ApplicationState.PtzControlStatus.Entity, releaseMacAddresses, isClearAllSelection: false, next);
                            }
                            // 操作カメラを除外カメラへ変更する場合
                            else if (controlCameraSelectionChangedAction.IsSingleSelectionChanged == false && doesControlFlg.Value)
                            {
                                var selectedMacAddress = new List<string> { target };
                                // Same release-all rule as for SelectedCameraControlChangedAction,
                                // but applied to the target found by order.
                                var isReleaseAll = ExtractControlledMacAddresses(store).Count() - selectedMacAddress.Count() == 0;
                                SendPtzStopRequest(state.ApplicationState.PtzControlStatus.Entity, selectedMacAddress, isReleaseAll, next);
                            }
                        }
                        return next(action);

                    //全てへの切り替え
                    case IControlCameraSelectionClearedAction x:
                        // Clearing the selection stops every controlled camera and passes true, so
                        // the whole selection is treated as released.
                        SendPtzStopRequest(store.GetState().ApplicationState.PtzControlStatus.Entity, ExtractControlledMacAddresses(store), true, next);
                        return next(action);
                }
                // Actions that no case matched are forwarded unchanged.
                return next(action);
            };
        }

        /// <summary>
        /// カメラにコマンドを送信するための関数
        /// ※Actionはコマンドリクエストの作成及び取消で使用する
        /// </summary>
        public Func<Dispatcher, Dispatcher> ExecuteCommand(IStore<State> store)
        {
            return next => action =>
            {
                switch (action)
                {
                    case CancelPtzControlButtonClickedAction cancelPtzControlCommandAction:
                        // Lockの際には対象のみ、Unlockの際には全てが対象
                        var macAddresses = cancelPtzControlCommandAction.Lock ? new List<string> { cancelPtzControlCommandAction.MacAddress } : ExtractControlledMacAddresses(store);
                        SendPtzStopRequest(store.GetState().ApplicationState.PtzControlStatus.Entity, macAddresses, !cancelPtzControlCommandAction.Lock, next);
                        break;

                    case OnTouchFocusWithStopTrackingAction onTouchFocusWithStopTrackingAction:
                        // The protocol is looked up by MAC address, and the touch-focus query is
                        // then built and sent without blocking the dispatch.
                        CameraProtocol p4 = MacAddressToProtocol(onTouchFocusWithStopTrackingAction.MacAddress);
                        ExecuteTouchFocusWithStopTracking(p4, onTouchFocusWithStopTrackingAction.XPosition, onTouchFocusWithStopTrackingAction.YPosition);
                        break;

                    case OnTouchFocusAction onTouchFocusAction:
                        CameraProtocol p3 = MacAddressToProtocol(onTouchFocusAction.MacAddress);
                        ExecuteTouchFocus(p3, onTouchFocusAction.XPosition, onTouchFocusAction.YPosition);
                        break;

                    case ClickCenteringAction clickCenteringAction:
                        CameraProtocol p2 = MacAddressToProtocol(clickCenteringAction.MacAddress);
                        // The home pan, tilt and zoom values are turned into strings before they
                        // are used as the bases for the centering query.
                        string homePosPan = clickCenteringAction.CameraInfo.Ptz.Entity.HomePositionPan.ToString();
                        string homePosTilt = clickCenteringAction.CameraInfo.Ptz.Entity.HomePositionTilt.ToString();
                        string homePosZoom = clickCenteringAction.CameraInfo.Ptz.Entity.HomePositionZoom.ToString();
                        ExecuteClickCentering(p2, clickCenteringAction.Position, clickCenteringAction.ImageSize, clickCenteringAction.CameraInfo.ImageAreaSize, homePosPan, homePosTilt, homePosZoom);
                        break;
                }

                // Every action, matched or not, is forwarded to next after any command has been
                // started.
                return next(action);
            };
        }

        /// <summary>
        /// 操作対象を抽出し、macAddressのリストを返す
        /// </summary>
        public IEnumerable<string> ExtractControlledMacAddresses(IStore<State> store)
        {
            // Single requires exactly one selected group and throws otherwise. The result is lazy,
            // so it reflects the store state at the time it is enumerated, not at the time of this
            // call.
            return store.GetState().ApplicationState.GroupList.Entity
                .Single(g => g.IsSelected).GroupCameraList
                .Where(c => c.DoesControl)
                .Select(c => c.MacAddress);
        }

        public IEnumerable<string> ExtractSelectedMacAddresses(IStore<State> store)
        {
            // Cameras with Order -1 are left out, so this returns every camera in the selection
            // whether or not it has control.
            return store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Where(c => c.Order != -1).Select(c => c.MacAddress);
        }

        /// <summary>
        /// MacAddressのリストからCameraProtocolのリストに変換する
        /// </summary>
        internal List<CameraProtocol> MacAddressesToProtocol(IEnumerable<string> macAddresses)
        {
            // ToList evaluates the MAC sequence at once. The list keeps whatever GetCameraProtocol
            // returns for each address, in the same order.
            return macAddresses.Select(h => _cameraProtocolFactory.GetCameraProtocol(h)).ToList();
        }

        internal CameraProtocol MacAddressToProtocol(string macAddress)
        {
            return _cameraProtocolFactory.GetCameraProtocol(macAddress);
        }

        private async void TryConnect(Redux.Dispatcher next, List<Camera> cameraList, string name, string host, string user, string pass, bool isSsl, uint port, bool isGuest)
        {
            // The final argument is false here and true on the edit path.
            var result = await _cameraProtocolFactory.CreateCameraProtocol(host, user, pass, isSsl, port, isGuest, false);
            // The result action is built from the camera list read when the click was handled,
            // before the await.
            next(CreateConnectedResultActionByAddedCamera(
                cameraList,
                name, host, user, pass, isGuest,
                result.IsSuccess, result.Protocol, result.ConnectError));
            // The focus-guide support action is dispatched after the result action, whenever a
            // protocol came back.
            if (result.Protocol != null)
            {
                next(new ChangeIsSupportFocusGuideAction
                {
                    IsSupportFocusGuide = result.IsSupportFocusGuide,
                    MacAddress = result.Protocol.MacAddress,
                });
            }
        }

        /// <summary>
        /// The duplicate check comes first: a success whose MAC address is already registered
        /// becomes an error, a new success becomes CameraConnectedAction with the protocol's model,
        /// firmware and address data, and a failure is mapped by CreateConnectErrorAction.
        /// </summary>
        private Redux.IAction CreateConnectedResultActionByAddedCamera(List<Camera> cameraList, string name, string host, string user, string pass, bool isGuest, bool isSuccess, CameraProtocol protocol, ConnectError error)
        {
            //カメラへの到達確認及び共通化カメラ認証処理の結果が成功且つ、ステートのカメラリストに同じMACアドレスの登録カメラがあった場合
            if (isSuccess && cameraList.Select(c => c).Any(c => c.MacAddress == protocol.MacAddress))
            {
                //エラーが出力される
                return CreateOnFailureAction(Resources.err_registeredCamera);
            }
            //カメラへの到達確認及び共通化カメラ認証処理の結果が成功且つ、ステートのカメラリストに同じMACアドレスの登録カメラが無かった場合
            if (isSuccess)
            {
                //ステート更新
                return new CameraConnectedAction
                {
                    CameraName = name,
                    HostName = host,
                    ModelName = protocol.ModelName,
                    FirmVersion = protocol.FirmwareVersion,
                    MacAddress = protocol.MacAddress,
                    IsIPv6 = protocol.IsIPv6,
                    IPv6Address = protocol.IpAddressV6,
                    IsSsl = protocol.IsSsl,
                    PortNo = protocol.PortNo,
                    UserName = user,
                    Password = pass,
                    IsGuest = isGuest
                };
            }
            //カメラへの到達確認及び共通化カメラ認証処理の結果が失敗の場合、エラーが出力される
            return CreateConnectErrorAction(error);
        }

        private async void TryConnectEditedCamera(Redux.Dispatcher next, List<Camera> cameraList, string name, string host, string user, string pass, bool isSsl, uint port, bool isGuest, string macAddress, PtSpeedControlMode mode)
        {
            // Protocol creation is awaited, and the result action is dispatched before any
            // follow-up query to the camera.
            var result = await _cameraProtocolFactory.CreateCameraProtocol(host, user, pass, isSsl, port, isGuest, true);
            next(CreateConnectedResultActionByEditedCamera(cameraList,
                name, host, user, pass, isGuest, macAddress, mode,
                result.IsSuccess, result.Protocol, result.ConnectError));
            // The follow-ups need a protocol, whichever result action was sent.
            if (result.Protocol != null)
            {
                // ChangeCanUseSettingWebAppAction is dispatched only when TrySettingWebApp returns
                // true; a false result dispatches nothing, so the support flag is never set to
                // false here.
                if (await result.Protocol.TrySettingWebApp())
                {
                    next(new ChangeCanUseSettingWebAppAction
                    {
                        MacAddress = result.Protocol.MacAddress,
                        IsSupport = true,
                    });
                }
                next(new ChangeIsSupportFocusGuideAction
                {
                    IsSupportFocusGuide = result.IsSupportFocusGuide,
                    MacAddress = result.Protocol.MacAddress,
                });
            }
        }

        /// <summary>
        /// A success counts as an edit only if the camera reached has the same MAC address as the
        /// one being edited. A different camera gives err_notEditedCamera, and a failure is mapped
        /// by CreateConnectErrorAction.
        /// </summary>
        private Redux.IAction CreateConnectedResultActionByEditedCamera(List<Camera> cameraList, string name, string host, string user, string pass, bool isGuest, string macAddress, PtSpeedControlMode mode, bool isSuccess, CameraProtocol protocol, ConnectError error)
        {
            //カメラへの到達確認及び共通化カメラ認証処理の結果が成功且つ、編集対象となったカメラと同じカメラに接続した場合
            if (isSuccess && protocol.MacAddress == macAddress)
            {
                //ステート更新
                return new EditedCameraInfomationAction
                {
                    CameraName = name,
                    HostName = host,
                    ModelName = protocol.ModelName,
                    FirmVersion = protocol.FirmwareVersion,
                    MacAddress = protocol.MacAddress,
                    IsIPv6 = protocol.IsIPv6,
                    IPv6Address = protocol.IpAddressV6,
                    IsSsl = protocol.IsSsl,
                    PortNo = protocol.PortNo,
                    UserName = user,
                    Password = pass,
                    IsGuest = isGuest,
                    EditedMacAddress = macAddress,
                    PtSpeedMode = mode
                };
            }
            //カメラへの到達確認及び共通化カメラ認証処理の結果が成功且つ、ステートのカメラリストにて編集対象となったカメラの情報以外を編集した場合
            if (isSuccess && protocol.MacAddress != macAddress)
            {
                //エラーが出力される
                return CreateOnFailureAction(Resources.err_notEditedCamera);
            }
            //カメラへの到達確認及び共通化カメラ認証処理の結果が失敗の場合、エラーが出力される
            return CreateConnectErrorAction(error);
        }

        /// <summary>
        /// Three ConnectError values get their own message; every other value, including any added
        /// later, falls back to err_couldNotConnectCamera.
        /// </summary>
        private OnFailureAction CreateConnectErrorAction(ConnectError connectError)
        {
            return connectError switch
            {
                ConnectError.DoNotConnectGuestUser => CreateOnFailureAction(Resources.err_canNotConnectGuestUser),
                ConnectError.AuthenticationError => CreateOnFailureAction(Resources.err_userAuthFailed),
                ConnectError.NotTargetCamera => CreateOnFailureAction(Resources.err_notConnectTargetCamera),
                _ => CreateOnFailureAction(Resources.err_couldNotConnectCamera)
            };
        }

        /// <summary>
        /// Every failure produced here is an Error-type message that carries the given sentence.
        /// </summary>
        private OnFailureAction CreateOnFailureAction(string sentance)
        {
            return new OnFailureAction
            {
                Message = new Message
                {
                    MessageType = MessageType.Error,
                    Sentence = sentance
                }
            };
        }

        /// <summary>
        /// Finds the current shutter speed's position in ShutterSpeedList by equality and sends the
        /// next item. Example: a current value at index 2 sends the item at index 3.
        /// </summary>
        private void ExecuteShutterIncrementCommand(CameraProtocol p, CameraInformation info)
        {
            var index = info.Exposure.Entity.ShutterSpeedList.Select((item, index) => new { Index = index, Item = item })
                            .FirstOrDefault(item => item.Item == info.Exposure.Entity.ShutterSpeedValue).Index;
            var query = p.CreateChangeExposureShutterSpeedQuery(info.Exposure.Entity.ShutterSpeedList[index + 1]);
            ExecuteCommand(p, query);
        }

        /// <summary>
        /// Sends the item one position before the current shutter speed.
        /// </summary>
        private void ExecuteShutterDecrementCommand(CameraProtocol p, CameraInformation info)
        {
            var index = info.Exposure.Entity.ShutterSpeedList.Select((item, index) => new { Index = index, Item = item })
                           .FirstOrDefault(item => item.Item == info.Exposure.Entity.ShutterSpeedValue).Index;
            var query = p.CreateChangeExposureShutterSpeedQuery(info.Exposure.Entity.ShutterSpeedList[index - 1]);
            ExecuteCommand(p, query);
        }

        /// <summary>
        /// Finds the current angle in AngleList and sends the next item.
        /// </summary>
        private void ExecuteAngleIncrementCommand(CameraProtocol p, CameraInformation info)
        {
            var index = info.Exposure.Entity.AngleList.Select((item, index) => new { Index = index, Item = item })
                .FirstOrDefault(item => item.Item == info.Exposure.Entity.AngleValue).Index;
            var query = p.CreateChangeExposureAngleQuery(info.Exposure.Entity.AngleList[index + 1]);
            ExecuteCommand(p, query);
        }

        /// <summary>
        /// Sends the angle one position before the current one.
        /// </summary>
        private void ExecuteAngleDecrementCommand(CameraProtocol p, CameraInformation info)
        {
            var index = info.Exposure.Entity.AngleList.Select((item, index) => new { Index = index, Item = item })
                .FirstOrDefault(item => item.Item == info.Exposure.Entity.AngleValue).Index;
            var query = p.CreateChangeExposureAngleQuery(info.Exposure.Entity.AngleList[index - 1]);
            ExecuteCommand(p, query);
        }

        private void ExecuteClearScanIncrementCommand(CameraProtocol p, CameraInformation info)
        {
            // A camera that supports clear-scan shift gets a relative +1 step; otherwise the
            // absolute value is raised.
            if (info.CanUseClearScanShift.Entity)
            {
                var query = p.CreateChangeExposureClearScanShiftQuery(1);
                ExecuteCommand(p, query);
            }
            else
            {
                // The absolute step is 0.01. Example: 60.00 becomes 60.01.
                var query = p.CreateChangeExposureClearScanQuery(info.Exposure.Entity.ClearScanValue + 0.01);
                ExecuteCommand(p, query);
            }
        }

        /// <summary>
        /// Mirrors the increment: a -1 shift, or the absolute value lowered by 0.01.
        /// </summary>
        private void ExecuteClearScanDecrementCommand(CameraProtocol p, CameraInformation info)
        {
            if (info.CanUseClearScanShift.Entity)
            {
                var query = p.CreateChangeExposureClearScanShiftQuery(-1);
                ExecuteCommand(p, query);
            }
            else
            {
                var query = p.CreateChangeExposureClearScanQuery(info.Exposure.Entity.ClearScanValue - 0.01);
                ExecuteCommand(p, query);
            }
        }

        /// <summary>
        /// n decides the direction of the step. With shift support for the current F or T mode, the
        /// increment sends -1; without it, the list index moves +1.
        /// </summary>
        private void ExecuteIrisIncrementCommand(CameraProtocol p, CameraInformation info)
        {
            int n = 1;
            if (info.Exposure.Entity.CurrentIrisFTMode == Exposure.IrisFTMode.FValue)
            {
                // Example: in FValue mode with CanUseIrisShift, an increment sends a shift of -1.
                // Without shift support, n stays 1 and the list index moves forward.
                n = info.Exposure.Entity.CanUseIrisShift ? -1 : 1;
            }
            else
            {
                n = info.Exposure.Entity.CanUseIrisTShift ? -1 : 1;
            }

            ExecuteIrisCommand(p, info, n);
        }

        /// <summary>
        /// The exact mirror of the increment: +1 when shift is supported, -1 for the list index
        /// otherwise.
        /// </summary>
        private void ExecuteIrisDecrementCommand(CameraProtocol p, CameraInformation info)
        {
            int n = -1;
            if (info.Exposure.Entity.CurrentIrisFTMode == Exposure.IrisFTMode.FValue)
            {
                n = info.Exposure.Entity.CanUseIrisShift ? 1 : -1;
            }
            else
            {
                n = info.Exposure.Entity.CanUseIrisTShift ? 1 : -1;
            }

            ExecuteIrisCommand(p, info, n);
        }

        /// <summary>
        /// FValue mode uses IrisShift or IrisList; every other mode uses IrisTShift or
        /// IrisTValueList. Either way the query carries the current F/T mode.
        /// </summary>
        private void ExecuteIrisCommand(CameraProtocol p, CameraInformation info, int n)
        {
            if (info.Exposure.Entity.CurrentIrisFTMode == Exposure.IrisFTMode.FValue)
            {
                if (info.Exposure.Entity.CanUseIrisShift)
                {
                    var query = p.CreateChangeExposureIrisShiftQuery(n);
                    ExecuteCommand(p, query);
                }
                else
                {
                    // Finds the current F value in IrisList by equality and moves n positions from
                    // it.
                    var index = info.Exposure.Entity.IrisList.Select((item, index) => new { Index = index, Item = item })
                        .FirstOrDefault(item => item.Item == info.Exposure.Entity.IrisValue).Index;
                    var query = p.CreateChangeExposureIrisQuery(info.Exposure.Entity.IrisList[index + n], info.Exposure.Entity.CurrentIrisFTMode);
                    ExecuteCommand(p, query);
                }
            }
            else
            {
                if (info.Exposure.Entity.CanUseIrisTShift)
                {
                    var query = p.CreateChangeExposureIrisTShiftQuery(n);
                    ExecuteCommand(p, query);
                }
                else
                {
                    // The same lookup in IrisTValueList, using the current T value.
                    var index = info.Exposure.Entity.IrisTValueList.Select((item, index) => new { Index = index, Item = item })
                        .FirstOrDefault(item => item.Item == info.Exposure.Entity.IrisTValue).Index;
                    var query = p.CreateChangeExposureIrisQuery(info.Exposure.Entity.IrisTValueList[index + n], info.Exposure.Entity.CurrentIrisFTMode);
                    ExecuteCommand(p, query);
                }
            }
        }

        /// <summary>
        /// Fire-and-forget: the caller does not wait for the session to close.
        /// </summary>
        private async void CloseSession(CameraProtocol p)
        {
            await p.CloseSession();
        }

        /// <summary>
        /// Logs the host and the query, then awaits the protocol's general command sender; callers
        /// do not wait for it to finish.
        /// </summary>
        private async void ExecuteCommand(CameraProtocol p, CameraProtocol.Query query)
        {
            Logger.Info($"{p.Host}, {query}");
            await p.ExecuteCommand(query);
        }
        /// <summary>
        /// Same pattern, sending through the protocol's add-on tracking channel.
        /// </summary>
        private async void ExecuteAddonTrackingCommand(CameraProtocol p, CameraProtocol.Query query)
        {
            Logger.Info($"{p.Host}, {query}");
            await p.ExecuteAddonTrackingCommand(query);
        }
        /// <summary>
        /// Same pattern, sending through the protocol's add-on loop channel.
        /// </summary>
        private async void ExecuteAddonLoopCommand(CameraProtocol p, CameraProtocol.Query query)
        {
            Logger.Info($"{p.Host}, {query}");
            await p.ExecuteAddonLoopCommand(query);
        }

        /// <summary>
        /// The pan, tilt and zoom bases are the home-position strings prepared in the
        /// ClickCenteringAction case.
        /// </summary>
        private async void ExecuteClickCentering(CameraProtocol p, Point position, Size imageSize, Size imageAreaSize, string panBase, string tiltBase, string zoomBase)
        {
            try
            {
                // The query is built asynchronously from the click position, the image sizes and
                // the bases, then sent.
                var query = await p.CreateClickCenteringQuery(position, imageSize, imageAreaSize, panBase, tiltBase, zoomBase);
                ExecuteCommand(p, query);
            }
            catch (Exception e)
            {
                Logger.Error(e, $"{p.CreateClickCenteringQuery(position, imageSize, imageAreaSize, panBase, tiltBase, zoomBase)}");
            }
        }

        /// <summary>
        /// The touch-focus query is built asynchronously from the given coordinates, then sent.
        /// </summary>
        private async void ExecuteTouchFocus(CameraProtocol p, int xPosigion, int yPosition)
        {
            var query = await p.CreateTouchFocusQuery(xPosigion, yPosition);
            ExecuteCommand(p, query);
        }

        /// <summary>
        /// Same as ExecuteTouchFocus, but uses the protocol's query variant that also stops
        /// tracking.
        /// </summary>
        private async void ExecuteTouchFocusWithStopTracking(CameraProtocol p, int xPosigion, int yPosition)
        {
            var query = await p.CreateTouchFocusQueryWithStopTracking(xPosigion, yPosition);
            ExecuteCommand(p, query);
        }

        /// <summary>
        /// When isForward is false, Right and Left swap. Stop stays Stop, and any other value, such
        /// as None, maps to None.
        /// </summary>
        private PanParameter ApplyPanDirectionConfig(PanParameter panParameter, bool isForward)
        {
            switch (panParameter)
            {
                case PanParameter.Right: return isForward ? panParameter : PanParameter.Left;
                case PanParameter.Left: return isForward ? panParameter : PanParameter.Right;
                case PanParameter.Stop: return PanParameter.Stop;
                default: return PanParameter.None;
            }
        }

        /// <summary>
        /// When isForward is false, Up and Down swap; Stop and other values are handled as for pan.
        /// </summary>
        private TiltParameter ApplyTiltDirectionConfig(TiltParameter tiltParameter, bool isForward)
        {
            switch (tiltParameter)
            {
                case TiltParameter.Up: return isForward ? tiltParameter : TiltParameter.Down;
                case TiltParameter.Down: return isForward ? tiltParameter : TiltParameter.Up;
                case TiltParameter.Stop: return TiltParameter.Stop;
                default: return TiltParameter.None;
            }
        }

        /// <summary>
        /// When isForward is false, Tele and Wide swap. Example: Tele with isForward false gives
        /// Wide.
        /// </summary>
        private ZoomParameter ApplyZoomDirectionConfig(ZoomParameter zoomParameter, bool isForward)
        {
            switch (zoomParameter)
            {
                case ZoomParameter.Tele: return isForward ? zoomParameter : ZoomParameter.Wide;
                case ZoomParameter.Wide: return isForward ? zoomParameter : ZoomParameter.Tele;
                case ZoomParameter.Stop: return ZoomParameter.Stop;
                default: return ZoomParameter.None;
            }
        }

        /// <summary>
        /// Always marks the change as a single-selection change for the given order number. Single
        /// still requires exactly one selected group.
        /// </summary>
        private ControlCameraSelectionChangedAction CreateControlCameraSelectionChangedAction(int selectedNumber, IStore<State> store)
        {
            var selectedCamera = store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.SingleOrDefault(l => l.Order == selectedNumber);

            return new ControlCameraSelectionChangedAction
            {
                ChangeControlNumber = selectedNumber,
                IsSingleSelectionChanged = true
            };
        }

        /// <summary>
        /// Returns the largest Order among group cameras whose MAC address is not in
        /// outOfControlList. It starts at 0, so it returns 0 when every camera is excluded or all
        /// orders are at most 0.
        /// </summary>
        private int FindMaximumOrder(List<GroupCamera> groupCameraList, IEnumerable<Camera> outOfControlList)
        {
            int maxOrder = 0;
            groupCameraList.ForEach(cl =>
            {
                if (!outOfControlList.Any(a => a.MacAddress == cl.MacAddress))
                {
                    if (maxOrder < cl.Order) maxOrder = cl.Order;
                }
            });
            return maxOrder;
        }
        /// <summary>
        /// Returns the smallest Order among cameras that are not excluded. Example: orders {2, 5,
        /// -1} with none excluded gives -1.
        /// </summary>
        private int FindMinimumOrder(List<GroupCamera> groupCameraList, IEnumerable<Camera> outOfControlList)
        {
            // The start value of 10 is returned when every camera is excluded or all remaining
            // orders are 10 or more.
            int minOrder = 10;
            groupCameraList.ForEach(cl =>
            {
                if (!outOfControlList.Any(a => a.MacAddress == cl.MacAddress))
                {
                    if (minOrder > cl.Order) minOrder = cl.Order;
                }
            });
            return minOrder;
        }

    }
}
