/*
 * Redux action delivering a camera's preset list, which defaults to empty, with entries that
 * extend Preset by adding five change flags.
 */
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class PresetListUpdatedAction : IPresetInformationUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public List<PresetActionInfo> PresetList { get; set; } = new List<PresetActionInfo>();
    }

    /// <summary>
    /// Each flag is a plain bool that defaults to false, so an entry reports only the changes its
    /// builder explicitly sets.
    /// </summary>
    public class PresetActionInfo : Preset
    {
        public bool IsNameChanged { get; set; }
        public bool IsContentSettingChanged { get; set; }
        public bool IsPtfzSettingChanged { get; set; }
        public bool IsCameraSettingChanged { get; set; }
        public bool IsPtfzSpeedChanged { get; set; }
    }
}
