/*
 * Declares an action carrying a JoystickControllerState value for key assignment, with no camera
 * address.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    public class JoystickKeyAssignmentJoystickControllerStateAction : Redux.IAction
    {
        public JoystickControllerState Value { get; set; }
    }
}
