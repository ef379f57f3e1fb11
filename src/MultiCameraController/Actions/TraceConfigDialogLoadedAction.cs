using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレース設定ダイアログの表示
    /// </summary>
    public class TraceConfigDialogLoadedAction : IAction
    {
    }
}
