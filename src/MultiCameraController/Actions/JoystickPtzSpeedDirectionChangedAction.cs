/*
 * Redux action with one flag that says whether the joystick PTZ speed control runs in the forward
 * direction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// JoystickPtzSpeed の操作方向の変更
    /// </summary>
    public class JoystickPtzSpeedDirectionChangedAction : IAction
    {
        public bool IsDirectionForward { get; set; }
    }
}
