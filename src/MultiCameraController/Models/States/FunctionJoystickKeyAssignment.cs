/*
 * Pairs a JoystickControllerFunction with a JoystickControllerValue. The function is fixed at
 * construction and the key is settable, so a binding can change in place. Both factories return
 * lazy sequences of unassigned pairs.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 操作とジョイスティックの入力の割り当て
    /// </summary>
    public class FunctionJoystickKeyAssignment
    {
        public JoystickControllerFunction Function { get; }

        public JoystickControllerValue Key { get; set; }

        public FunctionJoystickKeyAssignment(JoystickControllerFunction function, JoystickControllerValue key)
        {
            Function = function;
            Key = key;
        }

        /// <summary>
        /// すべての操作を未割り当てで作成する
        /// </summary>
        public static IEnumerable<FunctionJoystickKeyAssignment> CreateInitialAssignments()
        {
            // Yields one entry for every JoystickControllerFunction member, with none skipped. The
            // sequence is deferred, so each enumeration builds new objects, and Key edits made on
            // one pass are lost unless the result is materialized, for example with ToList.
            return Enum.GetValues<JoystickControllerFunction>()
                .Select(f => new FunctionJoystickKeyAssignment(f, JoystickControllerValue.None));
        }

        /// <summary>
        /// 機種ごとの既定の割り当てで作成する
        /// </summary>
        public static IEnumerable<FunctionJoystickKeyAssignment> CreateDefalutAssignments(JoystickKeyAssignmentDeviceType deviceType)
        {
            // Yields the same all-None assignments that CreateInitialAssignments builds.
            return CreateInitialAssignments();
        }
    }
}
