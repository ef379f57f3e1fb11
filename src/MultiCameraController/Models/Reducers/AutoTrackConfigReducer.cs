/*
 * Keeps a table of auto-tracking settings for each camera, keyed by MAC address, and updates it as
 * actions are dispatched. Every call first clears the Changed mark on every field of every entry.
 * The action's type then picks one handler, which adds or removes entries or writes new values and
 * marks them Changed. After a dispatch, only the fields touched by that action report Changed.
 * Handlers edit the configs already in the table and return a new state object built around that
 * table; an action for an unknown MAC address leaves every entry as it was. One shared instance is
 * reached through Instance, since the constructor is private.
 */
using System.Collections.Generic;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Models.Reducers;

/// <summary>
/// AutoTrackConfig Reducer
/// </summary>
public class AutoTrackConfigReducer
{
    /// <summary>
    /// Instance
    /// </summary>
    public static AutoTrackConfigReducer Instance { get; } = new AutoTrackConfigReducer();

    /// <summary>
    /// Constructor
    /// </summary>
    private AutoTrackConfigReducer() { }

    /// <summary>
    /// Reduce AutoTrackConfigState
    /// </summary>
    public AutoTrackConfigState ReduceAutoTrackConfigState(AutoTrackConfigState state, IAction action)
    {
        // This must run before the switch, because it clears the Changed marks left by the
        // previous dispatch, so any field the current action does not touch reports Unchanged. It
        // edits and returns the same object, so arms that pass state and arms that pass newState
        // both see the cleared marks.
        var newState = ChangeStateToUnchanged(state);
        // The action's runtime type picks one arm, and the first arm that matches wins; an action
        // matching several listed types goes to the earliest. An import click returns a freshly
        // constructed state instead of the table built so far. Any other unlisted action falls to
        // the discard arm, which returns the state with only its marks cleared.
        return action switch
        {
            CameraAddedAction cameraAdd =>
                AddAutoTrackConfig(newState, cameraAdd.MacAddress),
            CameraListRestoredAction cameraListRestored =>
                AddAutoTrackConfigs(newState, cameraListRestored.RestoredVideo),
            IStopInformationRequestAction stopInformationRequest =>
                DeleteAutoTrackConfig(newState, stopInformationRequest.MacAddress),
            ImportButtonClickedAction =>
                new AutoTrackConfigState(),
            SuccessedFetchAutoTrackAction successAutoTrack =>
                ReduceIsExecuteAutoTrack(newState, successAutoTrack.MacAddress),
            TargetPositionUpdatedAction targetPosition =>
                ReduceTargetPosition(state, targetPosition),
            ZoomControlEnableUpdatedAction zoomControlEnable =>
                ReduceZoomControlEnable(state, zoomControlEnable),
            TargetSizeLevelUpdatedAction targetSizeLevel =>
                ReduceTargetSizeLevel(state, targetSizeLevel),
            AutoZoomEnableUpdatedAction autoZoomEnable =>
                ReduceAutoZoomEnable(state, autoZoomEnable),
            SensivityUpdatedAction sensitivity =>
                ReduceSensivity(state, sensitivity),
            TrackingEnableUpdatedAction trackingEnable =>
                ReduceTrackingEnable(state, trackingEnable),
            ValidateErrorCountUpdatedAction validateErrorCount =>
                ReduceValidateErrorCount(state, validateErrorCount),
            FailedFetchAutoTrackAction failedFetchAutoTrack =>
                ReduceIsExecuteAutoTrackNotFound(newState, failedFetchAutoTrack.MacAddress),
            CurrentSettingSetNoUpdatedAction currentSettingSetNo =>
                ReduceCurrentSettingSetNo(newState, currentSettingSetNo),
            SettingSetListUpdatedAction settingSetList =>
                ReduceSettingSetList(newState, settingSetList),
            IsGetCapabilitySupportCameraUpdatedAction isGetCapabilitySupportCamera =>
                ReduceIsGetCapabilitySupportCamera(newState, isGetCapabilitySupportCamera),
            IsLimitTargetPositionUpdatedAction isLimitTargetPosition =>
                ReduceIsLimitTargetPosition(state, isLimitTargetPosition),
            IsLimitZoomControlEnableUpdatedAction isLimitZoomControlEnable =>
                ReduceIsLimitZoomControlEnable(state, isLimitZoomControlEnable),
            IsLimitTargetSizeLevelUpdatedAction isLimitTargetSizeLevel =>
                ReduceIsLimitTargetSizeLevel(state, isLimitTargetSizeLevel),
            IsFixedValueTargetSizeLevelUpdatedAction isFixedValueTargetSizeLevel =>
                ReduceIsFixedValueTargetSizeLevel(state, isFixedValueTargetSizeLevel),
            IsLimitAutoZoomEnableUpdatedAction isLimitAutoZoomEnable =>
                ReduceIsLimitAutoZoomEnable(state, isLimitAutoZoomEnable),
            IsLimitSensitivityUpdatedAction isLimitSensitivity =>
                ReduceIsLimitSensitivity(state, isLimitSensitivity),
            IsFixedValueSensitivityUpdatedAction isFixedValueSensitivity =>
                ReduceIsFixedValueSensitivity(state, isFixedValueSensitivity),
            IsLimitSilhouetteDisplayUpdatedAction isLimitSilhouetteDisplay =>
                ReduceIsLimitSilhouetteDisplay(state, isLimitSilhouetteDisplay),
            IsLimitSettingSetUpdatedAction isLimitSettingSet =>
                ReduceIsLimitSettingSet(state, isLimitSettingSet),
            IsLimitSelectAutoTrackingUpdatedAction isLimitSelectAutoTracking =>
                ReduceIsLimitSelectAutoTracking(state, isLimitSelectAutoTracking),
            IsLimitControlSilhouetteUpdatedAction isLimitControlSilhouette =>
                ReduceIsLimitControlSilhouette(state, isLimitControlSilhouette),
            LastUpdateTimeOfLimitUpdatedAction lastUpdateTimeOfLimit =>
                ReduceLastUpdateTimeOfLimit(state, lastUpdateTimeOfLimit),
            _ => newState,
        };
    }

