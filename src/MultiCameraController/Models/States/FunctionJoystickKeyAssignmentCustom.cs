/*
 * Holds one JoystickKeyAssignmentDeviceType and its list of joystick assignments, which starts
 * empty rather than null.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 機種ごとのジョイスティックのカスタム割り当て
    /// </summary>
    public class FunctionJoystickKeyAssignmentCustom
    {
        public JoystickKeyAssignmentDeviceType DeviceType { get; set; }

        public List<FunctionJoystickKeyAssignment> JoystickKeyAssignmentList { get; set; } = new List<FunctionJoystickKeyAssignment>();
    }
}
