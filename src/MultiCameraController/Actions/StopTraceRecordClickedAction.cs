using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレースの記録停止ボタンが押された
    /// </summary>
    public class StopTraceRecordClickedAction : IAction
    {
    }
}
