/*
 * Lists the device types used by joystick customization. It is one shared static list built once
 * with three entries, Type1 to Type3.
 */
using Prism.Mvvm;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ジョイスティックカスタマイズで使用されているデバイス設定
    /// </summary>
    public class JoystickKeyAssignmentDeviceTypeSetting
    {
        public static List<JoystickKeyAssignmentDeviceType> CustomDeviceTypeList { get; } =
            [
                JoystickKeyAssignmentDeviceType.Type1,
                JoystickKeyAssignmentDeviceType.Type2,
                JoystickKeyAssignmentDeviceType.Type3,
            ];
    }
}
