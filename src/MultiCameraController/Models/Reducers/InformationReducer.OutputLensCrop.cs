/*
 * Reducer steps that fold camera update actions into a shared per-camera information table, one
 * method per action type, each keyed by the action's MacAddress. Each method looks the camera up
 * and changes the matching property on that table entry in place. It passes the new value through
 * the property's Changed call with ChangeType.ValueChanged, then wraps the same table in a fresh
 * InformationState. Actions for a camera that is not in the table leave the table untouched, but a
 * new state object is still returned. Dictionary-valued properties are merged key by key, and
 * several handlers also raise a CanUse flag to true once a matching value arrives.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using System.Linq;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// CameraInformationに関するReduxの処理を実装したリデューサークラス
    /// </summary>
    public partial class InformationReducer
    {
        /// <summary>
        /// OutputInformation更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="OutputInformationUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceOutputInformationList(InformationState current, OutputInformationUpdatedAction action)
        {
            // Updates for a camera that is not registered in the table are dropped without error.
            // The method still returns a new state that holds the same table.
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // The entry is changed in place and never written back to the table, so every
                // later reader of this table sees the edit.
                var info = current.CameraInformationTable[action.MacAddress];
                // The stored dictionary is edited directly and then handed back to Changed, so
                // only the keys present in the action are touched. Output slots that the action
                // omits keep their previous entries.
                var lists = info.OutputInformationList.Entity;
                // ToList copies the action's entries first, so ForEach runs over a snapshot of the
                // action's collection rather than the live one.
                action.InformationList.ToList().ForEach(i =>
                {
                    // A null value in the action is kept as null for that output slot instead of
                    // being skipped. This lets an action clear a slot's information.
                    if (i.Value != null)
                    {
                        // A new OutputInformation is built from the three fields rather than
                        // storing the action's object, so the state does not share that instance
                        // with the action.
                        lists[i.Key] = new OutputInformation { Resolution = i.Value.Resolution, FrameRate = i.Value.FrameRate, ScanningMethod = i.Value.ScanningMethod };
                    }
                    else
                    {
                        lists[i.Key] = null;
                    }
                });
                // Reassigning through Changed with ChangeType.ValueChanged records the edit on the
                // property. Editing the dictionary alone leaves the wrapper object itself
                // unreplaced.
                info.OutputInformationList = info.OutputInformationList.Changed(lists, ChangeType.ValueChanged);
            }
            // The returned state is a new object, but it refers to the same table that now holds
            // the edited entry.
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// IsUsingLut更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="OutputIsUsingLutUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceIsUsingLutList(InformationState current, OutputIsUsingLutUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The LUT flags are kept per key in the same merge style as the output information
                // list.
                var lists = info.OutputIsUsingLutList.Entity;
                action.IsUsingLutList.ToList().ForEach(i =>
                {
                    // Each flag is stored as sent, replacing the value for that key. Keys the
                    // action omits keep their old flags.
                    lists[i.Key] = i.Value;
                });
                // Changed runs even when the action's list is empty, in which case the dictionary
                // is passed back with no edits.
                info.OutputIsUsingLutList = info.OutputIsUsingLutList.Changed(lists, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// IsUsingViewAssist更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="OutputIsUsingViewAssistUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceIsUsingViewAssistList(InformationState current, OutputIsUsingViewAssistUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The view-assist flags live in their own dictionary, separate from the LUT flags,
                // but are keyed the same way.
                var lists = info.OutputIsUsingViewAssistList.Entity;
                action.IsUsingViewAssistList.ToList().ForEach(i =>
                {
                    // This is the same per-key overwrite as the LUT flags. For example, an action
                    // carrying only key 2 changes only key 2's flag.
                    lists[i.Key] = i.Value;
                });
                info.OutputIsUsingViewAssistList = info.OutputIsUsingViewAssistList.Changed(lists, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordInformation更新処理(時間＆メディア)
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="IMediaStatusUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceMediaRecordInformationList(InformationState current, IMediaStatusUpdatedAction action)
        {
            // One method serves three action types because they all write into the same
            // MediaRecordInformationList.
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // All three cases edit this one dictionary, so each action type fills in its own
                // fields of a shared entry per key.
                var lists = info.MediaRecordInformationList.Entity;
                // The concrete action type decides which fields change. An action of any other
                // type matches no case, and the dictionary is still passed unchanged through
                // Changed below.
                switch (action)
                {
                    case MediaStatusUpdatedAction updatedAction:
                        {
                            updatedAction.MediaStatusList.ToList().ForEach(m =>
                            {
                                // An existing entry is edited in place so that fields set by the
                                // other action types survive. Only a missing key gets a new entry.
                                if (lists.TryGetValue(m.Key, out MediaRecordInformation? _))
                                {
                                    lists[m.Key].MediaStatus = m.Value;
                                }
                                else
                                {
                                    // A new entry carries only MediaStatus; its other fields stay
                                    // at their defaults until their own actions arrive. For
                                    // example, a status update for key 1 followed by a
                                    // remaining-time update for key 1 leaves one entry with both
                                    // fields set.
                                    lists[m.Key] = new MediaRecordInformation { MediaStatus = m.Value };
                                }
                            });
                        }
                        break;
                    case MediaRemainingTimeUpdatedAction updatedAction:
                        {
                            updatedAction.RemainingTimeList.ToList().ForEach(m =>
                            {
                                // This follows the same existing-or-new rule as the status case,
                                // so a remaining-time update never wipes a stored MediaStatus.
                                if (lists.TryGetValue(m.Key, out MediaRecordInformation? _))
                                {
                                    lists[m.Key].RemainingTime = m.Value;
                                }
                                else
                                {
                                    // A new entry here carries only RemainingTime. Its MediaStatus
                                    // and format fields stay unset until their own updates.
                                    lists[m.Key] = new MediaRecordInformation { RemainingTime = m.Value };
                                }
                            });
                        }
                        break;
                    case MediaRecordingInformationListpdatedAction updatedAction:
                        {
                            updatedAction.RecordingInformationList.ToList().ForEach(m =>
                            {
                                // The recording-format case writes three fields together, not just
                                // one as the other cases do.
                                if (lists.TryGetValue(m.Key, out MediaRecordInformation? _))
                                {
                                    // Because the reads use null-conditional access, a null value
                                    // for a key clears FrameRate, Resolution and ScanningMethod on
                                    // the existing entry. The old values are not kept.
                                    lists[m.Key].FrameRate = m.Value?.FrameRate;
                                    lists[m.Key].Resolution = m.Value?.Resolution;
                                    lists[m.Key].ScanningMethod = m.Value?.ScanningMethod;
                                }
                                else
                                {
                                    // A null value for a key not yet present still creates an
                                    // entry, with all three format fields null.
                                    lists[m.Key] = new MediaRecordInformation { FrameRate = m.Value?.FrameRate, Resolution = m.Value?.Resolution, ScanningMethod = m.Value?.ScanningMethod };
                                }
                            });
                        }
                        break;
                }
                // This runs after every action type, including one that matched no case.
                info.MediaRecordInformationList = info.MediaRecordInformationList.Changed(lists, ChangeType.ValueChanged);
            }
            // As in the other handlers, a new state wraps the same table whether or not the camera
            // was found.
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingStatus更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingStatusUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceRecordingStatus(InformationState current, MediaRecordingStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The whole value is replaced from the action. No merge is done, unlike in the
                // dictionary-based handlers above.
                info.RecordingStatus = info.RecordingStatus.Changed(action.RecordingStatus, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingContinuousStatus更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingContinuousStatusUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceRecordingContinuousStatus(InformationState current, MediaRecordingContinuousStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The continuous recording status is replaced as a whole, independently of
                // RecordingStatus.
                info.RecordingContinuousStatus = info.RecordingContinuousStatus.Changed(action.RecordingContinuousStatus, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingMode更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingModeUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceRecordingMode(InformationState current, MediaRecordingModeUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The recording mode is replaced with the action's value; other recording
                // properties are left alone.
                info.RecordingMode = info.RecordingMode.Changed(action.RecordingMode, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingCommand更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingCommandUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceRecordingCommand(InformationState current, MediaRecordingCommandUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The command value is stored first, then the CanUse flag below is raised.
                info.RecordingCommand = info.RecordingCommand.Changed(action.RecordingCommand, ChangeType.ValueChanged);
                // Receiving a command value also sets CanUseMediaRecordingCommand to true. No
                // handler in this class sets it back to false.
                info.CanUseMediaRecordingCommand = info.CanUseMediaRecordingCommand.Changed(true, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingMain更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingMainUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceMediaRecordingMain(InformationState current, MediaRecordingMainUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The action's Value is stored on MediaRecordingMain without any change.
                info.MediaRecordingMain = info.MediaRecordingMain.Changed(action.Value, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingFunctionProxy更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingFunctionProxyUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceMediaRecordingFunctionProxy(InformationState current, MediaRecordingFunctionProxyUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The proxy setting is stored on RecordingFunctionProxy. Note that this property
                // name drops the Media prefix that the action and method names carry.
                info.RecordingFunctionProxy = info.RecordingFunctionProxy.Changed(action.Value, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingFunctionSub更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingFunctionSubUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceMediaRecordingFunctionSub(InformationState current, MediaRecordingFunctionSubUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The sub setting is stored on RecordingFunctionSub in the same way as the proxy
                // setting.
                info.RecordingFunctionSub = info.RecordingFunctionSub.Changed(action.Value, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingFunctionAudio更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingFunctionAudioUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceMediaRecordingFunctionAudio(InformationState current, MediaRecordingFunctionAudioUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The audio setting is replaced as a whole from the action's Value.
                info.RecordingFunctionAudio = info.RecordingFunctionAudio.Changed(action.Value, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// MediaRecordingFunctionChunk更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="MediaRecordingFunctionChunkUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceMediaRecordingFunctionChunk(InformationState current, MediaRecordingFunctionChunkUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The chunk setting is replaced as a whole from the action's Value.
                info.RecordingFunctionChunk = info.RecordingFunctionChunk.Changed(action.Value, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// IsMountingLens更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="LensMountStatusUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceIsMountingLens(InformationState current, LensMountStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The action's IsLensMounting value is stored on IsMountingLens; the two names
                // differ in word order.
                info.IsMountingLens = info.IsMountingLens.Changed(action.IsLensMounting, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// LensName更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="LensNameUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceLensName(InformationState current, LensNameUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The lens name is replaced from the action with no check on its content.
                info.LensName = info.LensName.Changed(action.LensName, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// LensFocusSwitchStatus更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="LensFocusStatusUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceLensFocusSwitchStatus(InformationState current, LensFocusStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The focus switch status is replaced independently of the iris and zoom switch
                // statuses below.
                info.LensFocusSwitchStatus = info.LensFocusSwitchStatus.Changed(action.LensFocusStatus, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// LensIrisSwitchStatus更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="LensIrisStatusUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceLensIrisSwitchStatus(InformationState current, LensIrisStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The iris switch status is replaced from the action's LensIrisStatus.
                info.LensIrisSwitchStatus = info.LensIrisSwitchStatus.Changed(action.LensIrisStatus, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// LensZoomSwitchStatus更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="LensZoomStatusUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceLensZoomSwitchStatus(InformationState current, LensZoomStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The zoom switch status is replaced from the action's LensZoomStatus.
                info.LensZoomSwitchStatus = info.LensZoomSwitchStatus.Changed(action.LensZoomStatus, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// CameraSeries更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="CameraSeriesUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceCameraSeries(InformationState current, CameraSeriesUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The action's value is stored on CameraType, not on a property named after the
                // action's series.
                info.CameraType = info.CameraType.Changed(action.Value, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// FocusDetect更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="FocusDetectUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceFocusDetect(InformationState current, FocusDetectUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The detection mode is stored without touching FocusDetectList.
                info.FocusDetect = info.FocusDetect.Changed(action.Mode, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// FocusDetectList更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="FocusDetectListUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceFocusDetectList(InformationState current, FocusDetectListUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The action's List is passed straight to Changed, so the stored list is replaced
                // as a whole rather than merged per key as in the crop and output handlers.
                info.FocusDetectList = info.FocusDetectList.Changed(action.List, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// DetectFaceae更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="FocusDetectFaceaeUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceDetectFaceae(InformationState current, FocusDetectFaceaeUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The face detection mode is stored first, then its CanUse flag is raised.
                info.FocusDetectFaceae = info.FocusDetectFaceae.Changed(action.Mode, ChangeType.ValueChanged);
                // A received face-detection value marks the feature as usable. The flag is only
                // ever set to true here.
                info.CanUseFocusDetectFaceae = info.CanUseFocusDetectFaceae.Changed(true, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// DetectEye更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="FocusDetectEyeUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceDetectEye(InformationState current, FocusDetectEyeUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                info.FocusDetectEye = info.FocusDetectEye.Changed(action.Mode, ChangeType.ValueChanged);
                // As with face detection, receiving an eye-detection value sets
                // CanUseFocusDetectEye to true.
                info.CanUseFocusDetectEye = info.CanUseFocusDetectEye.Changed(true, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// CanUseFocusTarget更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="CanUseFocusTargetUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceCanUseFocusTarget(InformationState current, CanUseFocusTargetUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // Only MacAddress is read from the action. Its arrival alone sets the flag to
                // true, whatever else it carries.
                info.CanUseFocusTarget = info.CanUseFocusTarget.Changed(true, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// AutoFocusLock更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="AutoFocusLockUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceAutoFocusLock(InformationState current, AutoFocusLockUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The lock mode is stored, and the following line marks the feature usable,
                // following the same pattern as the detection handlers.
                info.AutoFocusLock = info.AutoFocusLock.Changed(action.Mode, ChangeType.ValueChanged);
                info.CanUseAutoFocusLock = info.CanUseAutoFocusLock.Changed(true, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// CanUseCrop更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="CanUseCropUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceCanUseCrop(InformationState current, CanUseCropUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The crop data itself is not touched here. This handler only marks crop as usable
                // for the camera.
                info.CanUseCrop = info.CanUseCrop.Changed(true, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// CropList更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="CropUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceCropList(InformationState current, CropUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // Crops are keyed by their Number, and the dictionary is taken from the entry and
                // edited in place.
                var lists = current.CameraInformationTable[action.MacAddress].CropList.Entity;
                // If the action lists the same Number twice, both are applied in order, so the
                // later one's non-null fields win.
                foreach (var crop in action.CropList)
                {
                    // A crop number not seen before gets a fresh Crop that carries only its
                    // Number, so the field copies below always have an object to write to.
                    if (!lists.ContainsKey(crop.Number))
                    {
                        lists.Add(crop.Number, new Crop() { Number = crop.Number });
                    }
                    var list = lists[crop.Number];
                    // Each nullable field from the action overwrites the stored value only when
                    // present; null means unchanged. For example, a stored crop with CenterX 100
                    // and Width 1920, updated with CenterX null and Width 640, ends with CenterX
                    // 100 and Width 640.
                    list.CenterX = crop.CenterX is null ? list.CenterX : (int)crop.CenterX;
                    list.CenterY = crop.CenterY is null ? list.CenterY : (int)crop.CenterY;
                    list.Width = crop.Width is null ? list.Width : (int)crop.Width;
                    // WidthMin and WidthMax follow the same rule, so a crop update can carry the
                    // limits without the width, or the width without the limits.
                    list.WidthMin = crop.WidthMin is null ? list.WidthMin : (int)crop.WidthMin;
                    list.WidthMax = crop.WidthMax is null ? list.WidthMax : (int)crop.WidthMax;
                    // Only these six fields are copied. For a newly added crop, any field the
                    // action leaves null keeps the default of Crop.
                    list.Height = crop.Height is null ? list.Height : (int)crop.Height;
                }
                // The entry is looked up again here rather than held in a local. It is the same
                // entry whose dictionary was edited above.
                current.CameraInformationTable[action.MacAddress].CropList = current.CameraInformationTable[action.MacAddress].CropList.Changed(lists, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// OutputSourceCropSelectableItemsList更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="OutputSourceCropSelectableItemsUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceOutputSourceCropSelectableItemsList(InformationState current, OutputSourceCropSelectableItemsUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // The selectable crop items are kept per key and merged from the action.
                var lists = current.CameraInformationTable[action.MacAddress].OutputSourceCropSelectableItemsList.Entity;
                foreach (var item in action.OutputSourceCropSelectableItemsList)
                {
                    // Each key's value is stored as sent, with no copy. Keys that the action omits
                    // keep their earlier items.
                    lists[item.Key] = item.Value;
                }
                current.CameraInformationTable[action.MacAddress].OutputSourceCropSelectableItemsList = current.CameraInformationTable[action.MacAddress].OutputSourceCropSelectableItemsList.Changed(lists, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// OutputSourceCrop更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="OutputSourceCropUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceOutputSourceCropList(InformationState current, OutputSourceCropUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                // CurrentOutputSourceCropList is separate from the selectable items list; this
                // handler changes only the current choice per key.
                var lists = current.CameraInformationTable[action.MacAddress].CurrentOutputSourceCropList.Entity;
                foreach (var item in action.OutputSourceCropList)
                {
                    // This is the same per-key overwrite as the selectable items, so an action
                    // naming one output changes only that output's current crop.
                    lists[item.Key] = item.Value;
                }
                current.CameraInformationTable[action.MacAddress].CurrentOutputSourceCropList = current.CameraInformationTable[action.MacAddress].CurrentOutputSourceCropList.Changed(lists, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// CanUseSaveSetting更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="CanUseSaveSettingUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceCanUseSaveSetting(InformationState current, CanUseSaveSettingUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // As with the other CanUse handlers, the action's arrival alone sets the flag to
                // true.
                info.CanUseSaveSetting = info.CanUseSaveSetting.Changed(true, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// CurrentSystemStatus更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="SystemStatusUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceSystemStatus(InformationState current, SystemStatusUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The system status is replaced from the action's CurrentSystemStatus with no
                // merge.
                info.CurrentSystemStatus = info.CurrentSystemStatus.Changed(action.CurrentSystemStatus, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// CurrentResultSave更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="SaveSettingResultSaveUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceSaveSettingResultSave(InformationState current, SaveSettingResultSaveUpdatedAction action)
        {
            // Unlike the other handlers, this action carries no single MacAddress. ResultSaveList
            // is keyed by MacAddress, so one action can update several cameras.
            var keyvalue = action.ResultSaveList;
            // The projection only renames Key and Value to MacAddress and CurrentResultSave.
            // Entries are processed in the collection's enumeration order.
            foreach (var item in keyvalue.Select(kv => new { MacAddress = kv.Key, CurrentResultSave = kv.Value }))
            {
                // Entries for cameras that are not in the table are skipped one by one, while the
                // rest of the batch still applies.
                if (current.CameraInformationTable.TryGetValue(item.MacAddress, out CameraInformation? value))
                {
                    value.CurrentResultSave = value.CurrentResultSave.Changed(item.CurrentResultSave, ChangeType.ValueChanged);
                }
            }
            // A new state is returned even when no entry in the batch matched a camera.
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// ColorbarMode更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="ColorbarModeUpdatedAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReduceColorbarMode(InformationState current, ColorbarModeUpdatedAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The colorbar mode is replaced from the action's ColorbarMode.
                info.ColorbarMode = info.ColorbarMode.Changed(action.ColorbarMode, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }

        /// <summary>
        /// PresetFreezeState更新処理
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="action"><see cref="PresetFreezeUpdateAction"/></param>
        /// <returns>更新したState状態</returns>
        private InformationState ReducePresetFreezeStatus(InformationState current, PresetFreezeUpdateAction action)
        {
            if (current.CameraInformationTable.ContainsKey(action.MacAddress))
            {
                var info = current.CameraInformationTable[action.MacAddress];
                // The action's State is stored on PresetFreezeState. Note that the method name
                // says Status while the property says State.
                info.PresetFreezeState = info.PresetFreezeState.Changed(action.State, ChangeType.ValueChanged);
            }
            return new InformationState { CameraInformationTable = current.CameraInformationTable };
        }
    }
}
