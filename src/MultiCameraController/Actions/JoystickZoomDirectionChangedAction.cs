/*
 * Redux action with one flag that says whether joystick zoom runs in the forward direction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// JoystickZoom の操作方向の変更
    /// </summary>
    public class JoystickZoomDirectionChangedAction : IAction
    {
        public bool IsDirectionForward { get; set; }
    }
}
