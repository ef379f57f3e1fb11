/*
 * Redux action that starts recording a trace. It carries the trace number, its name, and whether
 * camera settings are recorded too.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレースの記録開始ボタンが押された
    /// </summary>
    public class StartTraceRecordClickedAction : IAction
    {
        public string Number { get; set; }
        public bool IsRecordCameraSetting { get; set; }
        public string Name { get; set; }
    }
}
