/*
 * Redux action sent by the preset register button. It carries the number and name as strings,
 * flags to include PTZF and camera settings, the PTZ speed as a string, and capability flags for
 * naming and lens correction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// プリセットの登録ボタンが押された
    /// </summary>
    public class CreatePresetSettingClickedAction : IAction
    {
        public string PresetNumber { get; set; }
        public string PresetName { get; set; }
        public bool IsPTZF { get; set; }
        public string PtzSpeed { get; set; }
        public bool IsCameraSetting { get; set; }
        public bool CanSetPresetName { get; set; }
        public bool CanSetLensCorrect { get; set; }
    }
}
