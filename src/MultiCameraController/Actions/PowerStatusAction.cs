/*
 * Declares per-camera actions for hardware name, firmware version, and power source, voltage,
 * minutes, percent and condition. All but the condition carry their value as a string, so voltage,
 * minutes and percent arrive unparsed and unbounded.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    // ハードウェア名更新
    public class HardwareNameUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
    }

    // ファームウェアVERSION更新
    public class FirmwareVersionUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
    }

    // 電源ソース種類更新
    public class PowerSourceUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
    }

    // 電源電圧更新
    public class PowerVoltUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
    }

    // 電源分数更新
    public class PowerMinuteUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
    }

    // 電源残量更新
    public class PowerPercentUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public string Value { get; set; }
    }

    // 電源コンディション更新
    public class PowerConditionUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        /// <summary>
        /// Only this action uses a typed value, so its states are limited to the PowerCondition
        /// members.
        /// </summary>
        public PowerCondition Value { get; set; }
    }
}
