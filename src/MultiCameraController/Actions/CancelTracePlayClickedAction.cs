using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレースの再生中止ボタンが押された
    /// </summary>
    public class CancelTracePlayClickedAction : IAction
    {
    }
}
