/*
 * Gives CameraMiddleware one entry point per camera operation, each taking the CameraProtocol of
 * one camera. Most entry points hand the protocol to a Handle* method through Run, which calls it
 * at once and returns a task that is already complete. The other entry points build a query on the
 * protocol themselves and send it through the private ExecuteCommand, ExecuteAddonTrackingCommand
 * or ExecuteAddonLoopCommand senders. Where a step depends on camera data, the code reads the
 * store when it runs, through RunWithInformation or a direct lookup, and drops the operation when
 * the data is missing. A few entry points first write fields shared across this middleware
 * (zoomButtonUpDownAction, protocols) and only then call their handler.
 */
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.States;
using MultiCameraController.Service;
using Redux;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// カメラ制御ミドルウェアのサービス部分
    /// Middleware の各caseから呼ばれ、カメラ1台分のクエリ送信をハンドラ(Handle*)、または既存の送信処理に渡す
    /// </summary>
    public partial class CameraMiddleware : CameraControlMiddlewareService
    {
        /// <summary>
        /// Middleware が呼ぶカメラ制御のサービス(このミドルウェア自身)
        /// </summary>
        private CameraMiddleware _cameraControlMiddlewareService => this;

        /// <summary>
        /// ハンドラがクエリを送信する実行者(このミドルウェア自身)
        /// </summary>
        private CameraMiddleware cqe => this;

        #region PTZ
        /// <summary>
        /// ボタン・スライダーによるパン・チルト操作のクエリ送信をカメラに送ります。
        /// </summary>
        internal void ExecutePanTiltControl(CameraProtocol p, PtParameters ptParameters, int ptSliderValue)
        {
            // The information table is keyed by MAC address; a camera with no entry yet gets no
            // pan/tilt query and the call returns silently.
            if (!store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var ci)) return;
            // Only an Enable result lets the operation through; any other CanUseStatus drops it
            // without a message.
            if (InformationViewDependencyList.Instance.CheckDependency(ci, ViewDependencyFunction.PTControl) != CanUseStatus.Enable) return;

            // The camera list supplies the PtSpeedControlMode that goes into the query;
            // SingleOrDefault expects at most one camera per MAC address.
            var camera = store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(c => c.MacAddress == p.MacAddress);
            // The query combines the direction parameters, the slider value and the camera's speed
            // mode, and goes out through the middleware's own fire-and-forget sender.
            cqe.ExecuteCommand(p, p.CreateControlPtQuery(ptParameters, ptSliderValue, camera.PtSpeedControlMode));
        }

        /// <summary>
        /// ジョイスティックによるパン・チルト操作のクエリ送信をカメラに送ります。
        /// </summary>
        internal void ExecutePanTiltControl(CameraProtocol p, PtParameters ptParameters) => HandleJoystickPtOperation(p);

        /// <summary>
        /// ズーム操作のクエリ送信をカメラに送ります。(ズームボタン・スライダー・ジョイスティック・停止)
        /// </summary>
        internal void ExecuteZoomControl(CameraProtocol p, ZoomParameter zoomParameter)
        {
            // Both shared fields are assigned before the handler is called, and each call
            // overwrites whatever an earlier zoom call left in them.
            zoomButtonUpDownAction = new ZoomButtonUpDownAction { Parameter = zoomParameter };
            // The protocols come from every camera the selected group controls, not only from p,
            // and are re-read from the store on each call.
            protocols = MacAddressesToProtocol(ExtractControlledMacAddresses(store));
            HandleMoveControlZoomCommand(p);
        }

        /// <summary>
        /// ズームボタンの操作から、ズームの向きの設定を反映したズームのパラメータを返します。
        /// </summary>
        internal ZoomParameter AssetsActionButton(ZoomButtonUpDownAction action, bool isForward) => ApplyZoomDirectionConfig(action.Parameter, isForward);

        /// <summary>
        /// A stop goes through ExecuteZoomControl with ZoomParameter.Stop, so it also resets the
        /// shared zoom fields.
        /// </summary>
        internal Task ExecuteZoomStop(CameraProtocol p) => Run(p, pr => ExecuteZoomControl(pr, ZoomParameter.Stop));
        #endregion

        #region 電源・録画・ワイパー
        /// <summary>
        /// PowerOn and StandBy call their handlers directly and return nothing, unlike the
        /// Task-returning entry points.
        /// </summary>
        internal void ExecutePowerOn(CameraProtocol p) => HandleSendCameraStartCommand(p);

        internal void ExecuteStandByAndThreadExecuteCancel(CameraProtocol p) => HandleSendCameraStopCommand(p);

        /// <summary>
        /// The task returned by Run is already complete once the handler returns, so awaiting it
        /// does not wait for the camera to answer.
        /// </summary>
        internal Task ExecuteRecStart(CameraProtocol p) => Run(p, HandleStartMediaRecordingCommand);

        /// <summary>
        /// 録画停止のクエリをカメラに送ります。
        /// 録画中、もしくはフレーム記録モードの場合で、録画のオン・オフの両方に対応しているカメラのみが対象です。
        /// </summary>
        internal Task ExecuteRecStop(CameraProtocol p) => Run(p, pr =>
        {
            // The state is read once, so every check below sees the same snapshot.
            var state = store.GetState();
            var cameraList = state.ApplicationState.CameraList.Entity;
            // The camera must be Connectable and have IsControlEnabled set to true; any other
            // camera gets no stop query.
            if (!cameraList.Where(c => c.State == CameraState.Connectable && c.IsControlEnabled == true).Any(c => c.MacAddress == pr.MacAddress)) return;

            if (!state.InformationState.CameraInformationTable.TryGetValue(pr.MacAddress, out var ci)) return;
            // Cameras that report no media-recording support are skipped.
            if (!ci.CanUseMediaRecording.Entity) return;

            var mediaRecording = ci.MediaRecording.Entity;
            // The check passes if the camera is recording, or if it is in Frame mode even while
            // not recording. Example: RecState.Off with Frame mode continues; RecState.Off with
            // any other mode returns.
            if (mediaRecording.CurrentRecState != RecState.On && ci.RecordingMode.Entity != MediaRecordingMode.Frame) return;

            // The camera must list both On and Off as possible recording states. A camera that
            // lists only one of them cannot toggle recording, so no query is sent.
            if (!mediaRecording.RecStateList.Any(m => m == RecState.On)) return;
            if (!mediaRecording.RecStateList.Any(m => m == RecState.Off)) return;

            // The stop query is sent only after every check above has passed.
            cqe.ExecuteCommand(pr, pr.CreateChangeStopRecordQuery());
        });

        internal Task ExecuteRecCommandChangedAction(CameraProtocol p, MediaRecordingCommand mode) => Run(p, HandleRecordingCommandChanged);

        /// <summary>
        /// The wiper query needs no state, so it is built and sent straight away.
        /// </summary>
        internal Task ExecuteWiper(CameraProtocol p) => Run(p, pr => cqe.ExecuteCommand(pr, pr.CreateChangeWiperExecuteQuery()));
        #endregion

        #region ホワイトバランス
        /// <summary>
        /// The white-balance entry points all forward only the protocol to their Handle* method
        /// through Run.
        /// </summary>
        internal Task ExecuteOneshotWhiteBalance(CameraProtocol p) => Run(p, HandleOneshotWhiteBalanceButtonClicked);

        internal Task ExecuteWhiteBalanceMode(CameraProtocol p, WhiteBalanceMode mode) => Run(p, HandleWhiteBalanceModeChanged);

        internal Task ExecuteColorTemperatureChange(CameraProtocol p, int value) => Run(p, HandleColorTemperatureChanged);

        internal Task ExecuteWhiteBalanceRBGainChange(CameraProtocol p, int rGain, int bGain) => Run(p, HandleWhiteBalanceRBGainChanged);

        internal Task ExecuteWhiteBalanceCCChange(CameraProtocol p, int value) => Run(p, HandleWBCCChanged);

        internal Task ExecuteAWBLockChange(CameraProtocol p, WhiteBalance.AWBLock value) => Run(p, HandleAWBLockChanged);

        internal Task ExecuteWBColorMatrixWhiteBalanceRGainChange(CameraProtocol p, int value) => Run(p, HandleWBColorMatrixWhiteBalanceRGainChanged);

        internal Task ExecuteWBColorMatrixWhiteBalanceGGainChange(CameraProtocol p, int value) => Run(p, HandleWBColorMatrixWhiteBalanceGGainChanged);

        internal Task ExecuteWBColorMatrixWhiteBalanceBGainChange(CameraProtocol p, int value) => Run(p, HandleWBColorMatrixWhiteBalanceBGainChanged);
        #endregion

        #region フォーカス
        /// <summary>
        /// ワンショットAFのクエリ送信をカメラに送ります。
        /// </summary>
        internal Task ExecuteOneshotAutoFocus(CameraProtocol p) => Run(p, pr =>
        {
            // Without an information entry the one-shot AF query is not sent.
            if (!store.GetState().InformationState.CameraInformationTable.TryGetValue(pr.MacAddress, out var ci)) return;
            // Uses the same dependency gate as pan/tilt, here for the OneShotAF function.
            if (InformationViewDependencyList.Instance.CheckDependency(ci, ViewDependencyFunction.OneShotAF) != CanUseStatus.Enable)
                return;

            // The query is sent only when the gate reports Enable.
            cqe.ExecuteCommand(pr, pr.CreateOneshotAutoFocueQuery());
        });

        /// <summary>
        /// フォーカスNEARのクエリ送信をカメラに送ります。速度の指定が無い場合は停止を送ります。
        /// </summary>
        internal Task ExecuteFocusNear(CameraProtocol p, FocusSpeedParameter parameter) =>
            Run(p, parameter == FocusSpeedParameter.None ? ExecuteFocusStop : HandleFocusNearButtonDown);

        /// <summary>
        /// フォーカスFARのクエリ送信をカメラに送ります。速度の指定が無い場合は停止を送ります。
        /// </summary>
        internal Task ExecuteFocusFar(CameraProtocol p, FocusSpeedParameter parameter) =>
            Run(p, parameter == FocusSpeedParameter.None ? ExecuteFocusStop : HandleFocusFarButtonDown);

        /// <summary>
        /// This is the handler that ExecuteFocusNear and ExecuteFocusFar choose when the speed is
        /// FocusSpeedParameter.None, so releasing either button sends a stop.
        /// </summary>
        private void ExecuteFocusStop(CameraProtocol p) => cqe.ExecuteCommand(p, p.CreateControlFocusStopQuery());

        internal Task ExecuteFocusMode(CameraProtocol p, Focus.Mode mode) => Run(p, HandleFocusModeToggleButtonClicked);

        internal Task ExecuteFocusDetectFaceae(CameraProtocol p, FocusDetectFaceaeState mode) => Run(p, HandleFocusDetectFaceaeChanged);

        /// <summary>
        /// These focus entry points capture their argument in the lambda and put it straight into
        /// the query.
        /// </summary>
        internal Task ExecuteFocusDetectEye(CameraProtocol p, FocusDetectEyeState mode) => Run(p, pr => cqe.ExecuteCommand(pr, pr.CreateChangeFocusDetectEyeQuery(mode)));

        internal Task ExecuteFocusTarget(CameraProtocol p, FocusTargetAction value) => Run(p, pr => cqe.ExecuteCommand(pr, pr.CreateFocusTargetActionQuery(value)));

        internal Task ExecuteAutoFocusLock(CameraProtocol p, AutoFocusLockState mode) => Run(p, pr => cqe.ExecuteCommand(pr, pr.CreateChangeAutoFocusLockQuery(mode)));

        /// <summary>
        /// 顔検出のためにAFへ切り替えるポップアップが押された際、フォーカスモードをAFにするクエリ送信をカメラに送ります。
        /// </summary>
        internal Task ExecuteAFChangePopup(CameraProtocol p) => Run(p, pr => cqe.ExecuteCommand(pr, pr.CreateChangeFocusModeQuery(Focus.Mode.Auto)));
        #endregion

        #region 露出
        /// <summary>
        /// The exposure value entry points forward only the protocol to their Handle* method
        /// through Run.
        /// </summary>
        internal Task ExecuteShootingMode(CameraProtocol p, Exposure.ShootingMode mode) => Run(p, HandleShootingModeChanged);

        internal Task ExecuteExposureCompensationValue(CameraProtocol p, double value) => Run(p, HandleExposureCompensationChanged);

        internal Task ExecuteExposureGainValue(CameraProtocol p, double value) => Run(p, HandleExposureGainChanged);

        /// <summary>
        /// RunWithInformation does nothing when the camera has no information entry; the step is +1
        /// for up and -1 for down.
        /// </summary>
        internal Task ExecuteExposureGainUp(CameraProtocol p) => RunWithInformation(p, (pr, info) => ExecuteGainCommand(pr, info, 1));

        internal Task ExecuteExposureGainDown(CameraProtocol p) => RunWithInformation(p, (pr, info) => ExecuteGainCommand(pr, info, -1));

        /// <summary>
        /// ゲインを一段階変更するクエリ送信をカメラに送ります。
        /// ゲインのリストを選べる場合はリストの隣の値、それ以外は0.5dB刻みの値を送ります。
        /// </summary>
        private void ExecuteGainCommand(CameraProtocol p, CameraInformation info, int n)
        {
            // The current gain value and the gain list both come from the Exposure entity of the
            // information passed in.
            var exposure = info.Exposure.Entity;
            // Decides between stepping through the selectable gain list and raw decibel steps.
            if (CanSelectGainList(exposure))
            {
                // Finds the list position of the current gain by equality; FirstOrDefault yields
                // null when no item matches, so the index becomes -1.
                var index = exposure.GainList.Select((item, index) => new { Index = index, Item = item })
                    .FirstOrDefault(item => item.Item == exposure.GainValue)?.Index ?? -1;
                // Example: GainList [0, 3, 6] with current value 3 gives index 1; n = 1 sends 6, n
                // = -1 sends 0. At index 0 with n = -1, or when the current value is not in the
                // list, nothing is sent.
                if (index < 0 || index + n < 0 || index + n >= exposure.GainList.Count()) return;
                ExecuteCommand(p, p.CreateChangeExposureGainQuery(exposure.GainList[index + n]));
            }
            else
            {
                // Without a list the value moves by 0.5 per step. Example: 12 with n = 1 sends
                // 12.5. No range check is applied on this path.
                ExecuteCommand(p, p.CreateChangeExposureGainQuery(exposure.GainValue + 0.5 * n));
            }
        }

        internal Task ExecuteExposureGainMode(CameraProtocol p, Exposure.GainMode mode) => Run(p, HandleExposureGainModeChanged);

        internal Task ExecuteExposureisoValue(CameraProtocol p, int value) => Run(p, HandleExposureIsoChanged);

        /// <summary>
        /// ISO up and down step through IsoList with +1 or -1, using the same bounds rule as the
        /// gain list.
        /// </summary>
        internal Task ExecuteExposureisoUp(CameraProtocol p) => RunWithInformation(p, (pr, info) => ExecuteIsoCommand(pr, info, 1));

        internal Task ExecuteExposureisoDown(CameraProtocol p) => RunWithInformation(p, (pr, info) => ExecuteIsoCommand(pr, info, -1));

        /// <summary>
        /// ISOをリストの隣の値へ変更するクエリ送信をカメラに送ります。
        /// </summary>
        private void ExecuteIsoCommand(CameraProtocol p, CameraInformation info, int n)
        {
            // The current ISO's list position is found by equality; -1 when it is not in the list.
            var index = info.Exposure.Entity.IsoList.Select((item, index) => new { Index = index, Item = item })
                .FirstOrDefault(item => item.Item == info.Exposure.Entity.IsoValue)?.Index ?? -1;
            // Example: IsoList [100, 200, 400] with current value 400 and n = 1 gives index 2; 3
            // is past the end, so nothing is sent.
            if (index < 0 || index + n < 0 || index + n >= info.Exposure.Entity.IsoList.Count()) return;
            ExecuteCommand(p, p.CreateChangeExposureIsoQuery(info.Exposure.Entity.IsoList[index + n]));
        }

        internal Task ExecuteExposureisoMode(CameraProtocol p, Exposure.IsoMode mode) => Run(p, HandleExposureIsoModeChanged);

        internal Task ExecuteExposureBaseisoValue(CameraProtocol p, string value) => Run(p, HandleExposureBaseIsoChanged);

        internal Task ExecuteExposureIrisValue(CameraProtocol p, double value) => Run(p, HandleExposureIrisChanged);

        /// <summary>
        /// Iris up and down go through the increment and decrement helpers, which pick the step
        /// sign according to the iris mode.
        /// </summary>
        internal Task ExecuteExposureIrisUp(CameraProtocol p) => RunWithInformation(p, ExecuteIrisIncrementCommand);

        internal Task ExecuteExposureIrisDown(CameraProtocol p) => RunWithInformation(p, ExecuteIrisDecrementCommand);

        internal Task ExecuteExposureIrisMode(CameraProtocol p, Exposure.IrisMode mode) => Run(p, HandleExposureIrisModeChanged);

        internal Task ExecuteExposureNdFilter(CameraProtocol p, int value) => Run(p, HandleExposureNdFilterChanged);

        internal Task ExecuteExposureNdFilterMode(CameraProtocol p, Exposure.NdFilterMode mode) => Run(p, HandleExposureNdFilterModeChanged);

        internal Task ExecuteExposureShutterSpeedMode(CameraProtocol p, Exposure.ShutterSpeedMode mode) => Run(p, HandleExposureShutterSpeedModeChanged);

        internal Task ExecuteExposureShutterSpeed(CameraProtocol p, int value) => Run(p, HandleExposureShutterSpeedChanged);

        /// <summary>
        /// Shutter, angle and clear-scan up and down also need the current values, so they run
        /// through RunWithInformation.
        /// </summary>
        internal Task ExecuteExposureShutterSpeedUp(CameraProtocol p) => RunWithInformation(p, ExecuteShutterIncrementCommand);

        internal Task ExecuteExposureShutterSpeedDown(CameraProtocol p) => RunWithInformation(p, ExecuteShutterDecrementCommand);

        internal Task ExecuteExposureAngle(CameraProtocol p, double value) => Run(p, HandleExposureAngleChanged);

        internal Task ExecuteExposureAngleUp(CameraProtocol p) => RunWithInformation(p, ExecuteAngleIncrementCommand);

        internal Task ExecuteExposureAngleDown(CameraProtocol p) => RunWithInformation(p, ExecuteAngleDecrementCommand);

        internal Task ExecuteExposureClearScan(CameraProtocol p, double value) => Run(p, HandleExposureClearScanChanged);

        internal Task ExecuteExposureClearScanUp(CameraProtocol p) => RunWithInformation(p, ExecuteClearScanIncrementCommand);

        internal Task ExecuteExposureClearScanDown(CameraProtocol p) => RunWithInformation(p, ExecuteClearScanDecrementCommand);

        internal Task ExecuteExposureInfraredMode(CameraProtocol p, InfraredState mode) => Run(p, HandleExposureInfraredModeChanged);

        internal Task ExecuteExposureEnhancedNdFilter(CameraProtocol p, int value) => Run(p, HandleExposureEnhancedNdFilterChanged);
        #endregion

        #region トレース・プリセット
        /// <summary>
        /// The trace and preset entry points forward only the protocol; the number and name
        /// arguments are not passed into Run.
        /// </summary>
        internal Task ExecuteStartTrace(CameraProtocol p, string number) => Run(p, HandleStartTraceRecordClicked);

        /// <summary>
        /// Stopping, cancelling play and cancelling record build their queries directly, with no
        /// state checks.
        /// </summary>
        internal Task ExecuteStopTrace(CameraProtocol p) => Run(p, pr => cqe.ExecuteCommand(pr, pr.CreateStopTraceRecordQuery()));

        internal Task ExecutePlayTrace(CameraProtocol p, string number) => Run(p, HandleSinglePlayTraceClicked);

        internal Task ExecuteCancelTracePlay(CameraProtocol p) => Run(p, pr => cqe.ExecuteCommand(pr, pr.CreateCancelTracePlayQuery()));

        internal Task ExecuteCancelTraceRecord(CameraProtocol p) => Run(p, pr => cqe.ExecuteCommand(pr, pr.CreateCancelTraceRecordQuery()));

        internal Task ExecuteDeleteTrace(CameraProtocol p, string number) => Run(p, HandleDeleteTrace);

        internal Task ExecuteChangeTraceName(CameraProtocol p, string number, string name) => Run(p, HandleTraceNameChanged);

        internal Task ExecuteDeletePreset(CameraProtocol p, string number) => Run(p, HandleDeletePreset);

        internal Task ExecutePresetRegist(CameraProtocol p, string number) => Run(p, HandleCreatePresetSetting);

        internal Task ExecutePresetNameChange(CameraProtocol p, string number, string name) => Run(p, HandlePresetNameChanged);
        #endregion

        #region 画質(ImageDetail)・カスタムピクチャー
        /// <summary>
        /// The image-detail and custom-picture entry points follow the same Run pattern as the
        /// exposure ones.
        /// </summary>
        internal Task ExecuteSharpnessLevelChange(CameraProtocol p, int value) => Run(p, HandleImageDetailSharpnessLevelChanged);

        internal Task ExecuteSharpnessLimitChange(CameraProtocol p, int value) => Run(p, HandleImageDetailSharpnessLimitChanged);

        internal Task ExecuteImageDetailBlackMasterPedestalChange(CameraProtocol p, int value) => Run(p, HandleImageDetailBlackMasterPedestalChanged);

        internal Task ExecuteImageDetailBlackMasterBlackRedChange(CameraProtocol p, int value) => Run(p, HandleImageDetailBlackMasterBlackRedChanged);

        internal Task ExecuteImageDetailBlackMasterBlackBlueChange(CameraProtocol p, int value) => Run(p, HandleImageDetailBlackMasterBlackBlueChanged);

        internal Task ExecuteImageDetailBlackGammaLebelChange(CameraProtocol p, int value) => Run(p, HandleImageDetailBlackGammaLebelChanged);

        internal Task ExecuteImageDetailBlackGammaRangeChange(CameraProtocol p, int value) => Run(p, HandleImageDetailBlackGammaRangeChanged);

        internal Task ExecuteImageDetailBlackGammaPointChange(CameraProtocol p, int value) => Run(p, HandleImageDetailBlackGammaPointChanged);

        internal Task ExecuteImageDetailKneeSlopeChange(CameraProtocol p, int value) => Run(p, HandleImageDetailKneeSlopeChanged);

        internal Task ExecuteImageDetailKneePointChange(CameraProtocol p, int value) => Run(p, HandleImageDetailKneePointChanged);

        internal Task ExecuteImageDetailKneeSaturationChange(CameraProtocol p, int value) => Run(p, HandleImageDetailKneeSaturationChanged);

        internal Task ExecuteImageDetailKneeActiveChange(CameraProtocol p, ImageDetail.KneeActive value) => Run(p, HandleImageDetailKneeActiveChanged);

        internal Task ExecuteImageDetailKneeAutomaticChange(CameraProtocol p, ImageDetail.KneeAutomatic value) => Run(p, HandleImageDetailKneeAutomaticChanged);

        internal Task ExecuteChangeCustomPicture(CameraProtocol p, int value) => Run(p, HandleCustomPictureChange);

        internal Task ExecuteChangeCustomPictureProtect(CameraProtocol p, int value) => Run(p, HandleCustomPictureProtectChange);
        #endregion

        #region OSD・アサイン・クロップ
        /// <summary>
        /// The OSD and assign entry points pass only the protocol to their handlers.
        /// </summary>
        internal Task ExecuteWriteOSDText(CameraProtocol p) => Run(p, HandleOSDButtonClicked);

        internal Task ExecuteOSDTypeChange(CameraProtocol p, OSD.MenuType type) => Run(p, HandleOSDTypeChange);

        internal Task ExecuteOSDVisibilityChange(CameraProtocol p, OSD.OnScreen mode) => Run(p, HandleOnOSDVisibilityChanged);

        internal Task ExecuteAssign(CameraProtocol p, AssignButtonClickedAction action) => Run(p, HandleAssignButtonClicked);

        /// <summary>
        /// 出力先のクロップ変更のクエリ送信をカメラに送ります。
        /// </summary>
        internal Task ExecuteOutputSourceCrop(CameraProtocol p) => Run(p, pr =>
            cqe.ExecuteCommand(pr, pr.CreateChangeOutputSorceCropQuery(outputSourceCropButtonClickedAction.OutputNumber, outputSourceCropButtonClickedAction.SelectedOutputSourceCrop)));
        #endregion

        #region アドオン(オートトラッキング・オートループ)
        /// <summary>
        /// Auto-tracking queries go through the add-on tracking sender, not the general one.
        /// </summary>
        internal Task ExecuteAutoTrackingDisplaySizeToggle(CameraProtocol p, bool value) => Run(p, pr => ExecuteAddonTrackingCommand(pr, pr.CreateChangeAutoTrackDisplaySizeOnOffQuery(value)));

        /// <summary>
        /// 被写体表示サイズ変更のクエリ送信をカメラに送ります。制限値のないカメラにはroundTypeも送ります。
        /// </summary>
        internal Task ExecuteAutoTrackingDisplaySizeChange(CameraProtocol p, int value) => Run(p, pr =>
        {
            // isLimit is false when the camera has no auto-track config entry. The query receives
            // !isLimit, so roundType is sent only to cameras without a target-size limit.
            var isLimit = store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(pr.MacAddress, out var config) && config.IsLimitTargetSizeLevel.Entity;
            // Example: config present with IsLimitTargetSizeLevel true passes false; no config
            // passes true.
            ExecuteAddonTrackingCommand(pr, pr.CreateChangeAutoTrackDisplaySizeQuery(value, !isLimit));
        });

        internal Task ExecuteAutoTrackingZoomToggle(CameraProtocol p, bool value) => Run(p, pr => ExecuteAddonTrackingCommand(pr, pr.CreateChangeAutoTrackAutoZoomQuery(value)));

        /// <summary>
        /// 追尾感度変更のクエリ送信をカメラに送ります。制限値のあるカメラにはroundTypeを送りません。
        /// </summary>
        internal Task ExecuteAutoTrackingSensitivityChange(CameraProtocol p, int value) => Run(p, pr =>
        {
            // Here isLimit is passed as it is, the opposite polarity to the display-size case
            // above. A camera with no config passes false.
            var isLimit = store.GetState().AutoTrackConfigState.AutoTrackConfigTable.TryGetValue(pr.MacAddress, out var config) && config.IsLimitSensitivity.Entity;
            ExecuteAddonTrackingCommand(pr, pr.CreateChangeAutoTrackSensitivityQuery(value, isLimit));
        });

        internal Task ExecuteAutoTrackingToggle(CameraProtocol p, bool value) => Run(p, pr => ExecuteAddonTrackingCommand(pr, pr.CreateChangeAutoTrackingQuery(value)));

        internal Task ExecuteAutoTrackSettingRecall(CameraProtocol p, int number) => Run(p, pr => ExecuteAddonTrackingCommand(pr, pr.CreateAutoTrackSettingSetNumberChangeQuery(number)));

        internal Task ExecuteAutoTrackSettingRegist(CameraProtocol p) => Run(p, pr => ExecuteAddonTrackingCommand(pr, pr.CreateAutoTrackSaveSettingSetQuery()));

        internal Task ExecuteAutoTrackStartPosition(CameraProtocol p) => Run(p, pr => ExecuteAddonTrackingCommand(pr, pr.CreateAutoTrackStartPositionQuery()));

        /// <summary>
        /// The loop number comes from the shared startLoopButtonClickedAction field, so that field
        /// must be set before this call.
        /// </summary>
        internal Task ExecuteStartLoopExecute(CameraProtocol p) => Run(p, pr => ExecuteAddonLoopCommand(pr, pr.CreateAutoLoopStartQuery(startLoopButtonClickedAction.Number)));

        /// <summary>
        /// Loop start, stop and select go through the add-on loop sender.
        /// </summary>
        internal Task ExecuteStopLoopExecute(CameraProtocol p) => Run(p, pr => ExecuteAddonLoopCommand(pr, pr.CreateAutoLoopStopQuery()));

        internal Task ExecuteLoopSelect(CameraProtocol p, int number) => Run(p, pr => ExecuteAddonLoopCommand(pr, pr.CreateAutoLoopLastUsedLoopNoChangeQuery(number)));
        #endregion

        /// <summary>
        /// カメラ1台分の送信処理を実行する
        /// </summary>
        private static Task Run(CameraProtocol p, Action<CameraProtocol> handler)
        {
            // The handler runs synchronously on the caller's thread, so an exception it throws
            // reaches the caller directly and is not stored in the returned task.
            handler(p);
            // The returned task is always already complete, whatever the handler started.
            return Task.CompletedTask;
        }

        /// <summary>
        /// カメラの情報がある場合に、その情報を使う送信処理を実行する
        /// </summary>
        private Task RunWithInformation(CameraProtocol p, Action<CameraProtocol, CameraInformation> handler)
        {
            // The lookup runs when the call is made, so the handler sees the information as it is
            // at that moment.
            if (store.GetState().InformationState.CameraInformationTable.TryGetValue(p.MacAddress, out var info))
            {
                // When no entry exists the handler is skipped and no query is sent.
                handler(p, info);
            }
            // A completed task is returned whether or not the handler ran.
            return Task.CompletedTask;
        }
    }
}
