/*
 * Keeps per-camera auto-loop settings, keyed by MAC address, in step with dispatched actions. Each
 * call to ReduceAutoLoopConfigState first passes every entry's three wrappers through Unchanged(),
 * then routes the action by type to a helper that adds, removes, replaces or updates entries.
 * Helpers edit the dictionary in place and return a new AutoLoopConfigState holding that same
 * dictionary, so the old and new states share their entries. Update helpers skip MAC addresses not
 * in the table, so a camera must be added before its updates have any effect.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;
using System.Linq;

namespace MultiCameraController.Models.Reducers
{
    public class AutoLoopConfigReducer
    {
        private AutoLoopConfigReducer() { }

        public static AutoLoopConfigReducer Instance { get; } = new();

        public AutoLoopConfigState ReduceAutoLoopConfigState(AutoLoopConfigState? state, IAction action)
        {
            // Expects a non-null state. ChangeStateToUnchanged returns the same object it was
            // given, so the arms that pass state! work on the reset entries just as the newState
            // arms do.
            var newState = ChangeStateToUnchanged(state);

            return action switch
            {
                CameraAddedAction a => AddAutoLoopConfig(newState,a.MacAddress),
                CameraListRestoredAction a => AddAutoLoopConfigs(newState,a.RestoredVideo),
                IStopInformationRequestAction a => DeleteAutoLoopConfig(newState, a.MacAddress),

                SuccessedFetchAutoLoopAction a => ReduceIsExecuteAutoLoop(newState, a.MacAddress),
                ImportButtonClickedAction a => new AutoLoopConfigState(),
                LastUsedLoopNoUpdatedAction a => ReduceLastUsedLoopNo(state!, a),
                LoopNameListUpdatedAction a => ReduceLoopNameList(state!, a),
                FailedFetchAutoLoopAction a => InitializeDisconnectedAutoLoopConfig(state!, a.MacAddress),

                _ => newState
            };
        }
        private AutoLoopConfigState ChangeStateToUnchanged(AutoLoopConfigState? current)
        {
            foreach (var value in current!.AutoLoopConfigTable.Values)
            {
                value.IsExecuteAutoLoop = value.IsExecuteAutoLoop.Unchanged();
                value.LastUsedLoopNo = value.LastUsedLoopNo.Unchanged();
                value.LoopNameList = value.LoopNameList.Unchanged();
            }
            return current;
        }
        /// <summary>
        /// Puts an entry back to its starting values, each set through Changed with ValueChanged:
        /// not executing, last used loop number -1 and an empty name list.
        /// </summary>
        private AutoLoopConfig InitializeAutoLoopConfig(AutoLoopConfig current)
        {
            current.IsExecuteAutoLoop = current.IsExecuteAutoLoop.Changed(false, ChangeType.ValueChanged);
            current.LastUsedLoopNo = current.LastUsedLoopNo.Changed(-1, ChangeType.ValueChanged);
            current.LoopNameList = current.LoopNameList.Changed(new Dictionary<int, string>(), ChangeType.ValueChanged);
            return current;
        }
        private AutoLoopConfigState AddAutoLoopConfig(AutoLoopConfigState current, string macAddress)
        {
            // Dictionary.Add throws on a MAC address that is already present, so adding the same
            // camera twice fails rather than overwriting it.
            current.AutoLoopConfigTable.Add(macAddress, new());
            return new AutoLoopConfigState { AutoLoopConfigTable = current.AutoLoopConfigTable };
        }
        private AutoLoopConfigState AddAutoLoopConfigs(AutoLoopConfigState current, List<RestoredVideo> restoredVideos)
        {
            // An empty list leaves the table as is. A duplicate MAC address makes Add throw
            // partway through, after the earlier items have already been added.
            foreach (var restoredVideo in restoredVideos)
            {
                current.AutoLoopConfigTable.Add(restoredVideo.MacAddress, new());
            }
            return new AutoLoopConfigState { AutoLoopConfigTable = current.AutoLoopConfigTable };
        }
        private AutoLoopConfigState DeleteAutoLoopConfig(AutoLoopConfigState current, string macAddress)
        {
            current.AutoLoopConfigTable.Remove(macAddress);
            return new AutoLoopConfigState { AutoLoopConfigTable = current.AutoLoopConfigTable };
        }
        private AutoLoopConfigState ReduceIsExecuteAutoLoop(AutoLoopConfigState current, string macAddress)
        {
            if (current.AutoLoopConfigTable.ContainsKey(macAddress))
            {
                var config = current.AutoLoopConfigTable[macAddress];
                // Only a change from false to true is recorded. If the flag is already true, the
                // wrapper keeps the form Unchanged() gave it.
                if (config.IsExecuteAutoLoop.Entity == false)
                {
                    config.IsExecuteAutoLoop = config.IsExecuteAutoLoop.Changed(true, ChangeType.ValueChanged);
                }
            }
            return new AutoLoopConfigState { AutoLoopConfigTable = current.AutoLoopConfigTable };
        }
        private AutoLoopConfigState InitializeDisconnectedAutoLoopConfig(AutoLoopConfigState current, string macAddress)
        {
            if (current.AutoLoopConfigTable.ContainsKey(macAddress))
            {
                var config = current.AutoLoopConfigTable[macAddress];
                // InitializeAutoLoopConfig edits the entry object itself, so the reset is visible
                // through the table.
                config = InitializeAutoLoopConfig(config);
            }
            return new AutoLoopConfigState { AutoLoopConfigTable = current.AutoLoopConfigTable };
        }
        private AutoLoopConfigState ReduceLastUsedLoopNo(AutoLoopConfigState current, LastUsedLoopNoUpdatedAction action)
        {
            if (current.AutoLoopConfigTable.ContainsKey(action.MacAddress))
            {
                var config = current.AutoLoopConfigTable[action.MacAddress];
                // Example: with 3 stored, an action carrying 3 leaves the wrapper alone. An action
                // carrying 5 writes 5 into Entity, then replaces the wrapper via Changed(5,
                // ValueChanged).
                if (config.LastUsedLoopNo.Entity != action.Number)
                {
                    config.LastUsedLoopNo.Entity = action.Number;
                    config.LastUsedLoopNo = config.LastUsedLoopNo.Changed(action.Number, ChangeType.ValueChanged);
                }
            }
            return new AutoLoopConfigState { AutoLoopConfigTable = current.AutoLoopConfigTable };
        }
        private AutoLoopConfigState ReduceLoopNameList(AutoLoopConfigState current, LoopNameListUpdatedAction action)
        {
            if (current.AutoLoopConfigTable.ContainsKey(action.MacAddress))
            {
                var config = current.AutoLoopConfigTable[action.MacAddress];
                // Both sides are sorted by key before SequenceEqual, so the comparison ignores
                // enumeration order: {2:b, 1:a} matches {1:a, 2:b}. A differing name, or a key
                // present on only one side, counts as a change.
                if (config.LoopNameList.Entity.OrderBy(c => c.Key).SequenceEqual(action.LoopNameList.OrderBy(c => c.Key)) == false)
                {
                    config.LoopNameList.Entity = action.LoopNameList;
                    config.LoopNameList = config.LoopNameList.Changed(action.LoopNameList, ChangeType.ValueChanged);
                }
            }
            return new AutoLoopConfigState { AutoLoopConfigTable = current.AutoLoopConfigTable };
        }
    }
}
