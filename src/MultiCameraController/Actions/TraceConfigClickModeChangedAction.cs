/*
 * Redux action that carries the click mode chosen in the trace settings dialog, using the
 * view-model ClickImageMode type.
 */
using MultiCameraController.ViewModels;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレース設定ダイアログのクリックモードの変更
    /// </summary>
    public class TraceConfigClickModeChangedAction : IAction
    {
        public ClickImageMode ClickImageMode { get; set; }
    }
}