    /// <summary>
    /// Entityの値のChangeTypeをUnchangedに変えて返却する
    /// </summary>
    private AutoTrackConfigState ChangeStateToUnchanged(AutoTrackConfigState current)
    {
        // 各カメラ設定の変更状態をUnchangedにする
        foreach (var config in current.AutoTrackConfigTable.Values)
        {
            // Each field is reassigned from its own Unchanged() result, which keeps the value but
            // drops the Changed mark; a field missing from this list would keep whatever mark it
            // had from earlier dispatches.
            config.IsExecuteAutoTrack = config.IsExecuteAutoTrack.Unchanged();
            config.TargetPosition = config.TargetPosition.Unchanged();
            config.ZoomControlEnable = config.ZoomControlEnable.Unchanged();
            config.TargetSizeLevel = config.TargetSizeLevel.Unchanged();
            config.AutoZoomEnable = config.AutoZoomEnable.Unchanged();
            config.Sensitivity = config.Sensitivity.Unchanged();
            config.TrackingEnable = config.TrackingEnable.Unchanged();
            config.ValidateErrorCount = config.ValidateErrorCount.Unchanged();
            config.CurrentSettingSetNo = config.CurrentSettingSetNo.Unchanged();
            config.SettingSetList = config.SettingSetList.Unchanged();
            config.IsGetCapabilitySupportCamera = config.IsGetCapabilitySupportCamera.Unchanged();
            // The restriction and fixed-value flags, the shown setting-set labels and the
            // restriction timestamp are cleared the same way as the tracking values above.
            config.IsLimitTargetPosition = config.IsLimitTargetPosition.Unchanged();
            config.IsLimitZoomControlEnable = config.IsLimitZoomControlEnable.Unchanged();
            config.IsLimitTargetSizeLevel = config.IsLimitTargetSizeLevel.Unchanged();
            config.IsFixedValueTargetSizeLevel = config.IsFixedValueTargetSizeLevel.Unchanged();
            config.IsLimitAutoZoomEnable = config.IsLimitAutoZoomEnable.Unchanged();
            config.IsLimitSensitivity = config.IsLimitSensitivity.Unchanged();
            config.IsFixedValueSensitivity = config.IsFixedValueSensitivity.Unchanged();
            config.IsLimitSilhouetteDisplay = config.IsLimitSilhouetteDisplay.Unchanged();
            config.IsLimitSettingSet = config.IsLimitSettingSet.Unchanged();
            config.IsFixedSettingSet = config.IsFixedSettingSet.Unchanged();
            config.CurrentSettingSetList = config.CurrentSettingSetList.Unchanged();
            config.IsLimitSelectAutoTracking = config.IsLimitSelectAutoTracking.Unchanged();
            config.IsLimitControlSilhouette = config.IsLimitControlSilhouette.Unchanged();
            config.LastUpdateTimeOfLimit = config.LastUpdateTimeOfLimit.Unchanged();
        }

        // The incoming object itself is returned, not a copy; on an empty table the loop does
        // nothing and the state passes through as it was.
        return current;
    }
    
