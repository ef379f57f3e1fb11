/*
 * Keeps per-camera auto-tracking info (target id, tracking rectangle, detection info and tracking
 * status) in a table keyed by MAC address, and updates it in response to Redux actions. Each
 * reduction first marks every tracked value of every entry as unchanged and then applies the
 * action, so afterwards only the values the action actually altered carry a ValueChanged flag.
 * Camera-added and list-restored actions add entries, stop-information-request actions remove
 * them, fetch failures reset an entry, and an import click replaces the whole state. Entries are
 * mutated in place, and each newly built state is given the same table object.
 */
using System.Collections.Generic;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.MetaData;
using MultiCameraController.ViewModels;
using Redux;

namespace MultiCameraController.Models.Reducers
{
    /// <summary>
    /// Holds no data of its own: all the data lives in the state objects it is given, and callers
    /// reach it through the single shared instance.
    /// </summary>
    public class AutoTrackInfoReducer
    {
        /// <summary>
        /// The private constructor leaves the eagerly created static field as the only instance.
        /// </summary>
        private AutoTrackInfoReducer() { }

        private static readonly AutoTrackInfoReducer instance = new AutoTrackInfoReducer();
        public static AutoTrackInfoReducer Instance => instance;

        public AutoTrackInfoState ReduceAutoTrackInfoState(AutoTrackInfoState state, IAction action)
        {
            // Runs before the switch for every action, so flags left over from the previous
            // reduction are cleared even when this reducer does not handle the action. The
            // returned object is the same instance as state, so the branches that pass state also
            // see the cleared flags.
            var unchangedState = ChangeStateToUnchanged(state);
            return action switch
            {
                CameraAddedAction added => AddAutoTrackConfig(unchangedState, added.MacAddress),
                CameraListRestoredAction restored => AddAutoTrackConfigs(unchangedState, restored.RestoredVideo),
                IStopInformationRequestAction requested => DeleteAutoTrackConfig(unchangedState, requested.MacAddress),
                ImportButtonClickedAction => new AutoTrackInfoState(),

                // 自動追尾用情報の更新を行う。
                TargetIdUpdatedAction updatedAction => ReduceTargetId(state, updatedAction),
                TrackingRectUpdatedAction updatedAction => ReduceTrackingRect(state, updatedAction),
                TrackDetectionUpdatedAction updatedAction => ReduceTrackDetection(state, updatedAction),
                TrackStatusUpdatedAction updatedAction => ReduceTrackStatus(state, updatedAction),

                // 接続が失われたので、初期化する。
                FailedFetchAutoTrackAction updatedAction => InitializeDisconnectedAutoTrackInfo(unchangedState, updatedAction.MacAddress),
                FailedFetchAutoTrackInfoAction updatedAction => InitializeDisconnectedAutoTrackInfo(unchangedState, updatedAction.MacAddress),

                _ => unchangedState
            };
        }

        /// <summary>
        /// 変更を検知するために、StateをUnchangedにする。
        /// </summary>
        private AutoTrackInfoState ChangeStateToUnchanged(AutoTrackInfoState current)
        {
            foreach (AutoTrackInfo autoTrackInfo in current.AutoTrackInfoTable.Values)
            {
                autoTrackInfo.TargetId = autoTrackInfo.TargetId.Unchanged();
                autoTrackInfo.TrackingRect = autoTrackInfo.TrackingRect.Unchanged();
                autoTrackInfo.TrackDetection = autoTrackInfo.TrackDetection.Unchanged();
                autoTrackInfo.TrackingStatus = autoTrackInfo.TrackingStatus.Unchanged();
            }
            return current;
        }
        /// <summary>
        /// AutoTrackパラメータを新規に追加する。
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="macAddress">新規に追加するカメラのMacアドレス</param>
        private AutoTrackInfoState AddAutoTrackConfig(AutoTrackInfoState current, string macAddress)
        {
            // The new entry starts with default AutoTrackInfo values. The state is rebuilt around
            // the same table, so callers get a new state reference.
            current.AutoTrackInfoTable.Add(macAddress, new AutoTrackInfo());
            return new AutoTrackInfoState() { AutoTrackInfoTable = current.AutoTrackInfoTable };
        }
        /// <summary>
        /// 複数カメラのAutoTrackパラメータを新規に復元する
        /// </summary>
        private AutoTrackInfoState AddAutoTrackConfigs(AutoTrackInfoState current, List<RestoredVideo> restoredVideos)
        {
            // Adds one entry per restored video, in list order. An empty list leaves the table as
            // it was but still yields a new state object.
            foreach (var restored in restoredVideos)
            {
                current.AutoTrackInfoTable.Add(restored.MacAddress, new AutoTrackInfo());
            }
            return new AutoTrackInfoState() { AutoTrackInfoTable = current.AutoTrackInfoTable };
        }
        /// <summary>
        /// AutoTrackパラメータを削除する。
        /// </summary>
        /// <param name="current">現在のState</param>
        /// <param name="macAddress">削除するカメラのMacアドレス</param>
        private AutoTrackInfoState DeleteAutoTrackConfig(AutoTrackInfoState current, string macAddress)
        {
            // Once the entry is removed, the ContainsKey checks in the update reducers ignore
            // later updates for that MAC.
            current.AutoTrackInfoTable.Remove(macAddress);
            return new AutoTrackInfoState() { AutoTrackInfoTable = current.AutoTrackInfoTable };
        }

