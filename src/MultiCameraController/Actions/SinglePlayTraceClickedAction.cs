/*
 * Redux action that plays the trace identified by a string number once.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレースの単再生ボタンが押された
    /// </summary>
    public class SinglePlayTraceClickedAction : IAction
    {
        public string Number { get; set; }
    }
}
