/*
 * Redux action sent when the trace settings dialog closes. It carries MAC addresses in a list that
 * starts empty, never null.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレース設定ダイアログを閉じる
    /// </summary>
    public class TraceConfigDialogClosingAction : IAction
    {
        public List<string> MacAddressList { get; set; } = new List<string>();
    }
}
