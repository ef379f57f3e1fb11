/*
 * Holds the joystick input values; None, the only member, marks an unassigned input.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ジョイスティックの入力
    /// </summary>
    public enum JoystickControllerValue
    {
        None
    }
}
