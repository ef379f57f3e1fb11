/*
 * Redux action with no data; its type and its extra interface are the whole message.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AllControlCameraSelectionSelectedAction : IAllControlCameraSelectionSelectedAction, IAction { }
}
