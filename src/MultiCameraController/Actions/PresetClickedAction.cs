/*
 * Defines the preset messages. A preset click carries the preset number with per-key preset lists,
 * per-key shot settings and the speed mode. The other messages change shot or speed settings, stop
 * movement for listed targets, or page through presets.
 */
#nullable enable

using System.Collections.Generic;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class PresetClickedAction : IAction
    {
        public int Number { get; set; }
        public Dictionary<string, List<Preset>>? PresetInfo { get; set; }
        /// <summary>
        /// Declared as IDictionary, so any dictionary implementation can be passed; both this map
        /// and PresetInfo may be null.
        /// </summary>
        public IDictionary<string, PresetShotExecute>? ShotExecuteList { get; set; }
        public PresetActive PresetSpeedMode { get; set; }
    }

    public class PresetShotChangedAction : IAction
    {
        public PresetShotMode ShotMode { get; set; }
        public int Time { get; set; }
        public int Speed {  get; set; }
    }

    public class PresetSpeedModeChangedAction: IAction
    {
        public PresetActive SpeedMode { get; set; }
    }

    public class UserStaticImageOnPresetMovingChangedAction : IAction
    {
        public bool IsStaticImageOnPresetMoving { get; set; }
    }

    public class PresetStopClickedAction : IAction
    {
        public IList<string>? TargetList { get; set; }
    }

    /// <summary>
    /// Next and previous carry no data, while PresetPagerButtonClickedAction below carries an
    /// explicit Number.
    /// </summary>
    public class PresetPageNextButtonClickedAction : IAction
    {
        public PresetPageNextButtonClickedAction() { }
    }

    public class PresetPagePreviousButtonClickedAction : IAction
    {
        public PresetPagePreviousButtonClickedAction() { }
    }

    public class PresetPagerButtonClickedAction : IAction
    {
        public int Number { get; set; }
    }
}
