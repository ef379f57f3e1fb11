/*
 * Applies camera update actions to the per-camera entries of CameraInformationTable, covering
 * exposure, model-specific data, focus, focus frame, raw values, wiper, ND filter, infrared, media
 * recording and image detail. Each method looks up the action's MacAddress and does nothing to the
 * table when that key is absent. When the key is present, it writes the action's values into the
 * entry and stores the field again through Changed(..., ChangeType.ValueChanged) so it is marked
 * as changed. Many updates are partial: nullable action fields fall back to the stored value
 * through ??, and focus frame fields use -1 for the same purpose. ReduceModelSpecific sets a flag
 * that ReduceExposure then checks for shooting mode lists, so the order in which those actions
 * arrive decides which list is kept.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;
using System.Linq;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// InformationReducerクラス
    /// </summary>
    public partial class InformationReducer
    {
        #region 露出

        /// <summary>
        /// 露出 - 露出情報の変更をカメラ情報テーブルに反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceExposure(InformationState current, IExposureUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // 状態情報のデータを更新
                var item = current.CameraInformationTable[action.MacAddress];
                // Every branch of the switch below writes into this exposure entity, and the
                // entity is handed to Exposure.Changed after the switch. It is fetched before the
                // action type is known, so it is read for every exposure action that reaches a
                // known camera.
                var data = item.Exposure.Entity;
                // The switch dispatches on the action's concrete type. An IExposureUpdatedAction
                // that matches no case leaves the entity untouched, yet it still reaches the
                // Changed call after the switch and is marked ValueChanged.
                switch (action)
                {
                    // The shooting mode is assigned directly, without ??, so the action's Mode
                    // always replaces the stored mode.
                    case ShootingModeUpdatedAction data_ShootingModeUpdatedAction:
                        data.CurrentShootingMode = data_ShootingModeUpdatedAction.Mode;
                        break;
                    // Once ReduceModelSpecific has set UseShootingModeListFromModelSpecific, this
                    // case returns the current state object itself and skips the Changed call, so
                    // a later list update cannot overwrite the model-specific list. Before that
                    // flag is set, the action's list replaces the stored one. This is the only
                    // path in these methods that returns current instead of a new
                    // InformationState.
                    case ShootingModeListUpdatedAction data_ShootingModeListUpdatedAction:
                        // モデル固有情報からシャッターモードリストを取得している場合には、何もしない
                        if (data.UseShootingModeListFromModelSpecific) { return current; }
                        data.ShootingModeList = data_ShootingModeListUpdatedAction.ModeList;
                        break;
                    case ExposureCompensationUpdatedAction data_ExposureCompensationUpdatedAction:
                        // Most cases from here on follow a partial-update rule: an action field
                        // that is null keeps the stored value. For example, an action that carries
                        // only Current changes the current compensation and leaves the stored min
                        // and max as they were.
                        data.ExposureCompensationCurrentValue = data_ExposureCompensationUpdatedAction.Current ?? data.ExposureCompensationCurrentValue;
                        data.ExposureCompensationMinValue = data_ExposureCompensationUpdatedAction.Min ?? data.ExposureCompensationMinValue;
                        data.ExposureCompensationMaxValue = data_ExposureCompensationUpdatedAction.Max ?? data.ExposureCompensationMaxValue;
                        break;
                    // The mode and its list are updated independently, so an action may report a
                    // new mode, a new list, or both.
                    case ExposureIrisModeUpdatedAction data_ExposureIrisModeUpdatedAction:
                        data.CurrentIrisMode = data_ExposureIrisModeUpdatedAction.Mode ?? data.CurrentIrisMode;
                        data.IrisModeList = data_ExposureIrisModeUpdatedAction.List ?? data.IrisModeList;
                        break;
                    // Same null-keeps-old rule as the iris mode case, applied to the FT mode and
                    // its list.
                    case ExposureIrisFTModeUpdatedAction data_ExposureIrisFTModeUpdatedAction:
                        data.CurrentIrisFTMode = data_ExposureIrisFTModeUpdatedAction.Mode ?? data.CurrentIrisFTMode;
                        data.IrisFTModeList = data_ExposureIrisFTModeUpdatedAction.IrisFTModeList ?? data.IrisFTModeList;
                        break;
                    case ExposureIrisUpadatedAction data_ExposureIrisUpadatedAction:
                        data.IrisValue = data_ExposureIrisUpadatedAction.IrisVlaue ?? data.IrisValue;
                        data.IrisList = data_ExposureIrisUpadatedAction.IrisValueList ?? data.IrisList;
                        break;
                    // The T value and its list follow the same rule as the iris value above; each
                    // is kept when its action field is null.
                    case ExposureIrisTValueUpdatedAction data_ExposureIrisTValueUpdatedAction:
                        data.IrisTValue = data_ExposureIrisTValueUpdatedAction.IrisTVlaue ?? data.IrisTValue;
                        data.IrisTValueList = data_ExposureIrisTValueUpdatedAction.IrisTValueList ?? data.IrisTValueList;
                        break;
                    case ExposureIsoGainModeUpdatedAction data_ExposureIsoGainModeUpdatedAction:
                        // The arrival of this action alone marks ISO/gain mode as usable. The flag
                        // is set to true even when both the mode and the list are null, and this
                        // method never sets it back to false.
                        data.CanUseIsoGainMode = true;
                        data.CurrentIsoGainMode = data_ExposureIsoGainModeUpdatedAction.IsoGainMode ?? data.CurrentIsoGainMode;
                        data.IsoGainModeList = data_ExposureIsoGainModeUpdatedAction.IsoGainModeList ?? data.IsoGainModeList;
                        break;
                    // Value, min and max are each replaced only when the action supplies them, so
                    // a range-only update keeps the current gain value.
                    case ExposureGainUpdatedAction data_ExposureGainUpdatedAction:
                        data.GainValue = data_ExposureGainUpdatedAction.GainValue ?? data.GainValue;
                        data.GainMinValue = data_ExposureGainUpdatedAction.GainMinValue ?? data.GainMinValue;
                        data.GainMaxValue = data_ExposureGainUpdatedAction.GainMaxValue ?? data.GainMaxValue;
                        // CanUseGainList turns true as soon as one action carries a non-null
                        // GainList, and it then stays true because a null list keeps the previous
                        // flag through the || expression. Example: an action with a list sets it
                        // to true; a next action with no list leaves it true and keeps the earlier
                        // GainList. The flag reads only the action, so its position before the
                        // GainList assignment does not change the result.
                        data.CanUseGainList = data_ExposureGainUpdatedAction.GainList is not null || data.CanUseGainList;
                        data.GainList = data_ExposureGainUpdatedAction.GainList ?? data.GainList;
                        break;
                    case ExposureGainModeUpdatedAction data_ExposureGainModeUpdatedAction:
                        data.CurrentGainMode = data_ExposureGainModeUpdatedAction.GainMode ?? data.CurrentGainMode;
                        data.GainModeList = data_ExposureGainModeUpdatedAction.GainModeList ?? data.GainModeList;
                        // CanChangeGainMode is nullable on the action. A null value keeps the
                        // previous permission, and an explicit false can revoke it.
                        data.CanChangeGainMode = data_ExposureGainModeUpdatedAction.CanChangeGainMode ?? data.CanChangeGainMode;
                        break;
                    case ExposureGainIncrementUpdatedAction data_ExposureGainIncrementUpdatedAction:
                        // This case is handled like ISO/gain mode: any gain increment action
                        // forces CanUseGainIncrement to true, whatever the increment and list
                        // contain.
                        data.CanUseGainIncrement = true;
                        data.CurrentGainIncrement = data_ExposureGainIncrementUpdatedAction.GainIncrement ?? data.CurrentGainIncrement;
                        data.GainIncrementList = data_ExposureGainIncrementUpdatedAction.GainIncrementList ?? data.GainIncrementList;
                        break;
                    case ExposureIsoUpdatedAction data_ExposureIsoUpdatedAction:
                        data.IsoValue = data_ExposureIsoUpdatedAction.IsoValue ?? data.IsoValue;
                        data.IsoList = data_ExposureIsoUpdatedAction.IsoList ?? data.IsoList;
                        break;
                    case ExposureIsoModeUpdatedAction data_ExposureIsoModeUpdatedAction:
                        data.CurrentIsoMode = data_ExposureIsoModeUpdatedAction.IsoMode ?? data.CurrentIsoMode;
                        data.IsoModeList = data_ExposureIsoModeUpdatedAction.IsoModeList ?? data.IsoModeList;
                        // The ISO mode, its list and the change permission each fall back to the
                        // stored value when null, mirroring the gain mode case.
                        data.CanChangeIsoMode = data_ExposureIsoModeUpdatedAction.CanChangeIsoMode ?? data.CanChangeIsoMode;
                        break;
                    case ExposureNdFilterUpdatedAction data_ExposureNdFilterUpdatedAction:
                        // The ND filter value and list use the null-keeps-old rule. A list stored
                        // here can later be replaced by the list that ReduceModelSpecific derives,
                        // and the reverse is also possible.
                        data.NdFilterValue = data_ExposureNdFilterUpdatedAction.NdFilter ?? data.NdFilterValue;
                        data.NdFilterList = data_ExposureNdFilterUpdatedAction.NdFilterList ?? data.NdFilterList;
                        break;
                    case ExposureNdFilterModeUpdatedAction data_ExposureNdFilterModeUpdatedAction:
                        // The list is assigned before the mode, but the two assignments do not
                        // depend on each other.
                        data.NdFilterModeList = data_ExposureNdFilterModeUpdatedAction.ModeList ?? data.NdFilterModeList;
                        data.CurrentNdFilterMode = data_ExposureNdFilterModeUpdatedAction.Mode ?? data.CurrentNdFilterMode;
                        break;
                    case ExposureShutterSpeedModeUpdatedAction data_ExposureShutterSpeedModeUpdatedAction:
                        data.CurrentShutterSpeedMode = data_ExposureShutterSpeedModeUpdatedAction.Mode ?? data.CurrentShutterSpeedMode;
                        data.ShutterSpeedModeList = data_ExposureShutterSpeedModeUpdatedAction.ModeList ?? data.ShutterSpeedModeList;
                        break;
                    case ExposureShutterSpeedUpdatedAction data_ExposureShutterSpeedUpdatedAction:
                        // One shutter speed action can carry clear scan, shutter speed and angle
                        // data together. Each of the seven fields changes only when its action
                        // field is non-null, so an action that reports only angle values leaves
                        // clear scan and shutter speed untouched.
                        data.ClearScanValue = data_ExposureShutterSpeedUpdatedAction.ClearScanCurrentValue ?? data.ClearScanValue;
                        data.ClearScanMinValue = data_ExposureShutterSpeedUpdatedAction.ClearScanMinValue ?? data.ClearScanMinValue;
                        data.ClearScanMaxValue = data_ExposureShutterSpeedUpdatedAction.ClearScanMaxValue ?? data.ClearScanMaxValue;
                        data.ShutterSpeedList = data_ExposureShutterSpeedUpdatedAction.ShutterSpeedValueList ?? data.ShutterSpeedList;
                        data.ShutterSpeedValue = data_ExposureShutterSpeedUpdatedAction.ShutterSpeedCurrentValue ?? data.ShutterSpeedValue;
                        data.AngleValue = data_ExposureShutterSpeedUpdatedAction.AngleCurrentValue ?? data.AngleValue;
                        data.AngleList = data_ExposureShutterSpeedUpdatedAction.AngleValueList ?? data.AngleList;
                        break;
                    // These two capability actions carry nothing that is read here. Their arrival
                    // alone sets the matching CanUse flag to true.
                    case ExposureIrisShiftUseStatusUpdatedAction data_ExposureIrisShiftUseStatusUpdatedAction:
                        data.CanUseIrisShift = true;
                        break;
                    case ExposureIrisTShiftUseStatusUpdatedAction data_ExposureIrisTShiftUseStatusUpdatedAction:
                        data.CanUseIrisTShift = true;
                        break;
                }

                // Storing the entity again through Changed with ValueChanged is what marks
                // exposure as changed on the entry. This happens once per call, whichever case
                // ran.
                item.Exposure = item.Exposure.Changed(data, ChangeType.ValueChanged);
            }

            // A new InformationState is built even when the MAC address is unknown. It holds the
            // same CameraInformationTable reference as current, so the table object itself is
            // never replaced.
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        #endregion 露出

        #region モデル固有情報

        /// <summary>
        /// モデル固有情報 - モデル固有情報をカメラ情報テーブルに反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceModelSpecific(InformationState current, ModelSpecificFetchedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // The combination list and the shooting mode list are handled independently. An
                // action may carry either list, both or neither, and each non-null list gets its
                // own Changed call on Exposure, so an action with both lists is wrapped twice in
                // succession.
                if (action.DiaphragmToFnoNdCombinationList is not null)
                {
                    // カメラ情報テーブルの露出情報を更新し、変更後のテーブルを返却
                    var item1 = current.CameraInformationTable[action.MacAddress];
                    var data1 = item1.Exposure.Entity;
                    data1.DiaphragmToFnoNdCombinationList = action.DiaphragmToFnoNdCombinationList ?? data1.DiaphragmToFnoNdCombinationList;
                    // NdFilterList is rebuilt from the combination list rather than taken from an
                    // ND filter action. The NdFilter of each entry's Value is collected,
                    // duplicates are dropped and the rest are sorted ascending. Example: entries
                    // whose NdFilter values are 4, 0, 4 and 2 give the list 0, 2, 4.
                    data1.NdFilterList = action.DiaphragmToFnoNdCombinationList
                                .Select(item => item.Value.NdFilter)
                                .Distinct()
                                .OrderBy(item => item)
                                .ToList();
                    item1.Exposure = item1.Exposure.Changed(data1, ChangeType.ValueChanged);
                }
                if (action.ShootingModeList is not null)
                {
                    // カメラ情報テーブルの露出情報を更新し、変更後のテーブルを返却
                    var item2 = current.CameraInformationTable[action.MacAddress];
                    var data2 = item2.Exposure.Entity;
                    // Setting this flag makes ReduceExposure ignore any later
                    // ShootingModeListUpdatedAction for this camera. This method never clears the
                    // flag. The list is assigned directly because it is known to be non-null
                    // inside this branch.
                    data2.UseShootingModeListFromModelSpecific = true;
                    data2.ShootingModeList = action.ShootingModeList;
                    item2.Exposure = item2.Exposure.Changed(data2, ChangeType.ValueChanged);
                }
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        #endregion

        #region Focus Tracking
        /// <summary>
        /// Focus Tracking - Is Focus Tracking の変更をカメラ情報テーブルに反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceIsFocusTracking(InformationState current, FocusTrackingStateUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // 変更フラグを立てて、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];
                // The new flag is written into the existing entity first, and that same entity is
                // then passed to Changed, so the stored value and the change marker are updated
                // together.
                item.IsFocusTracking.Entity = action.IsFocusTracking;
                item.IsFocusTracking = item.IsFocusTracking.Changed(item.IsFocusTracking.Entity, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }
        #endregion

        #region フォーカスフレーム

        /// <summary>
        /// Focus Frame - Is Focus Frame Center の変更をカメラ情報テーブルに反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceFocusFrameCenter(InformationState current, FocusFrameCenterUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // 変更フラグを立てて、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];
                // -1 means "no new value", so that coordinate keeps its stored position. Example:
                // XPos = -1 and YPos = 120 move only the Y position to 120. Any other value,
                // including other negatives, is written as given, and the frame is marked
                // ValueChanged even when both values are -1.
                item.FocusFrame.Entity.XPosition = action.XPos == -1 ? item.FocusFrame.Entity.XPosition : action.XPos;
                item.FocusFrame.Entity.YPosition = action.YPos == -1 ? item.FocusFrame.Entity.YPosition : action.YPos;
                item.FocusFrame = item.FocusFrame.Changed(item.FocusFrame.Entity, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Focus Frame - Focus Frame Size の変更をカメラ情報テーブルに反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceFocusFrameSize(InformationState current, FocusFrameSizeUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // 変更フラグを立てて、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];
                // Width and height use the same -1 sentinel as the position update, so a size
                // action can change one dimension alone.
                item.FocusFrame.Entity.Width = action.Width == -1 ? item.FocusFrame.Entity.Width : action.Width;
                item.FocusFrame.Entity.Height = action.Height == -1 ? item.FocusFrame.Entity.Height : action.Height;
                item.FocusFrame = item.FocusFrame.Changed(item.FocusFrame.Entity, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Stores the camera's focus frame type list and derives from it whether the focus frame
        /// can be used.
        /// </summary>
        private InformationState ReduceFocusFrameList(InformationState current, FocusFrameListUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var item = current.CameraInformationTable[action.MacAddress];
                item.FocusFrameList = item.FocusFrameList.Changed(action.List, ChangeType.ValueChanged);
                // CanUseFocusFrame is true only when the list contains FocusFrameType.Zone, and an
                // empty list sets it to false. The flag is recomputed on every list update, so it
                // can turn back to false. action.List must be non-null because Contains is called
                // on it.
                item.CanUseFocusFrame = item.CanUseFocusFrame.Changed(action.List.Contains(FocusFrameType.Zone), ChangeType.ValueChanged);
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        #endregion 　フォーカスフレーム

        #region 切断
        /// <summary>
        /// 切断 - 切断した状態にする
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState InitializeDisconnectedCameraInformation(InformationState current, FailedFetchInformtionAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // 状態情報の取得に失敗（カメラとの接続が断たれる）したら切断した状態にする
                var item = current.CameraInformationTable[action.MacAddress];
                item = InitializeCameraInformation(item, false);
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable,
            };
        }
        #endregion 切断

        #region   フォーカス
        /// <summary>
        /// フォーカス - フォーカス情報の変更をカメラ情報テーブルに反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceFocusState(InformationState current, FocusModeUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // フォーカスモードを更新して、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];
                // This second lookup of the same key yields the same entry's focus entity. Only
                // FocusMode changes, and the other focus fields are carried through Changed as
                // they were.
                var data = current.CameraInformationTable[action.MacAddress].Focus.Entity;
                data.FocusMode = action.Mode;
                item.Focus = item.Focus.Changed(data, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// フォーカスアシストガイド - ON/OFFをサポートしているかカメラ情報テーブルに反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceCanUseFocusGuide(InformationState current, IAction action)
        {
            // テーブルに状態情報が存在するか？
            if (action is ChangeIsSupportFocusGuideAction changeIsSupportFocusGuideAction
                && current.CameraInformationTable.ContainsKey(changeIsSupportFocusGuideAction.MacAddress))
            {
                // ON/OFFをサポートしているかを更新して、変更後のテーブルを返却
                var item = current.CameraInformationTable[changeIsSupportFocusGuideAction.MacAddress];
                // If the action is not a ChangeIsSupportFocusGuideAction, the pattern match fails
                // and the table is left alone. The wiper, infrared and media recording handlers
                // force their flag to true; here, by contrast, the support flag is copied from the
                // action, so it can switch back to false.
                item.CanUseFocusGuideOnOff = item.CanUseFocusGuideOnOff.Changed(changeIsSupportFocusGuideAction.IsSupportFocusGuide, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// フォーカスアシストガイド - ON/OFFをサポートしているかカメラ情報テーブルに反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceCanUseAssistFocusGuide(InformationState current, IAction action)
        {
            // テーブルに状態情報が存在するか？
            if (action is ChangeIsSupportAssistFocusGuideAction changeIsSupportAssistFocusGuideAction
                && current.CameraInformationTable.ContainsKey(changeIsSupportAssistFocusGuideAction.MacAddress))
            {
                // ON/OFFをサポートしているかを更新して、変更後のテーブルを返却
                var item = current.CameraInformationTable[changeIsSupportAssistFocusGuideAction.MacAddress];
                // The assist focus guide flag is handled like the focus guide flag: an action of
                // any other type is ignored, and the flag takes the action's value as is.
                item.CanUseAssistFocusGuideOnOff = item.CanUseAssistFocusGuideOnOff.Changed(changeIsSupportAssistFocusGuideAction.IsSupportAssistFocusGuide, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }
        #endregion フォーカス

        #region  状態情報の更新を反映
        /// <summary>
        /// カメラの状態情報の更新を反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ApplyInformationFetchedAction(InformationState current, InformationFetchedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // カメラの状態情報の更新を反映し、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];
                // Each key/value pair in action.Items adds a RawValues entry or overwrites the one
                // with the same key. Keys absent from Items keep their previous raw value and
                // change marker, and an empty Items leaves RawValues untouched.
                foreach (var (key, value) in action.Items)
                {
                    // Each raw value is stored as a fresh DetectChanged<string> marked
                    // ValueChanged instead of going through Changed on an old entry, so keys that
                    // did not exist before are handled the same way as existing ones.
                    item.RawValues[key] = new DetectChanged<string>()
                    {
                        Entity = value,
                        ChangeType = ChangeType.ValueChanged,
                    };
                }
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// Marks the camera's wiper as usable. Nothing from the action is read except its
        /// MacAddress.
        /// </summary>
        private InformationState ReduceOtherWiperUseStatus(InformationState current, OtherWiperUseStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var informationState = current.CameraInformationTable[action.MacAddress];
                informationState.CanUseWiper = informationState.CanUseWiper.Changed(true, ChangeType.ValueChanged);
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        #endregion
        #region  高機能NDフィルター
        /// <summary>
        /// 高機能NDフィルターの状態情報の更新を反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceExposureEnhancedNdFilter(InformationState current, ExposureEnhancedNdFilterUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // 高機能NDフィルターの状態情報の更新を反映し、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];

                // Both the filter value and its capability flag come from the action, so an update
                // can also turn CanUseEnhancedNdFilter off. Both fields are marked ValueChanged on
                // every call, whether or not they differ.
                item.EnhancedNdFilterValue = item.EnhancedNdFilterValue.Changed(action.EnhancedNdFilter, ChangeType.ValueChanged);
                item.CanUseEnhancedNdFilter = item.CanUseEnhancedNdFilter.Changed(action.CanUseEnhancedNdFilter, ChangeType.ValueChanged);
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }
        #endregion

        #region  赤外線モード
        /// <summary>
        /// 赤外線モードの状態情報の更新を反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceExposureInfraredMode(InformationState current, ExposureInfraredModeUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // 赤外線モードの状態情報の更新を反映し、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];

                // The infrared mode is taken from the action, while CanUseInfrared is forced to
                // true whenever any infrared mode update arrives.
                item.InfraredMode = item.InfraredMode.Changed(action.InfraredMode, ChangeType.ValueChanged);
                item.CanUseInfrared = item.CanUseInfrared.Changed(true, ChangeType.ValueChanged);
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        #endregion

        #region  メディア記録
        /// <summary>
        /// メディア記録の使用可否の更新を反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceMediaRecordingUseStatus(InformationState current, CanMediaRecordingUseStatusUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // メディア記録の使用可否の更新を反映し、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];
                // The arrival of this action alone marks media recording as usable. The flag is
                // forced to true and the action's other contents are not read.
                item.CanUseMediaRecording = item.CanUseMediaRecording.Changed(true, ChangeType.ValueChanged);
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// メディア記録の状態情報の更新を反映
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceMediaRecordingState(InformationState current, MediaRecordingUseStatusUpdatedAction action)
        {
            // テーブルに状態情報が存在するか？
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // メディア記録の状態情報の更新を反映し、変更後のテーブルを返却
                var item = current.CameraInformationTable[action.MacAddress];
                var data = item.MediaRecording.Entity;
                // The current recording state is always overwritten with the action's value, while
                // RecStateList is replaced only when the action supplies a list.
                data.CurrentRecState = action.Value;
                data.RecStateList = action.Values ?? data.RecStateList;
                item.MediaRecording = item.MediaRecording.Changed(data, ChangeType.ValueChanged);
            }

            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        #endregion

        #region 映像

        /// <summary>
        /// 映像 - シャープネスレベル
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceSharpnessLevelAction(InformationState current, SharpnessLevelUpdatedAction action)
        {
            // The four image detail handlers below share one pattern. The level's Value is always
            // overwritten, Min and Max change only when the action supplies them, and then the
            // whole ImageDetail entity is marked ValueChanged, so changing one level flags the
            // entity as a whole.
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var item = current.CameraInformationTable[action.MacAddress];
                var data = item.ImageDetail.Entity;
                // Example: an action with Value = 5, Min = null and Max = 10 stores the value 5
                // and the max 10, and keeps the previous min.
                data.SharpnessLevel.Value = action.Value;
                data.SharpnessLevel.Min = action.Min ?? data.SharpnessLevel.Min;
                data.SharpnessLevel.Max = action.Max ?? data.SharpnessLevel.Max;
                item.ImageDetail = item.ImageDetail.Changed(data, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// 映像 - シャープネスリミット
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceSharpnessLimitAction(InformationState current, SharpnessLimitUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var item = current.CameraInformationTable[action.MacAddress];
                var data = item.ImageDetail.Entity;
                // The sharpness limit uses the same rule: Value is always replaced, while Min and
                // Max are kept when the action leaves them null.
                data.SharpnessLimit.Value = action.Value;
                data.SharpnessLimit.Min = action.Min ?? data.SharpnessLimit.Min;
                data.SharpnessLimit.Max = action.Max ?? data.SharpnessLimit.Max;
                item.ImageDetail = item.ImageDetail.Changed(data, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// 映像 - ブラックマスタ（ペデスタル）
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceBlackMasterPedestalAction(InformationState current, BlackMasterPedestalUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var item = current.CameraInformationTable[action.MacAddress];
                var data = item.ImageDetail.Entity;
                // The pedestal level follows the same always-replace-value, optional-range rule as
                // the sharpness handlers.
                data.BlackMasterPedestal.Value = action.Value;
                data.BlackMasterPedestal.Min = action.Min ?? data.BlackMasterPedestal.Min;
                data.BlackMasterPedestal.Max = action.Max ?? data.BlackMasterPedestal.Max;
                item.ImageDetail = item.ImageDetail.Changed(data, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        /// <summary>
        /// 映像 - ブラックマスタ（ブラックレッド）
        /// </summary>
        /// <param name="current">現在のテーブル</param>
        /// <param name="action">アクション</param>
        /// <returns>変更後のテーブル</returns>
        private InformationState ReduceBlackMasterBlackRedAction(InformationState current, BlackMasterBlackRedUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var item = current.CameraInformationTable[action.MacAddress];
                var data = item.ImageDetail.Entity;
                // The black red level uses the same rule; only its own sub-entity changes, but the
                // whole ImageDetail is marked as changed.
                data.BlackMasterBlackRed.Value = action.Value;
                data.BlackMasterBlackRed.Min = action.Min ?? data.BlackMasterBlackRed.Min;
                data.BlackMasterBlackRed.Max = action.Max ?? data.BlackMasterBlackRed.Max;
                item.ImageDetail = item.ImageDetail.Changed(data, ChangeType.ValueChanged);
            }
            return new InformationState()
            {
                CameraInformationTable = current.CameraInformationTable
            };
        }

        #endregion
    }
}
