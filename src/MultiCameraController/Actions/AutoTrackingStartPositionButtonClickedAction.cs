/*
 * Payload-free Redux action, so a handler can only match on the class type.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AutoTrackingStartPositionButtonClickedAction : IAction
    {
    }
}
