/*
 * Marker action with no data; its type alone asks the loop to stop.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class StopLoopButtonClickedAction : IAction
    {
    }
}
