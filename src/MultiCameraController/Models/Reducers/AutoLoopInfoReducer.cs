/*
 * Tracks per-camera auto-loop run information (status, running loop number, mode and runnable
 * list), keyed by MAC address. On each dispatch, ReduceAutoLoopInfoState first passes every
 * entry's four wrappers through Unchanged(), then routes the action by type to a helper. Add,
 * restore and stop actions insert or remove entries, and import replaces the whole state. Each of
 * the four update actions overwrites one field of an existing entry only when its value differs.
 * Every helper edits the dictionary in place and wraps it in a new AutoLoopInfoState, so old and
 * new states share the same entry objects.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Models.Reducers
{
    public class AutoLoopInfoReducer
    {
        private AutoLoopInfoReducer() { }

        public static AutoLoopInfoReducer Instance { get; } = new();

        public AutoLoopInfoState ReduceAutoLoopInfoState(AutoLoopInfoState? state, IAction action)
        {
            // Expects a non-null state. The reset mutates that object and returns it, which is why
            // the later arms can pass state! and still see the reset entries.
            var newState = ChangeStateToUnchanged(state);

            return action switch
            {
                CameraAddedAction a => AddAutoLoopInfo(newState, a.MacAddress),
                CameraListRestoredAction a => AddAutoLoopInfos(newState, a.RestoredVideo),
                IStopInformationRequestAction a => DeleteAutoLoopInfo(newState, a.MacAddress),

                ImportButtonClickedAction a => new AutoLoopInfoState(),

                ExecuteStatusUpdatedAction a => ReduceExecuteStatus(state!, a),
                ExecuteLoopNoUpdatedAction a => ReduceExecuteLoopNo(state!, a),
                ExecuteModeUpdatedAction a => ReduceExecuteMode(state!, a),
                RunnableListUpdatedAction a => ReduceExecuteRunnableList(state!, a),

                FailedFetchAutoLoopAction a => InitializeDisconnectedAutoLoopInfo(state!, a.MacAddress),

                _ => newState
            };
        }
        private AutoLoopInfoState ChangeStateToUnchanged(AutoLoopInfoState? current)
        {
            foreach (var value in current!.AutoLoopInfoTable.Values)
            {
                value.ExecuteStatus = value.ExecuteStatus.Unchanged();
                value.ExecuteLoopNo = value.ExecuteLoopNo.Unchanged();
                value.ExecuteMode = value.ExecuteMode.Unchanged();
                value.Runnable = value.Runnable.Unchanged();
            }
            return current;
        }
        /// <summary>
        /// Defaults after a failed fetch are Idle status, loop number 0, Loop mode and a newly
        /// constructed runnable list, each set through Changed with ValueChanged.
        /// </summary>
        private AutoLoopInfo InitializeAutoLoopInfo(AutoLoopInfo current)
        {
            current.ExecuteStatus = current.ExecuteStatus.Changed(AutoLoopExecuteState.Idle, ChangeType.ValueChanged);
            current.ExecuteLoopNo = current.ExecuteLoopNo.Changed(0, ChangeType.ValueChanged);
            current.ExecuteMode = current.ExecuteMode.Changed(AutoLoopExecuteMode.Loop, ChangeType.ValueChanged);
            current.Runnable = current.Runnable.Changed(new(), ChangeType.ValueChanged);
            return current;
        }
        private AutoLoopInfoState AddAutoLoopInfo(AutoLoopInfoState current, string macAddress)
        {
            // Add throws if the MAC address already has an entry. Remove below just returns false
            // for an unknown key.
            current.AutoLoopInfoTable.Add(macAddress, new());
            return new AutoLoopInfoState { AutoLoopInfoTable = current.AutoLoopInfoTable };
        }
        private AutoLoopInfoState AddAutoLoopInfos(AutoLoopInfoState current, List<RestoredVideo> restoredVideos)
        {
            foreach (var restoredVideo in restoredVideos)
            {
                // A duplicate MAC address in the restored list or the table makes Add throw
                // partway, after earlier items were added. An empty list leaves the table
                // unchanged.
                current.AutoLoopInfoTable.Add(restoredVideo.MacAddress, new());
            }
            return new AutoLoopInfoState { AutoLoopInfoTable = current.AutoLoopInfoTable };
        }
        private AutoLoopInfoState DeleteAutoLoopInfo(AutoLoopInfoState current, string macAddress)
        {
            current.AutoLoopInfoTable.Remove(macAddress);
            return new AutoLoopInfoState { AutoLoopInfoTable = current.AutoLoopInfoTable };
        }
        private AutoLoopInfoState InitializeDisconnectedAutoLoopInfo(AutoLoopInfoState current, string macAddress)
        {
            if (current.AutoLoopInfoTable.ContainsKey(macAddress))
            {
                var config = current.AutoLoopInfoTable[macAddress];
                // The reset is applied to the entry object held by the table, so it takes effect
                // without storing config back.
                config = InitializeAutoLoopInfo(config);
            }
            return new AutoLoopInfoState { AutoLoopInfoTable = current.AutoLoopInfoTable };
        }
        private AutoLoopInfoState ReduceExecuteStatus(AutoLoopInfoState current, ExecuteStatusUpdatedAction action)
        {
            if (current.AutoLoopInfoTable.ContainsKey(action.MacAddress))
            {
                var info = current.AutoLoopInfoTable[action.MacAddress];
                // Example: with Idle stored, an action carrying Idle changes nothing. Any other
                // status is written into Entity and then passed to Changed, so only real
                // transitions are flagged.
                if (info.ExecuteStatus.Entity != action.Status)
                {
                    info.ExecuteStatus.Entity = action.Status;
                    info.ExecuteStatus = info.ExecuteStatus.Changed(action.Status, ChangeType.ValueChanged);
                }
            }
            return new AutoLoopInfoState { AutoLoopInfoTable = current.AutoLoopInfoTable };
        }
        private AutoLoopInfoState ReduceExecuteLoopNo(AutoLoopInfoState current, ExecuteLoopNoUpdatedAction action)
        {
            if (current.AutoLoopInfoTable.ContainsKey(action.MacAddress))
            {
                var info = current.AutoLoopInfoTable[action.MacAddress];
                if (info.ExecuteLoopNo.Entity != action.ExecuteLoopNo)
                {
                    info.ExecuteLoopNo.Entity = action.ExecuteLoopNo;
                    info.ExecuteLoopNo = info.ExecuteLoopNo.Changed(action.ExecuteLoopNo, ChangeType.ValueChanged);
                }
            }
            return new AutoLoopInfoState { AutoLoopInfoTable = current.AutoLoopInfoTable };
        }
        private AutoLoopInfoState ReduceExecuteMode(AutoLoopInfoState current, ExecuteModeUpdatedAction action)
        {
            if (current.AutoLoopInfoTable.ContainsKey(action.MacAddress))
            {
                var info = current.AutoLoopInfoTable[action.MacAddress];
                if (info.ExecuteMode.Entity != action.Mode)
                {
                    info.ExecuteMode.Entity = action.Mode;
                    info.ExecuteMode = info.ExecuteMode.Changed(action.Mode, ChangeType.ValueChanged);
                }
            }
            return new AutoLoopInfoState { AutoLoopInfoTable = current.AutoLoopInfoTable };
        }
        private AutoLoopInfoState ReduceExecuteRunnableList(AutoLoopInfoState current, RunnableListUpdatedAction action)
        {
            if (current.AutoLoopInfoTable.ContainsKey(action.MacAddress))
            {
                var info = current.AutoLoopInfoTable[action.MacAddress];
                // Wraps the incoming list in a temporary AutoLoopRunnableList so it can be
                // compared with the stored one through that type's Equals.
                var runnable = new DetectChanged<AutoLoopRunnableList>() { Entity = new() };
                runnable.Entity.RunnableList = action.Runnable;
                // When the lists are equal, the wrapper keeps the form Unchanged() gave it at the
                // start of this dispatch.
                if (info.Runnable.Entity.Equals(runnable.Entity) == false)
                {
                    // The stored entity object is kept and only its list is replaced. Changed is
                    // then handed the temporary entity, which holds the same list.
                    info.Runnable.Entity.RunnableList = runnable.Entity.RunnableList;
                    info.Runnable = info.Runnable.Changed(runnable.Entity, ChangeType.ValueChanged);
                }
            }
            return new AutoLoopInfoState { AutoLoopInfoTable = current.AutoLoopInfoTable };
        }
    }
}
