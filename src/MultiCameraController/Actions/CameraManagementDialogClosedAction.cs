/*
 * Marker action with no data, typed as an IWindowClosingAction for dialog closing.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class CameraManagementDialogClosedAction : IWindowClosingAction
    {
    }
}
