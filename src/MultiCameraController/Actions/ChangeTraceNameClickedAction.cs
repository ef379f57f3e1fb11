/*
 * Redux action sent by the trace rename button. It carries the trace number and the new name as
 * strings.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレース名の変更ボタンが押された
    /// </summary>
    public class ChangeTraceNameClickedAction : IAction
    {
        public string Number { get; set; }
        public string Name { get; set; }
    }
}