        /// <summary>
        /// AutoTrackパラメータを初期化する
        /// </summary>
        private AutoTrackInfo InitializeAutoTrackingInfo(AutoTrackInfo current)
        {
            // Every field is set with ValueChanged without comparing first, so observers see the
            // reset even when a value already equals its reset value, for example a status that
            // was already Off.
            current.TargetId = current.TargetId.Changed(-2, ChangeType.ValueChanged);
            current.TrackingRect = current.TrackingRect.Changed(new RectanglCoordinate(0, 0, 0, 0), ChangeType.ValueChanged);
            current.TrackDetection = current.TrackDetection.Changed(new TrackDetectionInfo(), ChangeType.ValueChanged);
            current.TrackingStatus = current.TrackingStatus.Changed(TrackStatus.Off, ChangeType.ValueChanged);
            return current;
        }

        /// <summary>
        /// AutoTrackパラメータの情報を初期化し、通信エラーが起こったことを反映する。
        /// </summary>
        private AutoTrackInfoState InitializeDisconnectedAutoTrackInfo(AutoTrackInfoState current, string macAddress)
        {
            // A MAC that is not in the table is ignored, but a new state object is still returned.
            if (current.AutoTrackInfoTable.ContainsKey(macAddress))
            {
                AutoTrackInfo autoTrackInfo = current.AutoTrackInfoTable[macAddress];
                // The reset mutates the entry object stored in the table, so nothing has to be
                // written back into the table.
                autoTrackInfo = InitializeAutoTrackingInfo(autoTrackInfo);
            }
            return new AutoTrackInfoState() { AutoTrackInfoTable = current.AutoTrackInfoTable };
        }

        /// <summary>
        /// Looks the camera up by MAC. An update for an unknown camera leaves the table untouched
        /// and only wraps it in a new state.
        /// </summary>
        private AutoTrackInfoState ReduceTargetId(AutoTrackInfoState current, TargetIdUpdatedAction action)
        {
            if (current.AutoTrackInfoTable.ContainsKey(action.MacAddress))
            {
                AutoTrackInfo autoTrackInfo = current.AutoTrackInfoTable[action.MacAddress];
                // Only a differing value is marked ValueChanged. An equal value keeps the
                // Unchanged flag set at the start of the reduction, for example target id 5
                // reported twice produces a change only the first time.
                if (autoTrackInfo.TargetId.Entity != action.TargetId)
                {
                    autoTrackInfo.TargetId = autoTrackInfo.TargetId.Changed(action.TargetId, ChangeType.ValueChanged);
                }
            }
            return new AutoTrackInfoState() { AutoTrackInfoTable = current.AutoTrackInfoTable };
        }
        private AutoTrackInfoState ReduceTrackingRect(AutoTrackInfoState current, TrackingRectUpdatedAction action)
        {
            if (current.AutoTrackInfoTable.ContainsKey(action.MacAddress))
            {
                AutoTrackInfo autoTrackInfo = current.AutoTrackInfoTable[action.MacAddress];
                // Applies the same compare-then-flag rule as ReduceTargetId to the tracking
                // rectangle, so a repeated identical rectangle raises no change.
                if (autoTrackInfo.TrackingRect.Entity != action.TrackingRect)
                {
                    autoTrackInfo.TrackingRect = autoTrackInfo.TrackingRect.Changed(action.TrackingRect, ChangeType.ValueChanged);
                }
            }
            return new AutoTrackInfoState() { AutoTrackInfoTable = current.AutoTrackInfoTable };
        }
        private AutoTrackInfoState ReduceTrackDetection(AutoTrackInfoState current, TrackDetectionUpdatedAction action)
        {
            if (current.AutoTrackInfoTable.ContainsKey(action.MacAddress))
            {
                AutoTrackInfo autoTrackInfo = current.AutoTrackInfoTable[action.MacAddress];
                // Applies the same compare-then-flag rule to the detection info. Only an
                // inequality by the type's != operator marks the entry changed.
                if (autoTrackInfo.TrackDetection.Entity != action.TrackDetection)
                {
                    autoTrackInfo.TrackDetection = autoTrackInfo.TrackDetection.Changed(action.TrackDetection, ChangeType.ValueChanged);
                }
            }
            return new AutoTrackInfoState() { AutoTrackInfoTable = current.AutoTrackInfoTable };
        }
        private AutoTrackInfoState ReduceTrackStatus(AutoTrackInfoState current, TrackStatusUpdatedAction action)
        {
            if (current.AutoTrackInfoTable.ContainsKey(action.MacAddress))
            {
                AutoTrackInfo autoTrackInfo = current.AutoTrackInfoTable[action.MacAddress];
                // Applies the same rule to the tracking status, so a status of Off reported while
                // the entry is already Off produces no change flag.
                if (autoTrackInfo.TrackingStatus.Entity != action.TrackStatus)
                {
                    autoTrackInfo.TrackingStatus = autoTrackInfo.TrackingStatus.Changed(action.TrackStatus, ChangeType.ValueChanged);
                }
            }
            return new AutoTrackInfoState() { AutoTrackInfoTable = current.AutoTrackInfoTable };
        }
    }
}