    /// <summary>
    /// AutoTrackConfig初期化
    /// </summary>
    private AutoTrackConfig InitializeAutoTrackingConfig(AutoTrackConfig current)
    {
        // 追跡実行中の場合のみ通知
        if (current.IsExecuteAutoTrack.Entity)
        {
            // This block runs only while tracking is on, so a not-found result for a camera that
            // is already off leaves every mark Unchanged. When it runs, each field goes through
            // Changed() with no comparison against its old value, so a field that already held its
            // default, such as a Sensitivity of 0, still reports Changed.
            current.IsExecuteAutoTrack = current.IsExecuteAutoTrack.Changed(false);
            current.TargetPosition = current.TargetPosition.Changed(new AutoTrackTargetPosition());
            current.ZoomControlEnable = current.ZoomControlEnable.Changed(false);
            current.TargetSizeLevel = current.TargetSizeLevel.Changed(0);
            current.AutoZoomEnable = current.AutoZoomEnable.Changed(false);
            current.Sensitivity = current.Sensitivity.Changed(0);
            current.TrackingEnable = current.TrackingEnable.Changed(false);
            current.ValidateErrorCount = current.ValidateErrorCount.Changed(0);
            current.CurrentSettingSetNo = current.CurrentSettingSetNo.Changed(0);
            // A new empty dictionary is stored, so listeners receive a different instance from the
            // one held before the reset.
            current.SettingSetList = current.SettingSetList.Changed(new Dictionary<int, string>());

            // Capability support and every restriction and fixed-value flag fall back to false.
            current.IsGetCapabilitySupportCamera = current.IsGetCapabilitySupportCamera.Changed(false);
            current.IsLimitTargetPosition = current.IsLimitTargetPosition.Changed(false);
            current.IsLimitZoomControlEnable = current.IsLimitZoomControlEnable.Changed(false);
            current.IsLimitTargetSizeLevel = current.IsLimitTargetSizeLevel.Changed(false);
            current.IsFixedValueTargetSizeLevel = current.IsFixedValueTargetSizeLevel.Changed(false);
            current.IsLimitAutoZoomEnable = current.IsLimitAutoZoomEnable.Changed(false);
            current.IsLimitSensitivity = current.IsLimitSensitivity.Changed(false);
            current.IsFixedValueSensitivity = current.IsFixedValueSensitivity.Changed(false);
            current.IsLimitSilhouetteDisplay = current.IsLimitSilhouetteDisplay.Changed(false);
            current.IsLimitSettingSet = current.IsLimitSettingSet.Changed(false);
            current.IsFixedSettingSet = current.IsFixedSettingSet.Changed(false);
            // The shown setting-set labels return to the five entries "1" through "5", not to an
            // empty list.
            current.CurrentSettingSetList = current.CurrentSettingSetList.Changed(new[]{"1","2","3","4","5"});
            current.IsLimitSelectAutoTracking = current.IsLimitSelectAutoTracking.Changed(false);
            current.IsLimitControlSilhouette = current.IsLimitControlSilhouette.Changed(false);
            // The restriction timestamp is cleared to an empty string.
            current.LastUpdateTimeOfLimit = current.LastUpdateTimeOfLimit.Changed(string.Empty);
        }
        
        // The config passed in is returned after being edited in place, so the table entry already
        // holds the defaults whether or not the caller stores the result.
        return current;
    }

