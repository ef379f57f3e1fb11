/*
 * Keeps per-camera metadata, keyed by MAC address, with detected objects and focus-guide objects.
 * ReduceMetaDataState first resets every entry's MetaData with Unchanged and then picks a handler
 * by action type. Touch-focus and focus-guide starts add an empty entry, and disconnection,
 * information-stop requests and several mode starts remove the camera's entry. A change of
 * monitored selection drops entries for cameras that are not selected, and a metadata update
 * merges new objects into an existing entry. The table is modified directly, and the returned
 * state wraps the same dictionary.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Redux;
using System.Linq;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// メタデータに関するリデューサー
    /// </summary>
    public class MetaDataReducer
    {
        public static MetaDataReducer Instance { get; } = new MetaDataReducer();

        /// <summary>
        /// The private constructor means Instance is the only MetaDataReducer.
        /// </summary>
        private MetaDataReducer() { }

        public MetaDataState ReduceMetaDataState(MetaDataState current, IAction action)
        {
            // Every entry is reset to Unchanged before dispatch, so only the entry a handler
            // passes through Changed differs from that baseline after this call.
            var newState = ChangeStateToUnchanged(current);

            MetaDataState ret;

            // Cases are tested from top to bottom. An action matching more than one case, as with
            // the IStopInformationRequestAction interface, is handled by the first match.
            switch (action)
            {
                case TouchFocusStartedAction touchFocusStartedAction:
                    ret = ReduceInitialMetaData(newState, touchFocusStartedAction);
                    break;

                case FocusGuideStartedAction focusGuideStartedAction:
                    ret = ReduceInitialMetaData(newState, focusGuideStartedAction);
                    break;

                case ClickCenteringStartedAction clickCenteringStartedAction:
                    // This case and the mode starts below remove the camera's entry. A later
                    // MetaDataUpdatedAction for that camera is then ignored until a touch-focus or
                    // focus-guide start adds the entry again.
                    ret = ReduceDeleteMetaData(newState, clickCenteringStartedAction.MacAddress);
                    break;

                case CameraDisconnectedAction cameraDisconnectedAction:
                    ret = ReduceDeleteMetaData(newState, cameraDisconnectedAction.MacAddress);
                    break;

                case IStopInformationRequestAction stopInformationRequestAction:
                    ret = ReduceDeleteMetaData(newState, stopInformationRequestAction.MacAddress);
                    break;

                case OffModeStartedAction offModeStartedAction:
                    ret = ReduceDeleteMetaData(newState, offModeStartedAction.MacAddress);
                    break;

                case SelectTracktargetModeStartedAction selectTracktargetModeStartedAction:
                    ret = ReduceDeleteMetaData(newState, selectTracktargetModeStartedAction.MacAddress);
                    break;

                case SilhouetteModeStartedAction silhouetteModeStartedAction:
                    ret = ReduceDeleteMetaData(newState, silhouetteModeStartedAction.MacAddress);
                    break;

                case CropStartedAction cropStartedAction:
                    ret = ReduceDeleteMetaData(newState, cropStartedAction.MacAddress);
                    break;

                case SelectionMonitoredListChangedAction updateMonitorSortAction:
                    ret = ReduceUpdateMetaData(newState, updateMonitorSortAction);
                    break;

                case MetaDataUpdatedAction metaDataUpdatedAction:
                    ret = ReduceMetaData(newState, metaDataUpdatedAction);
                    break;

                default:
                    // Unhandled actions return the same object that was passed in, while handled
                    // actions return a new MetaDataState.
                    ret = newState;
                    break;
            }

            return ret;
        }

        private MetaDataState ChangeStateToUnchanged(MetaDataState current)
        {
            //変化がなかったことを表す

            foreach (var info in current.MetaDataTable.Values)
            {
                info.MetaData = info.MetaData.Unchanged();
            }
            return current;
        }

        /// <summary>
        /// A second start for a camera already in the table keeps the existing entry and its
        /// metadata.
        /// </summary>
        private MetaDataState ReduceInitialMetaData(MetaDataState current, IStartMetaDataStreamAction action)
        {
            //メタデータストリームが必要なアクションに対して、メタデータテーブルに
            //キーを追加する
            if (!current.MetaDataTable.ContainsKey(action.MacAddress))
                current.MetaDataTable.Add(action.MacAddress, new MetaDataInfo());

            return new MetaDataState
            {
                MetaDataTable = current.MetaDataTable,
            };
        }

        private MetaDataState ReduceDeleteMetaData(MetaDataState current, string mac)
        {
            current.MetaDataTable.Remove(mac);

            return new MetaDataState
            {
                MetaDataTable = current.MetaDataTable,
            };
        }

        private MetaDataState ReduceUpdateMetaData(MetaDataState current, SelectionMonitoredListChangedAction action)
        {
            // Keeps only entries whose MAC address is selected. For example, a table {A, B} with
            // selection [B, C] becomes {B}; C is not added.
            foreach (var key in current.MetaDataTable.Keys)
            {
                if (!action.SelectedMacAddresses.Contains(key))
                {
                    current.MetaDataTable.Remove(key);
                }
            }

            return new MetaDataState
            {
                MetaDataTable = current.MetaDataTable,
            };
        }

        private MetaDataState ReduceMetaData(MetaDataState current, MetaDataUpdatedAction action)
        {
            var currentT = current.MetaDataTable;

            // Metadata for a camera with no entry is dropped, and the state is returned unchanged.
            if (!currentT.ContainsKey(action.MacAddress))
                return new MetaDataState
                {
                    MetaDataTable = current.MetaDataTable,
                };

            // Each list is taken from the action when its flag is true, and otherwise carried over
            // from the stored entity. For example, IsDetectObjectsNull true with
            // IsfGuideObjectsNull false gives new detected objects and the previous focus-guide
            // objects.
            currentT[action.MacAddress].MetaData =
                currentT[action.MacAddress].MetaData.Changed(new MetaData
                {
                    DetectObjects = action.IsDetectObjectsNull ? action.MetaData.DetectObjects : currentT[action.MacAddress].MetaData.Entity.DetectObjects,
                    FGuideObjects = action.IsfGuideObjectsNull ? action.MetaData.FGuideObjects : currentT[action.MacAddress].MetaData.Entity.FGuideObjects
                });

            return new MetaDataState
            {
                MetaDataTable = current.MetaDataTable,
            };
        }
    }
}
