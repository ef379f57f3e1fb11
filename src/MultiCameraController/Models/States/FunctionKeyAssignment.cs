/*
 * Pairs each ControllerFunction with a WPF Key and ModifierKeys, immutable once built.
 * CreateInitialAssignments yields one unassigned entry per function except None.
 * CreateDefalutAssignments runs that sequence through the static DefaultKeys table and swaps in a
 * new entry for each function the table names. Both return lazy LINQ sequences, so each
 * enumeration builds fresh objects.
 */
using System.Windows.Input;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 操作とキーの割り当て
    /// </summary>
    public class FunctionKeyAssignment
    {
        /// <summary>
        /// 既定で割り当てるキー
        /// </summary>
        private static readonly Dictionary<ControllerFunction, Key> DefaultKeys = new()
        {
            { ControllerFunction.PanLeft, Key.Left },
            { ControllerFunction.PanRight, Key.Right },
            { ControllerFunction.TiltUp, Key.Up },
            { ControllerFunction.TiltDown, Key.Down },
            { ControllerFunction.ZoomTele, Key.PageUp },
            { ControllerFunction.ZoomWide, Key.PageDown },
            { ControllerFunction.ApplyPresetHome, Key.Home },
            { ControllerFunction.ApplyPreset1, Key.D1 },
            { ControllerFunction.ApplyPreset2, Key.D2 },
            { ControllerFunction.ApplyPreset3, Key.D3 },
            { ControllerFunction.ApplyPreset4, Key.D4 },
            { ControllerFunction.ApplyPreset5, Key.D5 },
            { ControllerFunction.ApplyPreset6, Key.D6 },
            { ControllerFunction.ApplyPreset7, Key.D7 },
            { ControllerFunction.ApplyPreset8, Key.D8 },
            { ControllerFunction.ApplyPreset9, Key.D9 },
            { ControllerFunction.ApplyPreset10, Key.D0 },
        };

        /// <summary>
        /// Function, Key and ModifierKeys are get-only, so changing a binding means building a new
        /// FunctionKeyAssignment.
        /// </summary>
        public ControllerFunction Function { get; }

        public Key Key { get; }

        public ModifierKeys ModifierKeys { get; }

        public FunctionKeyAssignment(ControllerFunction function, Key key, ModifierKeys modifierKeys)
        {
            Function = function;
            Key = key;
            ModifierKeys = modifierKeys;
        }

        /// <summary>
        /// すべての操作をキー未割り当てで作成する
        /// </summary>
        public static IEnumerable<FunctionKeyAssignment> CreateInitialAssignments()
        {
            // ControllerFunction.None is filtered out, so no entry is created for it in this
            // sequence or in the default one built from it.
            return Enum.GetValues<ControllerFunction>()
                .Where(f => f != ControllerFunction.None)
                .Select(f => new FunctionKeyAssignment(f, Key.None, ModifierKeys.None));
        }

        /// <summary>
        /// すべての操作を既定のキー割り当てで作成する
        /// </summary>
        public static IEnumerable<FunctionKeyAssignment> CreateDefalutAssignments()
        {
            // For example, PanLeft becomes Key.Left and ApplyPreset10 becomes Key.D0, both with no
            // modifiers. A function absent from DefaultKeys passes through as the same unassigned
            // object with Key.None.
            return CreateInitialAssignments()
                .Select(a => DefaultKeys.TryGetValue(a.Function, out var key) ? new FunctionKeyAssignment(a.Function, key, ModifierKeys.None) : a);
        }
    }
}
