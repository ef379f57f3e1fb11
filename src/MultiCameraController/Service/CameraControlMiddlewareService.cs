/*
 * Keeps the Redux store and the latest action of each listed type so that per-camera handlers
 * defined by derived classes can read them. HoldAction replaces the store on every call, then
 * matches the action by type against an ordered list of cases and copies it into the single field
 * of that type; any other action leaves every field as it was. Each abstract handler property
 * gives back a delegate that works on one CameraProtocol, so covering several cameras takes one
 * call per protocol. Held actions live in shared instance fields, so an action must be held before
 * a handler that reads it runs, and a later action of the same type replaces the earlier one.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Service
{
    /// <summary>
    /// カメラ制御ミドルウェアのサービス
    /// ミドルウェアが受け取ったアクションを保持し、アクションごとのハンドラ(カメラへのクエリ送信)を派生クラスが定義する
    /// </summary>
    public abstract class CameraControlMiddlewareService
    {
        /// <summary>
        /// ストア
        /// </summary>
        protected IStore<State> store;

        /// <summary>
        /// 操作対象のカメラのプロトコル
        /// </summary>
        protected List<CameraProtocol> protocols;

        #region ハンドラが参照するアクション

        /// <summary>
        /// Each field keeps its default value until HoldAction receives an action of its type, and
        /// then holds only the most recent one. Nothing here clears a field, so a handler can read
        /// a value left by an earlier call. HoldAction is the only writer in this class, but the
        /// fields are protected, so derived classes can also read or overwrite them.
        /// </summary>
        protected AWBLockChangedAction aWBLockChangedAction;
        protected AssignButtonClickedAction assignButtonClickedAction;
        protected ChangePresetNameClickedAction changePresetNameClickedAction;
        protected ChangeTraceNameClickedAction changeTraceNameClickedAction;
        protected ColorTemperatureChangedAction colorTemperatureChangedAction;
        protected CreatePresetSettingClickedAction createPresetSettingClickedAction;
        protected CustomPictureChangeAction customPictureChangeAction;
        protected CustomPictureProtectChangeAction customPictureProtectChangeAction;
        protected DeletePresetAction deletePresetAction;
        protected DeleteTraceAction deleteTraceAction;
        /// <summary>
        /// Each Exposure* field holds one exposure action type. Because a field keeps only the last
        /// action of its type, two quick changes of the same kind leave only the second visible.
        /// Changes of different kinds sit side by side.
        /// </summary>
        protected ExposureAngleChangedAction exposureAngleChangedAction;
        protected ExposureBaseIsoChangedAction exposureBaseIsoChangedAction;
        protected ExposureClearScanChangedAction exposureClearScanChangedAction;
        protected ExposureCompensationChangedAction exposureCompensationChangedAction;
        protected ExposureEnhancedNdFilterChangedAction exposureEnhancedNdFilterChangedAction;
        protected ExposureGainChangedAction exposureGainChangedAction;
        protected ExposureGainModeChangedAction exposureGainModeChangedAction;
        protected ExposureInfraredModeChangedAction exposureInfraredModeChangedAction;
        protected ExposureIrisChangedAction exposureIrisChangedAction;
        protected ExposureIrisModeChangedAction exposureIrisModeChangedAction;
        protected ExposureIsoChangedAction exposureIsoChangedAction;
        protected ExposureIsoModeChangedAction exposureIsoModeChangedAction;
        protected ExposureNdFilterChangedAction exposureNdFilterChangedAction;
        protected ExposureNdFilterModeChangedAction exposureNdFilterModeChangedAction;
        protected ExposureShutterSpeedChangedAction exposureShutterSpeedChangedAction;
        protected ExposureShutterSpeedModeChangedAction exposureShutterSpeedModeChangedAction;
        protected FocusDetectFaceaeChangedAction focusDetectFaceaeChangedAction;
        protected FocusFarButtonDownAction focusFarButtonDownAction;
        protected FocusModeToggleButtonClickedAction focusModeToggleButtonClickedAction;
        protected FocusNearButtonDownAction focusNearButtonDownAction;
        /// <summary>
        /// The ImageDetail* fields follow the same rule, with one field per image detail action
        /// type, so a knee change and a black gamma change can both be held at once.
        /// </summary>
        protected ImageDetailBlackGammaLebelChangedAction imageDetailBlackGammaLebelChangedAction;
        protected ImageDetailBlackGammaPointChangedAction imageDetailBlackGammaPointChangedAction;
        protected ImageDetailBlackGammaRangeChangedAction imageDetailBlackGammaRangeChangedAction;
        protected ImageDetailBlackMasterBlackBlueChangedAction imageDetailBlackMasterBlackBlueChangedAction;
        protected ImageDetailBlackMasterBlackRedChangedAction imageDetailBlackMasterBlackRedChangedAction;
        protected ImageDetailBlackMasterPedestalChangedAction imageDetailBlackMasterPedestalChangedAction;
        protected ImageDetailKneeActiveChangedAction imageDetailKneeActiveChangedAction;
        protected ImageDetailKneeAutomaticChangedAction imageDetailKneeAutomaticChangedAction;
        protected ImageDetailKneePointChangedAction imageDetailKneePointChangedAction;
        protected ImageDetailKneeSaturationChangedAction imageDetailKneeSaturationChangedAction;
        protected ImageDetailKneeSlopeChangedAction imageDetailKneeSlopeChangedAction;
        protected ImageDetailSharpnessLevelChangedAction imageDetailSharpnessLevelChangedAction;
        protected ImageDetailSharpnessLimitChangedAction imageDetailSharpnessLimitChangedAction;
        /// <summary>
        /// Every joystick action replaces the field of its type, so a reader sees only the newest
        /// JoystickPtOperationAction or JoystickZoomOperationAction.
        /// </summary>
        protected JoystickPtOperationAction joystickPtOperationAction;
        protected JoystickZoomOperationAction joystickZoomOperationAction;
        /// <summary>
        /// The three OSD action types have separate fields, so a button click, a type change and a
        /// visibility change can all be held together without overwriting one another.
        /// </summary>
        protected OSDButtonClickedAction oSDButtonClickedAction;
        protected OSDTypeChangeAction oSDTypeChangeAction;
        protected OnOSDVisibilityChangedAction onOSDVisibilityChangedAction;
        protected OneshotWhiteBalanceButtonClickedAction oneshotWhiteBalanceButtonClickedAction;
        protected RecordingCommandChangedAction recordingCommandChangedAction;
        protected ShootingModeChangedAction shootingModeChangedAction;
        protected SinglePlayTraceClickedAction singlePlayTraceClickedAction;
        protected StartTraceRecordClickedAction startTraceRecordClickedAction;
        /// <summary>
        /// The R, G and B gains of the color matrix each have their own field, so changing one gain
        /// leaves the held actions for the other two intact.
        /// </summary>
        protected WBColorMatrixWhiteBalanceBGainChangedAction wBColorMatrixWhiteBalanceBGainChangedAction;
        protected WBColorMatrixWhiteBalanceGGainChangedAction wBColorMatrixWhiteBalanceGGainChangedAction;
        protected WBColorMatrixWhiteBalanceRGainChangedAction wBColorMatrixWhiteBalanceRGainChangedAction;
        protected WhiteBalanceCCChangedAction whiteBalanceCCChangedAction;
        protected WhiteBalanceModeChangedAction whiteBalanceModeChangedAction;
        protected WhiteBalanceRBGainChangedAction whiteBalanceRBGainChangedAction;
        protected ZoomButtonUpDownAction zoomButtonUpDownAction;
        protected OutputSourceCropButtonClickedAction outputSourceCropButtonClickedAction;
        protected StartLoopButtonClickedAction startLoopButtonClickedAction;
        #endregion

        #region ハンドラ(カメラ1台分のクエリ送信)
        /// <summary>
        /// Each abstract property returns a delegate for a single CameraProtocol, built by the
        /// derived class. A caller covering several cameras, such as those in protocols, invokes it
        /// once per entry. A delegate that reads a held action sees whatever HoldAction stored last
        /// for that type.
        /// </summary>
        protected abstract Action<CameraProtocol> HandleSendCameraStartCommand { get; }
        protected abstract Action<CameraProtocol> HandleSendCameraStopCommand { get; }
        protected abstract Action<CameraProtocol> HandleStartMediaRecordingCommand { get; }
        protected abstract Action<CameraProtocol> HandleMoveControlZoomCommand { get; }
        protected abstract Action<CameraProtocol> HandleJoystickPtOperation { get; }
        protected abstract Action<CameraProtocol> HandleJoystickZoomOperation { get; }
        protected abstract Action<CameraProtocol> HandleRecordingCommandChanged { get; }
        /// <summary>
        /// The white balance delegates stand apart from one another, so implementing one does not
        /// bind the others.
        /// </summary>
        protected abstract Action<CameraProtocol> HandleOneshotWhiteBalanceButtonClicked { get; }
        protected abstract Action<CameraProtocol> HandleWhiteBalanceModeChanged { get; }
        protected abstract Action<CameraProtocol> HandleColorTemperatureChanged { get; }
        protected abstract Action<CameraProtocol> HandleWhiteBalanceRBGainChanged { get; }
        protected abstract Action<CameraProtocol> HandleWBCCChanged { get; }
        protected abstract Action<CameraProtocol> HandleAWBLockChanged { get; }
        protected abstract Action<CameraProtocol> HandleFocusNearButtonDown { get; }
        protected abstract Action<CameraProtocol> HandleFocusFarButtonDown { get; }
        protected abstract Action<CameraProtocol> HandleFocusModeToggleButtonClicked { get; }
        /// <summary>
        /// There is one exposure delegate per Exposure* field above with the same name stem,
        /// sixteen in all, and each can send its own query without touching ISO, gain or iris
        /// settings handled by the others.
        /// </summary>
        protected abstract Action<CameraProtocol> HandleShootingModeChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureCompensationChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureGainChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureGainModeChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureIsoChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureIsoModeChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureBaseIsoChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureIrisChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureIrisModeChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureNdFilterChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureNdFilterModeChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureShutterSpeedModeChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureShutterSpeedChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureAngleChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureClearScanChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureInfraredModeChanged { get; }
        protected abstract Action<CameraProtocol> HandleExposureEnhancedNdFilterChanged { get; }
        protected abstract Action<CameraProtocol> HandleStartTraceRecordClicked { get; }
        protected abstract Action<CameraProtocol> HandleSinglePlayTraceClicked { get; }
        protected abstract Action<CameraProtocol> HandleDeleteTrace { get; }
        protected abstract Action<CameraProtocol> HandleTraceNameChanged { get; }
        protected abstract Action<CameraProtocol> HandleDeletePreset { get; }
        protected abstract Action<CameraProtocol> HandleCreatePresetSetting { get; }
        protected abstract Action<CameraProtocol> HandlePresetNameChanged { get; }
        /// <summary>
        /// There is one image detail delegate per ImageDetail* field above with the same name stem,
        /// thirteen in all. The three WBColorMatrix gain delegates are listed among them.
        /// </summary>
        protected abstract Action<CameraProtocol> HandleImageDetailSharpnessLevelChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailSharpnessLimitChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailBlackMasterPedestalChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailBlackMasterBlackRedChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailBlackMasterBlackBlueChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailBlackGammaLebelChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailBlackGammaRangeChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailBlackGammaPointChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailKneeSlopeChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailKneePointChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailKneeSaturationChanged { get; }
        protected abstract Action<CameraProtocol> HandleWBColorMatrixWhiteBalanceRGainChanged { get; }
        protected abstract Action<CameraProtocol> HandleWBColorMatrixWhiteBalanceGGainChanged { get; }
        protected abstract Action<CameraProtocol> HandleWBColorMatrixWhiteBalanceBGainChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailKneeActiveChanged { get; }
        protected abstract Action<CameraProtocol> HandleImageDetailKneeAutomaticChanged { get; }
        /// <summary>
        /// The three OSD delegates line up with the three separately held OSD action types.
        /// </summary>
        protected abstract Action<CameraProtocol> HandleOSDButtonClicked { get; }
        protected abstract Action<CameraProtocol> HandleOSDTypeChange { get; }
        protected abstract Action<CameraProtocol> HandleOnOSDVisibilityChanged { get; }
        protected abstract Action<CameraProtocol> HandleCustomPictureChange { get; }
        protected abstract Action<CameraProtocol> HandleCustomPictureProtectChange { get; }
        protected abstract Action<CameraProtocol> HandleAssignButtonClicked { get; }
        protected abstract Action<CameraProtocol> HandleFocusDetectFaceaeChanged { get; }
        #endregion

        /// <summary>
        /// ストアと、ハンドラが参照するアクションを保持する
        /// </summary>
        protected void HoldAction(IStore<State> store, IAction action)
        {
            // The store is assigned before the switch and for every action, so even an action with
            // no matching case updates the store later handlers use. A null store argument is kept
            // as given.
            this.store = store;
            // Type patterns are tested top to bottom and the first match wins, so a type deriving
            // from an earlier listed type would land in that earlier field. A null action matches
            // no case, and no field changes.
            switch (action)
            {
                // For example, an AWBLockChangedAction is stored in aWBLockChangedAction and every
                // other field keeps its prior value. Each case ends with break, so no case falls
                // through into the next.
                case AWBLockChangedAction a: aWBLockChangedAction = a; break;
                case AssignButtonClickedAction a: assignButtonClickedAction = a; break;
                case ChangePresetNameClickedAction a: changePresetNameClickedAction = a; break;
                case ChangeTraceNameClickedAction a: changeTraceNameClickedAction = a; break;
                case ColorTemperatureChangedAction a: colorTemperatureChangedAction = a; break;
                case CreatePresetSettingClickedAction a: createPresetSettingClickedAction = a; break;
                case CustomPictureChangeAction a: customPictureChangeAction = a; break;
                case CustomPictureProtectChangeAction a: customPictureProtectChangeAction = a; break;
                case DeletePresetAction a: deletePresetAction = a; break;
                case DeleteTraceAction a: deleteTraceAction = a; break;
                case ExposureAngleChangedAction a: exposureAngleChangedAction = a; break;
                case ExposureBaseIsoChangedAction a: exposureBaseIsoChangedAction = a; break;
                case ExposureClearScanChangedAction a: exposureClearScanChangedAction = a; break;
                case ExposureCompensationChangedAction a: exposureCompensationChangedAction = a; break;
                case ExposureEnhancedNdFilterChangedAction a: exposureEnhancedNdFilterChangedAction = a; break;
                case ExposureGainChangedAction a: exposureGainChangedAction = a; break;
                case ExposureGainModeChangedAction a: exposureGainModeChangedAction = a; break;
                case ExposureInfraredModeChangedAction a: exposureInfraredModeChangedAction = a; break;
                // An ExposureIrisChangedAction and an ExposureIrisModeChangedAction go to
                // different fields, so an iris value change and an iris mode change never
                // overwrite each other.
                case ExposureIrisChangedAction a: exposureIrisChangedAction = a; break;
                case ExposureIrisModeChangedAction a: exposureIrisModeChangedAction = a; break;
                case ExposureIsoChangedAction a: exposureIsoChangedAction = a; break;
                case ExposureIsoModeChangedAction a: exposureIsoModeChangedAction = a; break;
                case ExposureNdFilterChangedAction a: exposureNdFilterChangedAction = a; break;
                case ExposureNdFilterModeChangedAction a: exposureNdFilterModeChangedAction = a; break;
                case ExposureShutterSpeedChangedAction a: exposureShutterSpeedChangedAction = a; break;
                case ExposureShutterSpeedModeChangedAction a: exposureShutterSpeedModeChangedAction = a; break;
                case FocusDetectFaceaeChangedAction a: focusDetectFaceaeChangedAction = a; break;
                case FocusFarButtonDownAction a: focusFarButtonDownAction = a; break;
                case FocusModeToggleButtonClickedAction a: focusModeToggleButtonClickedAction = a; break;
                case FocusNearButtonDownAction a: focusNearButtonDownAction = a; break;
                case ImageDetailBlackGammaLebelChangedAction a: imageDetailBlackGammaLebelChangedAction = a; break;
                case ImageDetailBlackGammaPointChangedAction a: imageDetailBlackGammaPointChangedAction = a; break;
                case ImageDetailBlackGammaRangeChangedAction a: imageDetailBlackGammaRangeChangedAction = a; break;
                case ImageDetailBlackMasterBlackBlueChangedAction a: imageDetailBlackMasterBlackBlueChangedAction = a; break;
                case ImageDetailBlackMasterBlackRedChangedAction a: imageDetailBlackMasterBlackRedChangedAction = a; break;
                case ImageDetailBlackMasterPedestalChangedAction a: imageDetailBlackMasterPedestalChangedAction = a; break;
                case ImageDetailKneeActiveChangedAction a: imageDetailKneeActiveChangedAction = a; break;
                case ImageDetailKneeAutomaticChangedAction a: imageDetailKneeAutomaticChangedAction = a; break;
                case ImageDetailKneePointChangedAction a: imageDetailKneePointChangedAction = a; break;
                case ImageDetailKneeSaturationChangedAction a: imageDetailKneeSaturationChangedAction = a; break;
                case ImageDetailKneeSlopeChangedAction a: imageDetailKneeSlopeChangedAction = a; break;
                case ImageDetailSharpnessLevelChangedAction a: imageDetailSharpnessLevelChangedAction = a; break;
                case ImageDetailSharpnessLimitChangedAction a: imageDetailSharpnessLimitChangedAction = a; break;
                // Repeated joystick actions each overwrite their field here, so only the latest of
                // each joystick type is held when a handler runs.
                case JoystickPtOperationAction a: joystickPtOperationAction = a; break;
                case JoystickZoomOperationAction a: joystickZoomOperationAction = a; break;
                case OSDButtonClickedAction a: oSDButtonClickedAction = a; break;
                case OSDTypeChangeAction a: oSDTypeChangeAction = a; break;
                case OnOSDVisibilityChangedAction a: onOSDVisibilityChangedAction = a; break;
                case OneshotWhiteBalanceButtonClickedAction a: oneshotWhiteBalanceButtonClickedAction = a; break;
                case RecordingCommandChangedAction a: recordingCommandChangedAction = a; break;
                case ShootingModeChangedAction a: shootingModeChangedAction = a; break;
                case SinglePlayTraceClickedAction a: singlePlayTraceClickedAction = a; break;
                case StartTraceRecordClickedAction a: startTraceRecordClickedAction = a; break;
                case WBColorMatrixWhiteBalanceBGainChangedAction a: wBColorMatrixWhiteBalanceBGainChangedAction = a; break;
                case WBColorMatrixWhiteBalanceGGainChangedAction a: wBColorMatrixWhiteBalanceGGainChangedAction = a; break;
                case WBColorMatrixWhiteBalanceRGainChangedAction a: wBColorMatrixWhiteBalanceRGainChangedAction = a; break;
                case WhiteBalanceCCChangedAction a: whiteBalanceCCChangedAction = a; break;
                case WhiteBalanceModeChangedAction a: whiteBalanceModeChangedAction = a; break;
                case WhiteBalanceRBGainChangedAction a: whiteBalanceRBGainChangedAction = a; break;
                // Supporting another action type takes a field in the region above and a case in
                // this switch. Without the case, this method never sets the field.
                case OutputSourceCropButtonClickedAction a: outputSourceCropButtonClickedAction = a; break;
                case StartLoopButtonClickedAction a: startLoopButtonClickedAction = a; break;
            }
        }
    }
}