    /// <summary>
    /// AutoTrackConfigを追加
    /// </summary>
    private AutoTrackConfigState AddAutoTrackConfig(AutoTrackConfigState current, string macAddress)
    {
        // A new camera starts from a default-constructed config. No check for an existing key is
        // made first, so adding the same MAC address twice is left to the table's Add.
        current.AutoTrackConfigTable.Add(macAddress, new AutoTrackConfig());
        // The edited table goes into a new state object; each handler below ends the same way, so
        // a handled action never returns the reference that came in.
        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }
    
    /// <summary>
    /// 複数のAutoTrackConfigを追加
    /// </summary>
    private AutoTrackConfigState AddAutoTrackConfigs(AutoTrackConfigState current, List<RestoredVideo> restoredVideos)
    {
        // Entries are added in list order, so if Add fails partway through, the cameras before
        // that item stay in the table. A null list throws at the loop before anything is added.
        foreach (var restoredVideo in restoredVideos)
        {
            // Only the MAC address is taken from each restored video; the camera still gets a
            // default config, not restored tracking values.
            current.AutoTrackConfigTable.Add(restoredVideo.MacAddress, new AutoTrackConfig());
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// AutoTrackConfigを削除
    /// </summary>
    private AutoTrackConfigState DeleteAutoTrackConfig(AutoTrackConfigState current, string macAddress)
    {
        // Removal runs without a ContainsKey check, unlike the update handlers. The remaining
        // entries keep the marks cleared at the start of the dispatch.
        current.AutoTrackConfigTable.Remove(macAddress);
        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// IsExecuteAutoTrack更新
    /// </summary>
    private AutoTrackConfigState ReduceIsExecuteAutoTrack(AutoTrackConfigState current, string macAddress)
    {
        // A success for a MAC address not in the table changes nothing, and the returned state
        // still carries the cleared marks.
        if (current.AutoTrackConfigTable.ContainsKey(macAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[macAddress];
            // Only a false-to-true change marks the field Changed. A repeated success for a camera
            // that is already tracking leaves it Unchanged, so listeners see the start once.
            if (!autoTrackConfig.IsExecuteAutoTrack.Entity)
            {
                autoTrackConfig.IsExecuteAutoTrack = autoTrackConfig.IsExecuteAutoTrack.Changed(true);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 自動追尾が見つからない場合の更新
    /// </summary>
    private AutoTrackConfigState ReduceIsExecuteAutoTrackNotFound(AutoTrackConfigState current, string macAddress)
    {
        // An unknown MAC address skips the reset entirely.
        if (current.AutoTrackConfigTable.ContainsKey(macAddress))
        {
            // The reset edits the config object held by the table, so the entry carries the
            // defaults without being written back into the table.
            var autoTrackConfig = current.AutoTrackConfigTable[macAddress];
            // 自動追跡をOFFにし、初期化する
            autoTrackConfig = InitializeAutoTrackingConfig(autoTrackConfig);
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// ターゲット位置の更新
    /// </summary>
    private AutoTrackConfigState ReduceTargetPosition(AutoTrackConfigState current, TargetPositionUpdatedAction action)
    {
        // Every update handler below begins with this guard: a MAC address not in the table is
        // ignored, not added.
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The new position is written and marked Changed only when != on the position type
            // reports a difference; an equal value keeps the Unchanged mark from the reset.
            if (autoTrackConfig.TargetPosition.Entity != action.TargetPosition)
            {
                // ChangeTypeを変える
                autoTrackConfig.TargetPosition = autoTrackConfig.TargetPosition.Changed(action.TargetPosition);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// ズーム機能有効の更新
    /// </summary>
    private AutoTrackConfigState ReduceZoomControlEnable(AutoTrackConfigState current,
        ZoomControlEnableUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The flag is written only when it flips. For example, true sent over true stays
            // Unchanged, while true sent over false reports Changed.
            if (autoTrackConfig.ZoomControlEnable.Entity != action.ZoomControlEnable)
            {
                // ChangeTypeを変える
                autoTrackConfig.ZoomControlEnable =
                    autoTrackConfig.ZoomControlEnable.Changed(action.ZoomControlEnable);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// ターゲットサイズの更新
    /// </summary>
    private AutoTrackConfigState ReduceTargetSizeLevel(AutoTrackConfigState current,
        TargetSizeLevelUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            // Unlike most handlers, this one makes no equality check: every update for a known
            // camera marks TargetSizeLevel Changed, so sending 3 when it already holds 3 still
            // reports Changed.
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // 全件値を通知
            autoTrackConfig.TargetSizeLevel =
                autoTrackConfig.TargetSizeLevel.Changed(action.TargetSizeLevel);
        }

        // The state returned wraps the same table whose entry was just edited.
        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 自動ズーム有効の更新
    /// </summary>
    private AutoTrackConfigState ReduceAutoZoomEnable(AutoTrackConfigState current,
        AutoZoomEnableUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // As with zoom control, a repeated value is skipped and leaves the mark Unchanged.
            if (autoTrackConfig.AutoZoomEnable.Entity != action.AutoZoomEnable)
            {
                // ChangeTypeを変える
                autoTrackConfig.AutoZoomEnable = autoTrackConfig.AutoZoomEnable.Changed(action.AutoZoomEnable);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 感度の更新
    /// </summary>
    private AutoTrackConfigState ReduceSensivity(AutoTrackConfigState current, SensivityUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            // Like the target size, sensitivity is written and marked Changed on every update with
            // no comparison, so resending 5 over 5 still reports Changed.
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // 全件値を通知
            autoTrackConfig.Sensitivity = autoTrackConfig.Sensitivity.Changed(action.Sensitivity);
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 影表示の更新
    /// </summary>
    private AutoTrackConfigState ReduceTrackingEnable(AutoTrackConfigState current, TrackingEnableUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            // The TrackingEnable field is what this handler reads and writes.
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // 値が変わっていた場合、通知
            if (autoTrackConfig.TrackingEnable.Entity != action.TrackingEnable)
            {
                // Reached only when the stored flag differs from the sent one.
                autoTrackConfig.TrackingEnable = autoTrackConfig.TrackingEnable.Changed(action.TrackingEnable);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 影Assist取得でのエラー回数更新
    /// </summary>
    private AutoTrackConfigState ReduceValidateErrorCount(AutoTrackConfigState current,
        ValidateErrorCountUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The count is stored exactly as sent and is not incremented here. For example, 2 sent
            // over 2 is ignored, while 3 sent over 2 is written and marked Changed.
            if (autoTrackConfig.ValidateErrorCount.Entity != action.ValidateErrorCount)
            {
                autoTrackConfig.ValidateErrorCount =
                    autoTrackConfig.ValidateErrorCount.Changed(action.ValidateErrorCount);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 追尾モードの複数利用可能時にボタンで何番が押されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceCurrentSettingSetNo(AutoTrackConfigState current,
        CurrentSettingSetNoUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The selected set number is written only when it differs, so pressing the already
            // selected number reports Unchanged.
            if (autoTrackConfig.CurrentSettingSetNo.Entity != action.CurrentNo)
            {
                autoTrackConfig.CurrentSettingSetNo =
                    autoTrackConfig.CurrentSettingSetNo.Changed(action.CurrentNo);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 追尾モードの複数利用可能時にボタンで押した値とボタン文字列の更新
    /// </summary>
    private AutoTrackConfigState ReduceSettingSetList(AutoTrackConfigState current,
        SettingSetListUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // Dictionaries compare by reference with !=, so a new dictionary from the action is
            // written and marked Changed even when its entries match the stored ones; only the
            // very same instance is skipped.
            if (autoTrackConfig.SettingSetList.Entity != action.SettingSetList)
            {
                autoTrackConfig.SettingSetList = autoTrackConfig.SettingSetList.Changed(action.SettingSetList);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// デバイスがカメラ能力取得対応しているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsGetCapabilitySupportCamera(AutoTrackConfigState current,
        IsGetCapabilitySupportCameraUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The capability flag follows the same flip-only rule as the other boolean fields.
            if (autoTrackConfig.IsGetCapabilitySupportCamera.Entity != action.Value)
            {
                autoTrackConfig.IsGetCapabilitySupportCamera =
                    autoTrackConfig.IsGetCapabilitySupportCamera.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// ターゲット位置の操作が制限されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitTargetPosition(AutoTrackConfigState current,
        IsLimitTargetPositionUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // This restriction flag and each one handled after it (zoom control, target size, auto
            // zoom, sensitivity and silhouette display) are written only when the sent value
            // differs from the stored one.
            if (autoTrackConfig.IsLimitTargetPosition.Entity != action.Value)
            {
                autoTrackConfig.IsLimitTargetPosition =
                    autoTrackConfig.IsLimitTargetPosition.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// ズーム機能有効の操作が制限されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitZoomControlEnable(AutoTrackConfigState current,
        IsLimitZoomControlEnableUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // A repeated restriction value for zoom control leaves the field Unchanged.
            if (autoTrackConfig.IsLimitZoomControlEnable.Entity != action.Value)
            {
                autoTrackConfig.IsLimitZoomControlEnable =
                    autoTrackConfig.IsLimitZoomControlEnable.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// ターゲットサイズの操作が制限されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitTargetSizeLevel(AutoTrackConfigState current,
        IsLimitTargetSizeLevelUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The target size restriction is independent of whether the size is fixed; each has
            // its own action and its own mark.
            if (autoTrackConfig.IsLimitTargetSizeLevel.Entity != action.Value)
            {
                autoTrackConfig.IsLimitTargetSizeLevel =
                    autoTrackConfig.IsLimitTargetSizeLevel.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// ターゲットサイズが固定値かの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsFixedValueTargetSizeLevel(AutoTrackConfigState current,
        IsFixedValueTargetSizeLevelUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // Marks the target size as fixed or not, separately from the restriction flag above.
            if (autoTrackConfig.IsFixedValueTargetSizeLevel.Entity != action.Value)
            {
                autoTrackConfig.IsFixedValueTargetSizeLevel =
                    autoTrackConfig.IsFixedValueTargetSizeLevel.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 自動ズーム有効の操作が制限されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitAutoZoomEnable(AutoTrackConfigState current,
        IsLimitAutoZoomEnableUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // Same flip-only rule for the auto zoom restriction.
            if (autoTrackConfig.IsLimitAutoZoomEnable.Entity != action.Value)
            {
                autoTrackConfig.IsLimitAutoZoomEnable =
                    autoTrackConfig.IsLimitAutoZoomEnable.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 感度の操作が制限されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitSensitivity(AutoTrackConfigState current,
        IsLimitSensitivityUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The sensitivity restriction changes here, and the fixed-value sensitivity flag
            // changes in the next handler; both leave the sensitivity value itself as it is.
            if (autoTrackConfig.IsLimitSensitivity.Entity != action.Value)
            {
                autoTrackConfig.IsLimitSensitivity =
                    autoTrackConfig.IsLimitSensitivity.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 感度が固定値かの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsFixedValueSensitivity(AutoTrackConfigState current,
        IsFixedValueSensitivityUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // Written only when the fixed-value state actually changes.
            if (autoTrackConfig.IsFixedValueSensitivity.Entity != action.Value)
            {
                autoTrackConfig.IsFixedValueSensitivity =
                    autoTrackConfig.IsFixedValueSensitivity.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 影表示の操作が制限されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitSilhouetteDisplay(AutoTrackConfigState current,
        IsLimitSilhouetteDisplayUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // Flip-only update of the silhouette display restriction.
            if (autoTrackConfig.IsLimitSilhouetteDisplay.Entity != action.Value)
            {
                autoTrackConfig.IsLimitSilhouetteDisplay =
                    autoTrackConfig.IsLimitSilhouetteDisplay.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 設定セットの操作が制限されているかと、表示する設定セット一覧の更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitSettingSet(AutoTrackConfigState current,
        IsLimitSettingSetUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The restriction flag and the label list are checked and marked separately, so one
            // can report Changed while the other stays Unchanged in the same dispatch.
            if (autoTrackConfig.IsLimitSettingSet.Entity != action.IsLimitValue)
            {
                autoTrackConfig.IsLimitSettingSet =
                    autoTrackConfig.IsLimitSettingSet.Changed(action.IsLimitValue);
            }

            // The label list is compared by reference, so a new collection with the same labels as
            // the stored one still counts as a change and is written.
            if (autoTrackConfig.CurrentSettingSetList.Entity != action.Value)
            {
                autoTrackConfig.CurrentSettingSetList = autoTrackConfig.CurrentSettingSetList.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 影Assistの対象選択が制限されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitSelectAutoTracking(AutoTrackConfigState current,
        IsLimitSelectAutoTrackingUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // The tracking-target selection restriction follows the same flip-only rule.
            if (autoTrackConfig.IsLimitSelectAutoTracking.Entity != action.Value)
            {
                autoTrackConfig.IsLimitSelectAutoTracking =
                    autoTrackConfig.IsLimitSelectAutoTracking.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 被写体表示の影表示の操作が制限されているかの更新
    /// </summary>
    private AutoTrackConfigState ReduceIsLimitControlSilhouette(AutoTrackConfigState current,
        IsLimitControlSilhouetteUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // Flip-only update of the silhouette control restriction.
            if (autoTrackConfig.IsLimitControlSilhouette.Entity != action.Value)
            {
                autoTrackConfig.IsLimitControlSilhouette =
                    autoTrackConfig.IsLimitControlSilhouette.Changed(action.Value);
            }
        }

        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }

    /// <summary>
    /// 操作の制限の最終更新時間の更新
    /// </summary>
    private AutoTrackConfigState ReduceLastUpdateTimeOfLimit(AutoTrackConfigState current,
        LastUpdateTimeOfLimitUpdatedAction action)
    {
        if (current.AutoTrackConfigTable.ContainsKey(action.MacAddress))
        {
            var autoTrackConfig = current.AutoTrackConfigTable[action.MacAddress];
            // Only a timestamp that differs from the stored one is written; resending the stored
            // value leaves the mark Unchanged.
            if (autoTrackConfig.LastUpdateTimeOfLimit.Entity != action.Value)
            {
                autoTrackConfig.LastUpdateTimeOfLimit = autoTrackConfig.LastUpdateTimeOfLimit.Changed(action.Value);
            }
        }

        // As in every handler, the edits are already in the table entry, and this new state object
        // only wraps that table.
        return new AutoTrackConfigState()
        {
            AutoTrackConfigTable = current.AutoTrackConfigTable,
        };
    }
}
