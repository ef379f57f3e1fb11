/*
 * Redux action with one flag that says whether joystick pan runs in the forward direction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// JoystickPan の操作方向の変更
    /// </summary>
    public class JoystickPanDirectionChangedAction : IAction
    {
        public bool IsDirectionForward { get; set; }
    }
}
