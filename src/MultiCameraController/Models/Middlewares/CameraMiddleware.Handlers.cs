/*
 * Turns control actions into camera queries, one handler per action, where each handler is a
 * lambda taking one CameraProtocol. Each handler reads its input from an action field of this
 * class, such as zoomButtonUpDownAction. It builds a query with one of the protocol's own Create
 * methods and hands the protocol and query to cqe.ExecuteCommand. Some handlers first read the
 * store's current state and return without sending when the camera is in the wrong CameraState,
 * not enabled for control, missing from CameraInformationTable, or when
 * InformationViewDependencyList does not report the function as CanUseStatus.Enable; the others
 * send unconditionally. Because inputs come from fields rather than parameters, the matching
 * action field must be set before a handler runs, and each read of these expression-bodied
 * properties yields a new delegate.
 */
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.States;
using MultiCameraController.Service;
using NLog;
using Redux;
using System;
using System.Linq;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラに関するミドルウェア
    /// </summary>
    public partial class CameraMiddleware
    {
        /// <summary>
        /// スタンバイ状態のカメラに電源オンのクエリを送信し、カメラを起動させます。
        /// スタンバイ状態ではないカメラ、または制御対象外のカメラには何も行いません。
        /// </summary>
        protected override Action<CameraProtocol> HandleSendCameraStartCommand => p =>
        {
            // スタンバイ状態以外の場合は抜ける
            var state = store.GetState();
            var cameraList = state.ApplicationState.CameraList.Entity;
            // The entry whose MacAddress equals p.MacAddress must be in Standby and have control
            // enabled; a protocol whose MAC is not in CameraList at all also fails the Any and
            // returns without sending.
            if (!cameraList.Where(c => c.State == CameraState.Standby && c.IsControlEnabled == true).Any(c => c.MacAddress == p.MacAddress)) return;

            // The power-on query is built by p itself, so its content is whatever this protocol
            // produces for its camera; cqe receives both the protocol and the query.
            cqe.ExecuteCommand(p, p.CreatePowerOnQuery());
        };

        /// <summary>
        /// 接続中のカメラにスタンバイのクエリを送信し、カメラを停止させます。
        /// 接続中ではないカメラ、制御対象外のカメラ、スタンバイ操作が有効ではないカメラには何も行いません。
        /// </summary>
        protected override Action<CameraProtocol> HandleSendCameraStopCommand => p =>
        {
            // 接続完了状態以外の場合は抜ける
            var state = store.GetState();
            var cameraList = state.ApplicationState.CameraList.Entity;
            // Because && short-circuits, only Connectable, control-enabled cameras reach the
            // dependency lookup, which reads each one's information entry by indexer and requires
            // Standby to be CanUseStatus.Enable. The MAC match is applied last in Any, so this
            // lookup runs for every qualifying camera in the list, not only for p.
            if (!cameraList.Where(c => c.State == CameraState.Connectable && c.IsControlEnabled == true
                                      && InformationViewDependencyList.Instance.CheckDependency(state.InformationState.CameraInformationTable[c.MacAddress], ViewDependencyFunction.Standby) == CanUseStatus.Enable)
                           .Any(c => c.MacAddress == p.MacAddress)) return;

            // Reached only when p's camera is connectable, enabled and allowed to go to standby;
            // the standby query is then sent once for this protocol.
            cqe.ExecuteCommand(p, p.CreateStandbyQuery());
        };

        /// <summary>
        /// 録画開始のクエリをカメラに送ります。
        /// 録画停止中、もしくはフレーム記録モードの場合で、録画のオン・オフの両方に対応しているカメラのみが対象です。
        /// </summary>
        protected override Action<CameraProtocol> HandleStartMediaRecordingCommand => p =>
        {
            // 接続完了状態以外の場合は抜ける
            var state = store.GetState();
            var cameraList = state.ApplicationState.CameraList.Entity;
            // Same connection guard as the stop handler but without a dependency check: recording
            // start is attempted only on a Connectable, control-enabled camera with p's MAC.
            if (!cameraList.Where(c => c.State == CameraState.Connectable && c.IsControlEnabled == true).Any(c => c.MacAddress == p.MacAddress)) return;

            // A camera with no information entry returns here, before any of its recording
            // capabilities are read.
            if (!state.InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;
            // CanUseMediaRecording gates the whole feature for this camera; when false nothing is
            // sent.
            if (!ci.CanUseMediaRecording.Entity) return;

            var mediaRecording = ci.MediaRecording.Entity;
            // Returns only when both conditions hold, so the query goes out when recording is
            // currently Off, or in Frame recording mode whatever the current state; for example On
            // with mode Frame passes, while On with any other mode returns.
            if (mediaRecording.CurrentRecState != RecState.Off && ci.RecordingMode.Entity != MediaRecordingMode.Frame) return;

            // 録画のオン・オフの両方に対応している場合のみ送信する
            if (!mediaRecording.RecStateList.Any(m => m == RecState.On)) return;
            // Together with the previous line this requires RecStateList to contain both On and
            // Off; an empty list, or one holding only On, returns without sending.
            if (!mediaRecording.RecStateList.Any(m => m == RecState.Off)) return;

            cqe.ExecuteCommand(p, p.CreateChangeStartRecordQuery());
        };

        /// <summary>
        /// ズームボタンの操作時にズームのクエリをカメラに送ります。
        /// 停止操作の場合は、少し時間をおいて停止コマンドも送信します。
        /// </summary>
        protected override Action<CameraProtocol> HandleMoveControlZoomCommand => p =>
        {
            var state = store.GetState();
            // Entries are read from this table by indexer below rather than with TryGetValue, so
            // this handler relies on p's MAC already having an entry.
            var informationTable = state.InformationState.CameraInformationTable;

            // Zoom is refused unless ZoomControl is CanUseStatus.Enable for this camera; no
            // CameraState or IsControlEnabled check is made here, unlike the start and stop
            // handlers.
            if (InformationViewDependencyList.Instance.CheckDependency(informationTable[p.MacAddress], ViewDependencyFunction.ZoomControl) != CanUseStatus.Enable) return;

            double maxZSpeed = informationTable[p.MacAddress].MaxZoomSpeed.Entity;
            double translateZSpeedPercentage = state.ApplicationState.ZSpeedPercentage.Entity;

            // The speed sent is the camera's MaxZoomSpeed scaled by the application-wide
            // ZSpeedPercentage; for example 50 times 0.25 gives 12.5.
            double zSpeedValue = maxZSpeed * translateZSpeedPercentage;

            // Rounding away from zero turns 12.5 into 13 rather than the default banker's 12, and
            // -2.5 into -3; Floor then leaves the already whole value unchanged and the cast gives
            // an int. The zoom direction comes from zoomButtonUpDownAction.Parameter.
            cqe.ExecuteCommand(p, p.CreateControlZoomQuery(
                this.zoomButtonUpDownAction.Parameter,
                (int)Math.Floor(Math.Round(zSpeedValue, MidpointRounding.AwayFromZero))
                ));

            // For a Stop press, the zoom query just sent already carries Stop, and a second stop
            // is scheduled through cqe after a short delay.
            if (zoomButtonUpDownAction.Parameter == ZoomParameter.Stop)
            {
                // The call is not awaited, so the handler returns at once while the delayed stop
                // proceeds on its own; it is given the protocols field and the whole action rather
                // than p alone.
                cqe.SendStopCommandAfterAFewMillisecondsAsync(protocols, zoomButtonUpDownAction);
            }
        };

        /// <summary>
        /// ジョイスティックを移動させた場合のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleJoystickPtOperation => p =>
        {
            // Pan and tilt need PTControl to be Enable; the information entry is read by indexer,
            // so p's MAC must already be in CameraInformationTable.
            if (InformationViewDependencyList.Instance.CheckDependency(store.GetState().InformationState.CameraInformationTable[p.MacAddress], ViewDependencyFunction.PTControl) != CanUseStatus.Enable) return;

            // SingleOrDefault throws when more than one camera in CameraList shares p's MAC and
            // yields the default when none does; only the camera's PtSpeedControlMode is taken
            // from it.
            var camera = store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(c => c.MacAddress == p.MacAddress);
            // PT parameters, pan, tilt and slider values all come from joystickPtOperationAction,
            // so that field must describe the current joystick movement when this handler runs.
            cqe.ExecuteCommand(p, p.CreateControlPtQueryFromJoystick(joystickPtOperationAction.PtParameters, joystickPtOperationAction.PanValue, joystickPtOperationAction.TiltValue, joystickPtOperationAction.SliderValue, camera.PtSpeedControlMode));
        };

        /// <summary>
        /// ジョイスティックを移動させた場合のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleJoystickZoomOperation => p =>
        {
            // Unlike the PT handler, a missing information entry is tolerated here and just ends
            // the handler.
            if (!store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;
            // Joystick zoom uses the same ZoomControl gate as the zoom buttons.
            if (InformationViewDependencyList.Instance.CheckDependency(ci, ViewDependencyFunction.ZoomControl) != CanUseStatus.Enable) return;

            if (InformationViewDependencyList.Instance.CheckDependency(store.GetState().InformationState.CameraInformationTable[p.MacAddress], ViewDependencyFunction.ZoomControl) != CanUseStatus.Enable) return;

            // The zoom and slider values go to the query builder as the action holds them; the
            // ZSpeedPercentage scaling used by the button handler is not applied here.
            cqe.ExecuteCommand(p, p.CreateControlZoomQueryFromJoystick(joystickZoomOperationAction.ZoomParameter, joystickZoomOperationAction.ZoomValue, joystickZoomOperationAction.SliderValue));
        };

        /// <summary>
        /// 記録コマンドの状態変更のクエリを送信します。
        /// </summary>
        protected override Action<CameraProtocol> HandleRecordingCommandChanged => p =>
        {
            // No state or dependency check: the recording command mode is sent to whatever
            // protocol the handler is given.
            cqe.ExecuteCommand(p, p.CreateChangeRecordingCommandQuery(recordingCommandChangedAction.Mode));
        };

        /// <summary>
        /// ワンショットAWBボタンクリック時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleOneshotWhiteBalanceButtonClicked => p =>
        {
            // Like the other unguarded handlers, the query is sent as soon as the handler runs,
            // with only the action's Mode as input.
            cqe.ExecuteCommand(p, p.CreateOneshotWhiteBalanceQuery(oneshotWhiteBalanceButtonClickedAction.Mode));
        };

        /// <summary>
        /// ホワイトバランスモード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleWhiteBalanceModeChanged => p =>
        {
            // The white balance mode is sent with no check of the camera's capabilities.
            cqe.ExecuteCommand(p, p.CreateChangeWhiteBalanceModeQuery(whiteBalanceModeChangedAction.Mode));
        };

        /// <summary>
        /// 色温度変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleColorTemperatureChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeColorTemperatureQuery(colorTemperatureChangedAction.Value));
        };

        /// <summary>
        /// R/Bゲイン変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleWhiteBalanceRBGainChanged => p =>
        {
            // R and B gains go out in one query, so a change to either sends both values as the
            // action holds them.
            cqe.ExecuteCommand(p, p.CreateChangeRBGainQuery(whiteBalanceRBGainChangedAction.RGainValue, whiteBalanceRBGainChangedAction.BGainValue));
        };

        /// <summary>
        /// WB CC変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleWBCCChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeWhiteBalanceCCQuery(whiteBalanceCCChangedAction.Value));
        };

        /// <summary>
        /// AWBロック変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleAWBLockChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeAWBLockQuery(aWBLockChangedAction.Value));
        };

        /// <summary>
        /// フォーカスのNEARボタンが押下された際、速度指定付きのフォーカス操作クエリをカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleFocusNearButtonDown => p =>
        {
            // The focus handlers look up the entry with TryGetValue, so an unknown camera returns
            // here instead of being indexed.
            if (!store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;
            // The single Focus function gates all three focus operations in this file: NEAR, FAR
            // and the mode toggle.
            if (InformationViewDependencyList.Instance.CheckDependency(ci, ViewDependencyFunction.Focus) != CanUseStatus.Enable)
                return;

            // The action's Parameter is passed unchanged to the protocol's NEAR query with speed.
            cqe.ExecuteCommand(p, p.CreateControlFocusNearQueryWithSpeed(focusNearButtonDownAction.Parameter));
        };

        /// <summary>
        /// フォーカスのFARボタンが押下された際、速度指定付きのフォーカス操作クエリをカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleFocusFarButtonDown => p =>
        {
            if (!store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;
            if (InformationViewDependencyList.Instance.CheckDependency(ci, ViewDependencyFunction.Focus) != CanUseStatus.Enable)
                return;

            // Mirrors the NEAR handler with the FAR query; each handler reads its own action
            // field.
            cqe.ExecuteCommand(p, p.CreateControlFocusFarQueryWithSpeed(focusFarButtonDownAction.Parameter));
        };

        /// <summary>
        /// フォーカスモードのトグルボタンが押下された際、フォーカスモード変更のクエリをカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleFocusModeToggleButtonClicked => p =>
        {
            if (!store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;
            // Mode toggling is allowed under the same Focus status as the NEAR and FAR buttons.
            if (InformationViewDependencyList.Instance.CheckDependency(ci, ViewDependencyFunction.Focus) != CanUseStatus.Enable)
                return;

            cqe.ExecuteCommand(p, p.CreateChangeFocusModeQuery(focusModeToggleButtonClickedAction.Mode));
        };

        /// <summary>
        /// 撮影モード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleShootingModeChanged => p =>
        {
            // Shooting mode and the exposure settings below are sent with no check of camera state
            // or capability.
            cqe.ExecuteCommand(p, p.CreateChangeShootingModeQuery(shootingModeChangedAction.Mode));
        };

        /// <summary>
        /// 露出補正値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureCompensationChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureCompensationQuery(exposureCompensationChangedAction.ExposureCompensationValue));
        };

        /// <summary>
        /// ゲイン値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureGainChanged => p =>
        {
            // Gain value and gain mode arrive as separate actions, and each sends its own query.
            cqe.ExecuteCommand(p, p.CreateChangeExposureGainQuery(exposureGainChangedAction.GainValue));
        };

        /// <summary>
        /// ゲインモード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureGainModeChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureGainModeQuery(exposureGainModeChangedAction.Mode));
        };

        /// <summary>
        /// ISO値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureIsoChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureIsoQuery(exposureIsoChangedAction.IsoValue));
        };

        /// <summary>
        /// ISOモード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureIsoModeChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureIsoModeQuery(exposureIsoModeChangedAction.Mode));
        };

        /// <summary>
        /// BaseISO値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureBaseIsoChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureBaseIsoQuery(exposureBaseIsoChangedAction.BaseIsoValue));
        };

        /// <summary>
        /// アイリス値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureIrisChanged => p =>
        {
            // The information entry is required here because the iris query also needs the
            // camera's current mode from it.
            if (!store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;
            if (InformationViewDependencyList.Instance.CheckDependency(ci, ViewDependencyFunction.Iris) != CanUseStatus.Enable)
                return;

            // The requested iris value is paired with CurrentIrisFTMode read from the camera's
            // Exposure entity, so the value is sent together with the mode the camera currently
            // reports.
            cqe.ExecuteCommand(p, p.CreateChangeExposureIrisQuery(exposureIrisChangedAction.IrisValue, ci.Exposure.Entity.CurrentIrisFTMode));
        };

        /// <summary>
        /// アイリスモード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureIrisModeChanged => p =>
        {
            if (!store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;
            // Iris mode is gated by IrisMode rather than Iris, so a camera can allow changing one
            // of value and mode without the other.
            if (InformationViewDependencyList.Instance.CheckDependency(ci, ViewDependencyFunction.IrisMode) != CanUseStatus.Enable)
                return;

            cqe.ExecuteCommand(p, p.CreateChangeExposureIrisModeQuery(exposureIrisModeChangedAction.Mode));
        };

        /// <summary>
        /// NDフィルタ変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureNdFilterChanged => p =>
        {
            // ND filter value and ND filter mode are sent without any gate.
            cqe.ExecuteCommand(p, p.CreateChangeExposureNdFilterQuery(exposureNdFilterChangedAction.NdFilter));
        };

        /// <summary>
        /// NDフィルタモード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureNdFilterModeChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureNdFilterModeQuery(exposureNdFilterModeChangedAction.Mode));
        };

        /// <summary>
        /// シャッタースピードモード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureShutterSpeedModeChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureShutterSpeedModeQuery(exposureShutterSpeedModeChangedAction.Mode));
        };

        /// <summary>
        /// シャッタースピード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureShutterSpeedChanged => p =>
        {
            // Shutter speed can be set as a value, an angle or a clear scan value; each arrives as
            // its own action and builds its own query.
            cqe.ExecuteCommand(p, p.CreateChangeExposureShutterSpeedQuery(exposureShutterSpeedChangedAction.ShutterSpeedValue));
        };

        /// <summary>
        /// シャッタースピード 角度変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureAngleChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureAngleQuery(exposureAngleChangedAction.AngleValue));
        };

        /// <summary>
        /// シャッタースピード クリアスキャン値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureClearScanChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureClearScanQuery(exposureClearScanChangedAction.ClearScanValue));
        };

        /// <summary>
        /// 赤外線モード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureInfraredModeChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeExposureInfraredModeQuery(exposureInfraredModeChangedAction.Mode));
        };

        /// <summary>
        /// EnhancedNDフィルタのモード変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleExposureEnhancedNdFilterChanged => p =>
        {
            // The action's Value is what goes into the enhanced ND filter mode query.
            cqe.ExecuteCommand(p, p.CreateChangeExposureEnhancedNdFilterModeQuery(exposureEnhancedNdFilterChangedAction.Value));
        };

        /// <summary>
        /// トレースの記録開始のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleStartTraceRecordClicked => p =>
        {
            // Trace recording starts only for a camera with an information entry; without one the
            // handler does nothing, and no dependency check is made.
            if (store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci))
            {
                // Two thumbnail inputs are collected: whether this camera supports trace
                // thumbnails, and the application-wide IsUpdateThumbnailImage setting; both are
                // passed on for the query builder to combine.
                var canUseThumbnail = ci.CanUseTraceThumbnail.Entity;
                var isUpdate = store.GetState().ApplicationState.IsUpdateThumbnailImage.Entity;

                // Trace number, whether camera settings are recorded, and the name come from
                // startTraceRecordClickedAction.
                cqe.ExecuteCommand(p, p.CreateStartTraceRecordQuery(
                    startTraceRecordClickedAction.Number,
                    startTraceRecordClickedAction.IsRecordCameraSetting,
                    startTraceRecordClickedAction.Name,
                    isUpdate,
                    canUseThumbnail
                    ));
            }
        };

        /// <summary>
        /// トレースを単再生するクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleSinglePlayTraceClicked => p =>
        {
            // Playing a trace needs only the trace number and has no guard.
            cqe.ExecuteCommand(p, p.CreatePlayTraceQuery(singlePlayTraceClickedAction.Number));
        };

        /// <summary>
        /// トレースデータを削除するクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleDeleteTrace => p =>
        {
            // Deleting a trace sends only the number and needs no information entry, unlike
            // deleting a preset.
            cqe.ExecuteCommand(p, p.CreateDeleteTraceQuery(deleteTraceAction.Number));
        };

        /// <summary>
        /// トレースデータ名を変更するクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleTraceNameChanged => p =>
        {
            // Renaming a trace sends the number and the new name from the action.
            cqe.ExecuteCommand(p, p.CreateChangeTraceNameQuery(changeTraceNameClickedAction.Number, changeTraceNameClickedAction.Name));
        };

        /// <summary>
        /// プリセットデータを削除するクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleDeletePreset => p =>
        {
            var state = this.store.GetState();
            // The entry is needed for CanUsePresetThumbnail; an unknown camera returns without
            // deleting anything.
            if (!state.InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;

            // Whether a preset name can be set comes from the action, while thumbnail support
            // comes from the camera's information.
            cqe.ExecuteCommand(p, p.CreateDeletePresetQuery(deletePresetAction.PresetNumber, deletePresetAction.CanSetPresetName, ci.CanUsePresetThumbnail.Entity));
        };

        /// <summary>
        /// CreatePresetSettingClickedAction がディスパッチされた際に、実際にクエリを生成・送信するためのハンドラー関数を定義します。
        /// </summary>
        /// <remarks>
        /// ユーザーの GUI 操作（例えばプリセットボタンのクリック）によって発生した
        /// 意図（Action）を、カメラの制御コマンドに変換する責務を担っています。
        /// </remarks>
        protected override Action<CameraProtocol> HandleCreatePresetSetting => p =>
        {
            // 1. アプリケーションの最新状態（Redux store からの取得）
            // カメラの能力（どのパラメータが読み書き可能か）を把握するために使用します。
            var state = this.store.GetState();
            // Without an information entry the camera's preset capabilities cannot be read, so
            // nothing is sent.
            if (!state.InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;

            // 2. プロトコルの生成系メソッドの実行
            cqe.ExecuteCommand(p, p.CreateSetPresetQuery(createPresetSettingClickedAction.PresetNumber
                                                                     , createPresetSettingClickedAction.PresetName
                                                                     , createPresetSettingClickedAction.IsPTZF
                                                                     , createPresetSettingClickedAction.PtzSpeed
                                                                     , createPresetSettingClickedAction.IsCameraSetting
                                                                     , store.GetState().ApplicationState.IsUpdateThumbnailImage.Entity
                                                                     , createPresetSettingClickedAction.CanSetPresetName
                                                                     , createPresetSettingClickedAction.CanSetLensCorrect
                                                                     , ci.CanUsePresetPTSpeed.Entity
                                                                     , ci.CanUsePresetThumbnail.Entity
                                                                     ));
        };

        /// <summary>
        /// プリセットの名称を変更するクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandlePresetNameChanged => p =>
        {
            // Renaming a preset has no guard and takes no capability input, unlike creating or
            // deleting one.
            cqe.ExecuteCommand(p, p.CreateChangePresetNameQuery(changePresetNameClickedAction.PresetNumber, changePresetNameClickedAction.PresetName));
        };

        /// <summary>
        /// シャープネスレベル変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailSharpnessLevelChanged => p =>
        {
            // The image detail handlers from here on each send one value from their action with no
            // state check.
            cqe.ExecuteCommand(p, p.CreateChangeSharpnessLevelQuery(imageDetailSharpnessLevelChangedAction.SharpnessLevelValue));
        };

        /// <summary>
        /// シャープネス制限値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailSharpnessLimitChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeSharpnessLimitQuery(imageDetailSharpnessLimitChangedAction.SharpnessLimitValue));
        };

        /// <summary>
        /// BlackMasterPedestal値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailBlackMasterPedestalChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeBlackMasterPedestalQuery(imageDetailBlackMasterPedestalChangedAction.BlackMasterPedestalValue));
        };

        /// <summary>
        /// BlackMasterBlackRed値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailBlackMasterBlackRedChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeBlackMasterBlackRedQuery(imageDetailBlackMasterBlackRedChangedAction.BlackMasterBlackRedValue));
        };

        /// <summary>
        /// BlackMasterBlackBlue値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailBlackMasterBlackBlueChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeBlackMasterBlackBlueQuery(imageDetailBlackMasterBlackBlueChangedAction.BlackMasterBlackBlueValue));
        };

        /// <summary>
        /// BlackGammaLebel値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailBlackGammaLebelChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeBlackGammaLebelQuery(imageDetailBlackGammaLebelChangedAction.BlackGammaLebelValue));
        };

        /// <summary>
        /// BlackGammaRangeValue値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailBlackGammaRangeChanged => p =>
        {
            // The black gamma range is sent as the action holds it, separate from its level and
            // point.
            cqe.ExecuteCommand(p, p.CreateChangeBlackGammaRangeQuery(imageDetailBlackGammaRangeChangedAction.BlackGammaRangeValue));
        };

        /// <summary>
        /// BlackGammaPoint値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailBlackGammaPointChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeBlackGammaPointQuery(imageDetailBlackGammaPointChangedAction.BlackGammaPointValue));
        };

        /// <summary>
        /// KneeSlope値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailKneeSlopeChanged => p =>
        {
            // Knee slope, point and saturation each build their own query.
            cqe.ExecuteCommand(p, p.CreateChangeKneeSlopeQuery(imageDetailKneeSlopeChangedAction.KneeSlopeValue));
        };

        /// <summary>
        /// KneePoint値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailKneePointChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeKneePointQuery(imageDetailKneePointChangedAction.KneePointValue));
        };

        /// <summary>
        /// KneeSaturation値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailKneeSaturationChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeKneeSaturationQuery(imageDetailKneeSaturationChangedAction.KneeSaturationValue));
        };

        /// <summary>
        /// WB_R値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleWBColorMatrixWhiteBalanceRGainChanged => p =>
        {
            // Colour matrix white balance gains go one channel per query, unlike the paired R/B
            // gain handler above.
            cqe.ExecuteCommand(p, p.CreateChangeWhiteBalanceRGainQuery(wBColorMatrixWhiteBalanceRGainChangedAction.WhiteBalanceRGainValue));
        };

        /// <summary>
        /// WB_G値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleWBColorMatrixWhiteBalanceGGainChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeWhiteBalanceGGainQuery(wBColorMatrixWhiteBalanceGGainChangedAction.WhiteBalanceGGainValue));
        };

        /// <summary>
        /// WB_B値変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleWBColorMatrixWhiteBalanceBGainChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeWhiteBalanceBGainQuery(wBColorMatrixWhiteBalanceBGainChangedAction.WhiteBalanceBGainValue));
        };

        /// <summary>
        /// ImageDetail KneeActive値の変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailKneeActiveChanged => p =>
        {
            // Knee active and knee automatic are separate switches, each with its own query.
            cqe.ExecuteCommand(p, p.CreateChangeImageDetailKneeActiveQuery(imageDetailKneeActiveChangedAction.Active));
        };

        /// <summary>
        /// ImageDetail KneeAutomatic値の変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleImageDetailKneeAutomaticChanged => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeImageDetailKneeAutomaticQuery(imageDetailKneeAutomaticChangedAction.Automatic));
        };

        /// <summary>
        /// OSD操作変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleOSDButtonClicked => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeOSDQuery(oSDButtonClickedAction.Value));
        };

        /// <summary>
        /// OSDメニューの種類変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleOSDTypeChange => p =>
        {
            // The OSD menu type and the OSD button operation are separate queries.
            cqe.ExecuteCommand(p, p.CreateChangeOSDMenuTypeQuery(oSDTypeChangeAction.Type));
        };

        /// <summary>
        /// OSD表示変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleOnOSDVisibilityChanged => p =>
        {
            // The OSD visibility query carries both the mode and the output number it applies to.
            cqe.ExecuteCommand(p, p.CreateChangeOSDModeQuery(onOSDVisibilityChangedAction.Mode, onOSDVisibilityChangedAction.OutputNumber));
        };

        /// <summary>
        /// CustomPicture操作変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleCustomPictureChange => p =>
        {
            cqe.ExecuteCommand(p, p.CreateChangeCustomPictureQuery(customPictureChangeAction.Value));
        };

        /// <summary>
        /// CustomPictureProtect操作変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleCustomPictureProtectChange => p =>
        {
            // Protection takes both a value and a mode from the action.
            cqe.ExecuteCommand(p, p.CreateChangeCustomPictureProtectQuery(customPictureProtectChangeAction.Value, customPictureProtectChangeAction.Mode));
        };

        /// <summary>
        /// Assign有効ボタンの操作時、クエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleAssignButtonClicked => p =>
        {
            // Assign sends only the number carried by the action.
            cqe.ExecuteCommand(p, p.CreateAssignQuery(assignButtonClickedAction.Number));
        };

        /// <summary>
        /// FocusDetectFaceae変更時のクエリ送信をカメラに送ります。
        /// </summary>
        protected override Action<CameraProtocol> HandleFocusDetectFaceaeChanged => p =>
        {
            // Face detection is sent without the Focus gate that the focus buttons use.
            cqe.ExecuteCommand(p, p.CreateChangeFocusDetectFaceaeQuery(focusDetectFaceaeChangedAction.Mode));
        };
    }
}
