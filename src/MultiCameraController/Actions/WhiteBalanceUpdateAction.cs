/*
 * Defines the white balance Redux actions, each keyed by camera MAC address and all implementing
 * IWhiteBalanceUpdatedAction. The R and B gains and the color temperature value are plain ints, so
 * each dispatch sends a definite number. The Kelvin CC action uses nullables, so its value and its
 * bounds can be sent separately.
 */
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class WhiteBalanceModeUpdatedAction : IWhiteBalanceUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public WhiteBalanceMode WhiteBalanceMode { get; set; }
    }

    public class WhiteBalanceModeListUpdatedAction : IWhiteBalanceUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public List<WhiteBalanceMode> ModeList { get; set; }
    }

    /// <summary>
    /// R and B gains travel together in one action with no range; separate per-channel gain actions
    /// carry Min and Max.
    /// </summary>
    public class WhiteBalanceRBGainUpdatedAction : IWhiteBalanceUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public int RGain { get; set; }
        public int BGain { get; set; }
    }

    public class WhiteBalanceColorTemperatureValueUpdatedAction : IWhiteBalanceUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public int ColorTemperatureValue { get; set; }
    }
    /// <summary>
    /// The temperature value and its list are split into two actions, so either one can be sent
    /// without the other.
    /// </summary>
    public class WhiteBalanceColorTemperatureListUpdatedAction : IWhiteBalanceUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public List<int> ColorTemperatureList { get; set; }
    }
    public class WhiteBalanceKelvinCCValueUpdatedAction : IWhiteBalanceUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public int? KelvinCCValue { get; set; }
        public int? KelvinCCMinValue { get; set; }
        public int? KelvinCCMaxValue { get; set; }
    }

    public class WhiteBalanceAWBLockUpdatedAction : IWhiteBalanceUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public WhiteBalance.AWBLock AWBLockValue { get; set; }
    }
}
