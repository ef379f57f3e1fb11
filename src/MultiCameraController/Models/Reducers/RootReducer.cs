/*
 * Routes each dispatched action to the sub-reducers that should see it, and assembles the next
 * root State from their results. ReduceState first asks eight private predicates, one per
 * sub-state, whether the action concerns that part. It then builds a new State in which each
 * chosen part is replaced by its reducer's output and every other part is carried over unchanged.
 * The predicates only inspect the action's runtime type, plus one flag for an import click, so
 * they have no side effects and can run in any order. The ApplicationState predicate works as an
 * exclusion list, while the other seven are inclusion lists.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// Holds no fields of its own, since all routing data is the hard-coded type lists below, so
    /// one shared instance can serve every call.
    /// </summary>
    public class RootReducer
    {
        /// <summary>
        /// The single shared instance, created once on first use of the class; together with the
        /// private constructor, no other instance can exist.
        /// </summary>
        public static RootReducer Instance { get; } = new RootReducer();

        /// <summary>
        /// Private so that Instance is the only way to reach the router; there is nothing to
        /// initialise.
        /// </summary>
        private RootReducer()
        {
        }

        /// <summary>
        /// Produces the next State for one action. The state argument must not be null, because
        /// every branch of the initializer reads one of its properties. One action can reach
        /// several sub-reducers. For example, CameraAddedAction is excluded from ApplicationState
        /// and absent from the MetaData list, so it runs the Video, Information, AutoTrackConfig,
        /// AutoTrackInfo, AutoLoopConfig and AutoLoopInfo reducers and leaves the other two parts
        /// as they were.
        /// </summary>
        public State ReduceState(State state, IAction action)
        {
            //以下のアクションの時は、ApplicationStateのリデューサを起動する
            bool isTargetForApplicationState = ConfirmAppliStateActions(action);

            //以下のアクションの時は、VideoStateのリデューサを起動する
            bool isTargetForVideoState = ConfirmVideoStateActions(action);

            //以下のアクションの時は、InformationStateのリデューサを起動する
            bool isTargetForInformationState = ConfirmInfoStateActions(action);

            //以下のアクションの時は、MetaDataStateのリデューサを起動する
            bool isTargetForMetaDataState = ConfirmMetaDataStateActions(action);

            //以下のアクションの時は、AutoTrackConfigStateのリデューサを起動する
            bool isTargetForAutoTrackConfigState = ConfirmAutoTrackConfigStateActions(action);

            //以下のアクションの時は、AutoTrackInfoStateのリデューサを起動する
            bool isTargetForAutoTrackInfoState = ConfirmAutoTrackInfoStateActions(action);

            //以下のアクションの時は、AutoLoopConfigStateのリデューサを起動する
            bool isTargetForAutoLoopConfigState = ConfirmAutoLoopConfigStateActions(action);

            //以下のアクションの時は、AutoLoopInfoStateのリデューサを起動する
            bool isTargetForAutoLoopInfoState = ConfirmAutoLoopInfoStateActions(action);

            // A fresh State is returned on every call, even when no inclusion predicate matched.
            // An untouched part keeps the very same object it had before, so a part's reference
            // shows whether its reducer ran. Members are assigned in the order written, so
            // reducers run from ApplicationState down to AutoLoopInfoState; each is given only the
            // previous value of its own part and the action. Worked case: an
            // ImportButtonClickedAction with DoesImportCameraList false makes every inclusion
            // predicate return false while the exclusion predicate returns true, so only
            // ApplicationReducer runs.
            return new State()
            {
                ApplicationState = isTargetForApplicationState
                ? ApplicationReducer.Instance.ReduceApplicationState(state.ApplicationState, action)
                : state.ApplicationState,
                VideoState = isTargetForVideoState
                ? VideoReducer.Instance.ReduceVideoState(state.VideoState, action)
                : state.VideoState,
                InformationState = isTargetForInformationState
                ? InformationReducer.Instance.ReduceInformationState(state.InformationState, action)
                : state.InformationState,
                MetaDataState = isTargetForMetaDataState
                ? MetaDataReducer.Instance.ReduceMetaDataState(state.MetaDataState, action)
                : state.MetaDataState,
                AutoTrackConfigState = isTargetForAutoTrackConfigState
                ? AutoTrackConfigReducer.Instance.ReduceAutoTrackConfigState(state.AutoTrackConfigState, action)
                : state.AutoTrackConfigState,
                AutoTrackInfoState = isTargetForAutoTrackInfoState
                ? AutoTrackInfoReducer.Instance.ReduceAutoTrackInfoState(state.AutoTrackInfoState, action)
                : state.AutoTrackInfoState,
                AutoLoopConfigState = isTargetForAutoLoopConfigState
                ? AutoLoopConfigReducer.Instance.ReduceAutoLoopConfigState(state.AutoLoopConfigState, action)
                : state.AutoLoopConfigState,
                AutoLoopInfoState = isTargetForAutoLoopInfoState
                ? AutoLoopInfoReducer.Instance.ReduceAutoLoopInfoState(state.AutoLoopInfoState, action)
                : state.AutoLoopInfoState
            };
        }

        /// <summary>
        /// Actionが、ApplicationState用のReducerに通知する条件を満たしているかを確認する
        /// </summary>
        /// <param name="action">確認対象のAction</param>
        /// <returns>条件を満たしているか</returns>
        private bool ConfirmAppliStateActions(IAction action)
        {
            //以下のAction以外は、ApplicationState用のReducerには通知しない
            if (action is ReconnectClickedAction
                || action is ImageListInitializedAction
                || action is CameraAddedAction
                || action is CameraListRestoredAction
                || action is IImageReceivedAction
                || action is ImageFetchedAction
                || action is CameraDisconnectedAction
                || action is FetchStateConfirmedAction
                || action is AbstractItemsUpdatedAction
                || action is TallyLampModeUpdatedAction
                || action is TallyLampUpdatedAction
                || action is StandbyUpdatedAction
                || action is StandbyUseStatusUpdatedAction
                || action is IWhiteBalanceUpdatedAction
                || action is FocusModeUpdatedAction
                || action is ChangeIsSupportFocusGuideAction
                || action is ChangeIsSupportAssistFocusGuideAction
                || action is FocusFrameCenterUpdatedAction
                || action is FocusFrameSizeUpdatedAction
                || action is FocusFrameListUpdatedAction
                || action is ITraceItemsUpdatedAction
                || action is IExposureUpdatedAction
                || action is ModelSpecificFetchedAction
                || action is MetaDataUpdatedAction
                || action is FocusTrackingStateUpdatedAction
                || action is FailedFetchInformtionAction
                || action is InformationFetchedAction
                || action is PresetMoveStatusUpdatedAction
                || action is PresetShotUseStatusUpdatedAction
                || action is PresetSavedListUpdatedAction
                || action is PresetShotItemsUpdatedAction
                || action is PresetListUpdatedAction
                || action is PresetLastControledUpdatedAction
                || action is OtherWiperUseStatusUpdatedAction
                || action is ExposureEnhancedNdFilterUpdatedAction
                || action is ExposureInfraredModeUpdatedAction
                || action is SharpnessLevelUpdatedAction
                || action is SharpnessLimitUpdatedAction
                || action is BlackMasterPedestalUpdatedAction
                || action is BlackMasterBlackRedUpdatedAction
                || action is BlackMasterBlackBlueUpdatedAction
                || action is BlackGammaLebelUpdatedAction
                || action is BlackGammaRangeUpdatedAction
                || action is BlackGammaPointUpdatedAction
                || action is KneeSlopeUpdatedAction
                || action is KneePointUpdatedAction
                || action is KneeSaturationUpdatedAction
                || action is WhiteBalanceRGainUpdatedAction
                || action is WhiteBalanceGGainUpdatedAction
                || action is WhiteBalanceBGainUpdatedAction
                || action is KneeActiveUpdatedAction
                || action is KneeAutomaticUpdatedAction
                || action is TouchFocusStartedAction
                || action is ClickCenteringStartedAction
                || action is ClickCenteringUseStatusUpdatedAction
                || action is FocusGuideStartedAction
                || action is OffModeStartedAction
                || action is SelectTracktargetModeStartedAction
                || action is SilhouetteModeStartedAction
                || action is CropStartedAction
                || action is IOSDMenuUpdatedAction
                || action is CanUseOSDMenuUpdatedAction
                || action is CanMediaRecordingUseStatusUpdatedAction
                || action is MediaRecordingUseStatusUpdatedAction
                || action is OneShotAfUseStatusUpdatedAction
                || action is PresetSpeedShotUseStatusUpdatedAction
                || action is PresetTimeShotUseStatusUpdatedAction
                || action is ClearScanShiftUseStatusUpdatedAction
                || action is WhiteBalanceCCUseStatusUpdatedAction
                || action is TraceUseStatusUpdatedAction
                || action is ICustomPictureInformationUpdatedAction
                || action is GammaUpdatedAction
                || action is ColorSpaceUpdatedAction
                || action is IsUsingLookFileUpdatedAction
                || action is AssignButtonUpdatedAction
                || action is AssignButtonNameUpdatedAction
                || action is CameraSeriesUpdatedAction
                || action is OutputDestinationUpdatedAction
                || action is OutputInformationUpdatedAction
                || action is OutputIsUsingLutUpdatedAction
                || action is OutputIsUsingViewAssistUpdatedAction
                || action is IMediaStatusUpdatedAction
                || action is MediaRecordingStatusUpdatedAction
                || action is MediaRecordingContinuousStatusUpdatedAction
                || action is MediaRecordingModeUpdatedAction
                || action is MediaRecordingCommandUpdatedAction
                || action is MediaRecordingMainUpdatedAction
                || action is MediaRecordingFunctionProxyUpdatedAction
                || action is MediaRecordingFunctionSubUpdatedAction
                || action is MediaRecordingFunctionAudioUpdatedAction
                || action is MediaRecordingFunctionChunkUpdatedAction
                || action is LensMountStatusUpdatedAction
                || action is LensNameUpdatedAction
                || action is LensFocusStatusUpdatedAction
                || action is LensIrisStatusUpdatedAction
                || action is LensZoomStatusUpdatedAction
                || action is FocusDetectUpdatedAction
                || action is FocusDetectListUpdatedAction
                || action is FocusDetectFaceaeUpdatedAction
                || action is FocusDetectEyeUpdatedAction
                || action is CanUseFocusTargetUpdatedAction
                || action is AutoFocusLockUpdatedAction
                || action is CanUseCropUpdatedAction
                || action is CropUpdatedAction
                || action is OutputSourceCropSelectableItemsUpdatedAction
                || action is OutputSourceCropUpdatedAction
                || action is CanUseSaveSettingUpdatedAction
                || action is SystemStatusUpdatedAction
                || action is SaveSettingResultSaveUpdatedAction
                || action is ColorbarModeUpdatedAction
                || action is PresetFreezeUpdateAction
                || action is HardwareNameUpdatedAction
                || action is FirmwareVersionUpdatedAction
                || action is TargetPositionUpdatedAction
                || action is ZoomControlEnableUpdatedAction
                || action is TargetSizeLevelUpdatedAction
                || action is AutoZoomEnableUpdatedAction
                || action is SensivityUpdatedAction
                || action is TrackingEnableUpdatedAction
                || action is TargetIdUpdatedAction
                || action is TrackingRectUpdatedAction
                || action is TrackDetectionUpdatedAction
                || action is ValidateErrorCountUpdatedAction
                || action is LastUsedLoopNoUpdatedAction
                || action is LoopNameListUpdatedAction
                || action is ExecuteStatusUpdatedAction
                || action is ExecuteLoopNoUpdatedAction
                || action is FailedFetchAutoLoopAction
                || action is SelectLoopNumberChangedAction
                || action is PowerSourceUpdatedAction
                || action is PowerVoltUpdatedAction
                || action is PowerMinuteUpdatedAction
                || action is PowerPercentUpdatedAction
                || action is PowerConditionUpdatedAction
                || action is ExposureBaseIsoValueUpdatedAction
                || action is AudioLevelInfoUpdatedAction
                || action is AudioLevelCh1UpdatedAction
                || action is AudioLevelCh2UpdatedAction
                || action is AudioLevelCh3UpdatedAction
                || action is AudioLevelCh4UpdatedAction
                || action is AudioLevelCh1PeakUpdatedAction
                || action is AudioLevelCh2PeakUpdatedAction
                || action is AudioLevelCh3PeakUpdatedAction
                || action is AudioLevelCh4PeakUpdatedAction
                || action is WhiteLevel100UpdatedAction
                || action is CurrentSettingSetNoUpdatedAction
                || action is SettingSetListUpdatedAction
                || action is IsGetCapabilitySupportCameraUpdatedAction
                || action is TrackStatusUpdatedAction
                || action is SuccessedFetchAutoTrackAction
                || action is IsLimitTargetPositionUpdatedAction
                || action is IsLimitZoomControlEnableUpdatedAction
                || action is IsLimitTargetSizeLevelUpdatedAction
                || action is IsFixedValueTargetSizeLevelUpdatedAction
                || action is IsLimitAutoZoomEnableUpdatedAction
                || action is IsLimitSensitivityUpdatedAction
                || action is IsFixedValueSensitivityUpdatedAction
                || action is IsLimitSilhouetteDisplayUpdatedAction
                || action is IsLimitSettingSetUpdatedAction
                || action is IsLimitSelectAutoTrackingUpdatedAction
                || action is IsLimitControlSilhouetteUpdatedAction
                || action is ExecuteModeUpdatedAction
                || action is LastUpdateTimeOfLimitUpdatedAction
                )
            {
                // Reached when the action matches any entry above, and the action is then withheld
                // from ApplicationReducer. Entries are tested with is, so an interface entry such
                // as IImageReceivedAction or IExposureUpdatedAction matches every implementing
                // type, and a subclass of a listed class matches too.
                return false;
            }
            else
            {
                // Every other action goes to ApplicationReducer. That includes
                // ImportButtonClickedAction whatever its flag, MainWindowClosingAction,
                // DeleteCameraButtonClickedAction, SelectionMonitoredListChangedAction and any
                // newly added action type. A null action also lands here, because is yields false
                // for null, so ApplicationReducer is the only sub-reducer that can receive null.
                // To keep a new action type away from ApplicationState, it has to be added to the
                // list above.
                return true;
            }
        }

        /// <summary>
        /// Actionが、VideoState用のReducerに通知する条件を満たしているかを確認する
        /// </summary>
        /// <param name="action">確認対象のAction</param>
        /// <returns>条件を満たしているか</returns>
        private bool ConfirmVideoStateActions(IAction action)
        {
            // Tested before the list, so for this action type the import flag alone decides and
            // the list is never consulted.
            if (action is ImportButtonClickedAction) //ImportButtonClickedActionの場合は、追加がYesを選択された時のみ通知する
            {
                // The as cast cannot give null here, because the is test above just succeeded. A
                // false flag keeps VideoState unchanged for this import.
                return (action as ImportButtonClickedAction).DoesImportCameraList;
            }

            //以下のAction以外は、VideoState用のReducerには通知しない
            else if (action is ReconnectClickedAction
                || action is ImageListInitializedAction
                || action is CameraAddedAction
                || action is CameraListRestoredAction
                || action is IImageReceivedAction
                || action is ImageFetchedAction
                || action is CameraDisconnectedAction
                || action is FetchStateConfirmedAction
                || action is MainWindowClosingAction
                || action is DeleteCameraButtonClickedAction
                )
            {
                // Camera list changes (add, restore, delete, reconnect), image arrival and fetch
                // results, fetch-state confirmation, disconnection and main-window closing all
                // reach VideoReducer. Apart from the closing and delete actions, these are also in
                // the ApplicationState exclusion list, so they skip ApplicationReducer.
                return true;
            }
            else
            {
                // All other actions, and a null action, leave VideoState untouched.
                return false;
            }
        }

        /// <summary>
        /// Decides whether MetaDataReducer runs. An import click passes only when its list flag is
        /// set. Otherwise the action must be one of the listed mode starts, a metadata update, a
        /// disconnection, a monitored-list selection change, or any implementation of
        /// IStopInformationRequestAction.
        /// </summary>
        private bool ConfirmMetaDataStateActions(IAction action)
        {
            // Same import rule as for the other sub-states, applied first so the list below is not
            // consulted for this type.
            if (action is ImportButtonClickedAction) //ImportButtonClickedActionの場合は、追加がYesを選択された時のみ通知する
            {
                // With DoesImportCameraList false, MetaDataState is carried over unchanged.
                return (action as ImportButtonClickedAction).DoesImportCameraList;
            }

            //以下のAction以外は、ReducerのReduceStateには通知しない
            else if (action is TouchFocusStartedAction
                || action is ClickCenteringStartedAction
                || action is CameraDisconnectedAction
                || action is IStopInformationRequestAction
                || action is SelectionMonitoredListChangedAction
                || action is MetaDataUpdatedAction
                || action is FocusGuideStartedAction
                || action is OffModeStartedAction
                || action is SelectTracktargetModeStartedAction
                || action is SilhouetteModeStartedAction
                || action is CropStartedAction
                )
            {
                // The focus, centering, crop and tracking-mode start actions,
                // MetaDataUpdatedAction and CameraDisconnectedAction all also sit in the
                // ApplicationState exclusion list, so they reach MetaDataReducer but not
                // ApplicationReducer. SelectionMonitoredListChangedAction and stop requests are
                // not excluded there, so they reach both.
                return true;
            }
            else
            {
                // Everything else, including null, keeps the previous MetaDataState.
                return false;
            }
        }

        /// <summary>
        /// Actionが、InformationState用のReducerに通知する条件を満たしているかを確認する
        /// </summary>
        /// <param name="action">確認対象のAction</param>
        /// <returns>条件を満たしているか</returns>
        private bool ConfirmInfoStateActions(IAction action)
        {
            // Import clicks are settled by their flag before the long list below is tested.
            if (action is ImportButtonClickedAction) //ImportButtonClickedActionの場合は、追加がYesを選択された時のみ通知する
            {
                // False means InformationState stays as it was for this import.
                return (action as ImportButtonClickedAction).DoesImportCameraList;
            }

            //以下のAction以外は、ReducerのReduceStateには通知しない
            else if (action is CameraAddedAction
                    || action is CameraListRestoredAction
                    || action is IStopInformationRequestAction
                    || action is AbstractItemsUpdatedAction
                    || action is TallyLampModeUpdatedAction
                    || action is TallyLampUpdatedAction
                    || action is StandbyUpdatedAction
                    || action is StandbyUseStatusUpdatedAction
                    || action is IWhiteBalanceUpdatedAction
                    || action is InformationFetchedAction
                    || action is FocusModeUpdatedAction
                    || action is FocusFrameListUpdatedAction
                    || action is ChangeIsSupportFocusGuideAction
                    || action is ChangeIsSupportAssistFocusGuideAction
                    || action is FocusFrameCenterUpdatedAction
                    || action is FocusFrameSizeUpdatedAction
                    || action is ITraceItemsUpdatedAction
                    || action is IExposureUpdatedAction
                    || action is ModelSpecificFetchedAction
                    || action is FocusTrackingStateUpdatedAction
                    || action is FailedFetchInformtionAction
                    || action is PresetMoveStatusUpdatedAction
                    || action is PresetShotUseStatusUpdatedAction
                    || action is PresetSavedListUpdatedAction
                    || action is PresetShotItemsUpdatedAction
                    || action is OtherWiperUseStatusUpdatedAction
                    || action is ExposureEnhancedNdFilterUpdatedAction
                    || action is ExposureInfraredModeUpdatedAction
                    || action is SharpnessLevelUpdatedAction
                    || action is SharpnessLimitUpdatedAction
                    || action is BlackMasterPedestalUpdatedAction
                    || action is BlackMasterBlackRedUpdatedAction
                    || action is BlackMasterBlackBlueUpdatedAction
                    || action is BlackGammaLebelUpdatedAction
                    || action is BlackGammaRangeUpdatedAction
                    || action is BlackGammaPointUpdatedAction
                    || action is KneeSlopeUpdatedAction
                    || action is KneePointUpdatedAction
                    || action is KneeSaturationUpdatedAction
                    || action is WhiteBalanceRGainUpdatedAction
                    || action is WhiteBalanceGGainUpdatedAction
                    || action is WhiteBalanceBGainUpdatedAction
                    || action is KneeActiveUpdatedAction
                    || action is KneeAutomaticUpdatedAction
                    || action is ClickCenteringUseStatusUpdatedAction
                    || action is IOSDMenuUpdatedAction
                    || action is CanUseOSDMenuUpdatedAction
                    || action is MediaRecordingUseStatusUpdatedAction
                    || action is CanMediaRecordingUseStatusUpdatedAction
                    || action is OneShotAfUseStatusUpdatedAction
                    || action is PresetSpeedShotUseStatusUpdatedAction
                    || action is PresetTimeShotUseStatusUpdatedAction
                    || action is ClearScanShiftUseStatusUpdatedAction
                    || action is WhiteBalanceCCUseStatusUpdatedAction
                    || action is TraceUseStatusUpdatedAction
                    || action is ICustomPictureInformationUpdatedAction
                    || action is GammaUpdatedAction
                    || action is ColorSpaceUpdatedAction
                    || action is IsUsingLookFileUpdatedAction
                    || action is AssignButtonUpdatedAction
                    || action is AssignButtonNameUpdatedAction
                    || action is CameraSeriesUpdatedAction
                    || action is OutputDestinationUpdatedAction
                    || action is OutputInformationUpdatedAction
                    || action is OutputIsUsingLutUpdatedAction
                    || action is OutputIsUsingViewAssistUpdatedAction
                    || action is IMediaStatusUpdatedAction
                    || action is MediaRecordingStatusUpdatedAction
                    || action is MediaRecordingContinuousStatusUpdatedAction
                    || action is MediaRecordingModeUpdatedAction
                    || action is MediaRecordingCommandUpdatedAction
                    || action is MediaRecordingMainUpdatedAction
                    || action is MediaRecordingFunctionProxyUpdatedAction
                    || action is MediaRecordingFunctionSubUpdatedAction
                    || action is MediaRecordingFunctionAudioUpdatedAction
                    || action is MediaRecordingFunctionChunkUpdatedAction
                    || action is LensMountStatusUpdatedAction
                    || action is LensNameUpdatedAction
                    || action is LensFocusStatusUpdatedAction
                    || action is LensIrisStatusUpdatedAction
                    || action is LensZoomStatusUpdatedAction
                    || action is FocusDetectUpdatedAction
                    || action is FocusDetectListUpdatedAction
                    || action is FocusDetectFaceaeUpdatedAction
                    || action is FocusDetectEyeUpdatedAction
                    || action is CanUseFocusTargetUpdatedAction
                    || action is AutoFocusLockUpdatedAction
                    || action is CanUseCropUpdatedAction
                    || action is CropUpdatedAction
                    || action is OutputSourceCropSelectableItemsUpdatedAction
                    || action is OutputSourceCropUpdatedAction
                    || action is CanUseSaveSettingUpdatedAction
                    || action is SystemStatusUpdatedAction
                    || action is SaveSettingResultSaveUpdatedAction
                    || action is ColorbarModeUpdatedAction
                    || action is IPresetInformationUpdatedAction
                    || action is PresetFreezeUpdateAction
                    || action is MaxZoomSpeedUpdatedAction
                    || action is HardwareNameUpdatedAction
                    || action is FirmwareVersionUpdatedAction
                    || action is PowerSourceUpdatedAction
                    || action is PowerVoltUpdatedAction
                    || action is PowerMinuteUpdatedAction
                    || action is PowerPercentUpdatedAction
                    || action is PowerConditionUpdatedAction
                    || action is ExposureBaseIsoValueUpdatedAction
                    || action is ExposureBaseIsoListUpdatedAction
                    || action is AudioLevelInfoUpdatedAction
                    || action is AudioLevelCh1UpdatedAction
                    || action is AudioLevelCh2UpdatedAction
                    || action is AudioLevelCh3UpdatedAction
                    || action is AudioLevelCh4UpdatedAction
                    || action is AudioLevelCh1PeakUpdatedAction
                    || action is AudioLevelCh2PeakUpdatedAction
                    || action is AudioLevelCh3PeakUpdatedAction
                    || action is AudioLevelCh4PeakUpdatedAction
                    || action is WhiteLevel100UpdatedAction)
            {
                // Camera add and restore, every IStopInformationRequestAction, and the per-setting
                // camera update actions reach InformationReducer. Most entries also appear in the
                // ApplicationState exclusion list. A few do not, such as
                // IPresetInformationUpdatedAction, MaxZoomSpeedUpdatedAction and
                // ExposureBaseIsoListUpdatedAction. An action matched only by such an entry
                // therefore runs both ApplicationReducer and InformationReducer in the same call.
                return true;
            }
            else
            {
                // Any other action, and null, leaves InformationState unchanged.
                return false;
            }
        }

        /// <summary>
        /// Actionが、AutoTrackConfigState用のReducerに通知する条件を満たしているかを確認する
        /// </summary>
        /// <param name="action">確認対象のAction</param>
        /// <returns>条件を満たしているか</returns>
        private bool ConfirmAutoTrackConfigStateActions(IAction action)
        {
            // The import flag decides first, as in the other inclusion predicates.
            if (action is ImportButtonClickedAction) //ImportButtonClickedActionの場合は、追加がYesを選択された時のみ通知する
            {
                // A false flag keeps AutoTrackConfigState as it was.
                return (action as ImportButtonClickedAction).DoesImportCameraList;
            }

            //以下のAction以外は、ReducerのReduceStateには通知しない
            else if (action is CameraAddedAction
                    || action is CameraListRestoredAction
                    || action is IStopInformationRequestAction
                    || action is SuccessedFetchAutoTrackAction
                    || action is TargetPositionUpdatedAction
                    || action is ZoomControlEnableUpdatedAction
                    || action is TargetSizeLevelUpdatedAction
                    || action is AutoZoomEnableUpdatedAction
                    || action is SensivityUpdatedAction
                    || action is TrackingEnableUpdatedAction
                    || action is ValidateErrorCountUpdatedAction
                    || action is FailedFetchAutoTrackAction
                    || action is FailedFetchAutoTrackInfoAction
                    || action is CurrentSettingSetNoUpdatedAction
                    || action is SettingSetListUpdatedAction
                    || action is IsGetCapabilitySupportCameraUpdatedAction
                    || action is IsLimitTargetPositionUpdatedAction
                    || action is IsLimitZoomControlEnableUpdatedAction
                    || action is IsLimitTargetSizeLevelUpdatedAction
                    || action is IsFixedValueTargetSizeLevelUpdatedAction
                    || action is IsLimitAutoZoomEnableUpdatedAction
                    || action is IsLimitSensitivityUpdatedAction
                    || action is IsFixedValueSensitivityUpdatedAction
                    || action is IsLimitSilhouetteDisplayUpdatedAction
                    || action is IsLimitSettingSetUpdatedAction
                    || action is IsLimitSelectAutoTrackingUpdatedAction
                    || action is IsLimitControlSilhouetteUpdatedAction
                    || action is LastUpdateTimeOfLimitUpdatedAction
                )
            {
                // Besides camera list setup and stop requests, several groups reach
                // AutoTrackConfigReducer: auto-tracking setting updates, setting-set and
                // capability updates, the IsLimit and IsFixedValue flags, the limit update time,
                // and both auto-tracking fetch failures. FailedFetchAutoTrackAction and
                // FailedFetchAutoTrackInfoAction are not in the ApplicationState exclusion list,
                // so they also run ApplicationReducer.
                return true;
            }
            else
            {
                // Other actions, and null, leave AutoTrackConfigState unchanged.
                return false;
            }
        }

        /// <summary>
        /// Actionが、AutoTrackInfoState用のReducerに通知する条件を満たしているかを確認する
        /// </summary>
        /// <param name="action">確認対象のAction</param>
        /// <returns>条件を満たしているか</returns>
        private bool ConfirmAutoTrackInfoStateActions(IAction action)
        {
            // Import clicks are decided by their flag before the list is checked.
            if (action is ImportButtonClickedAction) //ImportButtonClickedActionの場合は、追加がYesを選択された時のみ通知する
            {
                // A false flag keeps AutoTrackInfoState as it was.
                return (action as ImportButtonClickedAction).DoesImportCameraList;
            }

            //以下のAction以外は、ReducerのReduceStateには通知しない
            else if (action is CameraAddedAction
                    || action is CameraListRestoredAction
                    || action is IStopInformationRequestAction
                    || action is TargetIdUpdatedAction
                    || action is TrackingRectUpdatedAction
                    || action is TrackDetectionUpdatedAction
                    || action is TrackStatusUpdatedAction
                    || action is FailedFetchAutoTrackAction
                    || action is FailedFetchAutoTrackInfoAction)
            {
                // Among the tracking states, the TargetId, TrackingRect, TrackDetection and
                // TrackStatus updates reach only this part. The two fetch failures, the camera
                // list actions and stop requests are shared with AutoTrackConfigState, so both
                // parts are updated in the same call.
                return true;
            }
            else
            {
                // Other actions, and null, leave AutoTrackInfoState unchanged.
                return false;
            }
        }

        /// <summary>
        /// Actionが、AutoLoopConfigState用のReducerに通知する条件を満たしているかを確認する
        /// </summary>
        /// <param name="action">確認対象のAction</param>
        /// <returns>条件を満たしているか</returns>
        private bool ConfirmAutoLoopConfigStateActions(IAction action)
        {
            // Import clicks are decided by their flag before the list is checked.
            if (action is ImportButtonClickedAction) //ImportButtonClickedActionの場合は、追加がYesを選択された時のみ通知する
            {
                // A false flag keeps AutoLoopConfigState as it was.
                return (action as ImportButtonClickedAction).DoesImportCameraList;
            }

            else if (action is SuccessedFetchAutoLoopAction
                    || action is CameraAddedAction
                    || action is CameraListRestoredAction
                    || action is IStopInformationRequestAction
                    || action is LastUsedLoopNoUpdatedAction
                    || action is LoopNameListUpdatedAction
                    || action is FailedFetchAutoLoopAction
                )
            {
                // SuccessedFetchAutoLoopAction is not in the ApplicationState exclusion list, so a
                // successful loop fetch runs ApplicationReducer as well. FailedFetchAutoLoopAction
                // is excluded there and also appears in the AutoLoopInfoState list, so a failed
                // fetch updates both loop parts but not ApplicationState.
                return true;
            }
            else
            {
                // Other actions, and null, leave AutoLoopConfigState unchanged.
                return false;
            }
        }

        /// <summary>
        /// Actionが、AutoLoopInfoState用のReducerに通知する条件を満たしているかを確認する
        /// </summary>
        /// <param name="action">確認対象のAction</param>
        /// <returns>条件を満たしているか</returns>
        private bool ConfirmAutoLoopInfoStateActions(IAction action)
        {
            // Import clicks are decided by their flag before the list is checked.
            if (action is ImportButtonClickedAction) //ImportButtonClickedActionの場合は、追加がYesを選択された時のみ通知する
            {
                // A false flag keeps AutoLoopInfoState as it was.
                return (action as ImportButtonClickedAction).DoesImportCameraList;
            }

            //以下のAction以外は、ReducerのReduceStateには通知しない
            else if (action is CameraAddedAction
                    || action is CameraListRestoredAction
                    || action is IStopInformationRequestAction
                    || action is ExecuteStatusUpdatedAction
                    || action is ExecuteLoopNoUpdatedAction
                    || action is FailedFetchAutoLoopAction
                    || action is RunnableListUpdatedAction
                    || action is ExecuteModeUpdatedAction)
            {
                // RunnableListUpdatedAction reaches this reducer and, being absent from the
                // exclusion list, ApplicationReducer too. ExecuteModeUpdatedAction, by contrast,
                // is excluded from ApplicationState and reaches only this reducer.
                return true;
            }
            else
            {
                // Other actions, and null, keep AutoLoopInfoState as it was.
                return false;
            }
        }
    }
}
