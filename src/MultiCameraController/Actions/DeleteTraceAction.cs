/*
 * Redux action that deletes the trace identified by a string number.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレースの削除
    /// </summary>
    public class DeleteTraceAction : IAction
    {
        public string Number { get; set; }
    }
}
