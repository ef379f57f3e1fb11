/*
 * Action carrying a loop Number stored exactly as given, with no range clamp.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class StartLoopButtonClickedAction : IAction
    {
        public int Number { get; set; }
    }
}
