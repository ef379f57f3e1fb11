using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレースの記録中止ボタンが押された
    /// </summary>
    public class CancelTraceRecordClickedAction : IAction
    {
    }
}
