/*
 * Redux action with one flag that says whether joystick tilt runs in the forward direction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// JoystickTilt の操作方向の変更
    /// </summary>
    public class JoystickTiltDirectionChangedAction : IAction
    {
        public bool IsDirectionForward { get; set; }
    }
}
