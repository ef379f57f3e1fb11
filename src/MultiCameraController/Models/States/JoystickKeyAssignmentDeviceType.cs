/*
 * Lists the joystick device types; AutoDetection is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ジョイスティックの機種
    /// </summary>
    public enum JoystickKeyAssignmentDeviceType
    {
        AutoDetection,
        Type1,
        Type2,
        Type3
    }
}
