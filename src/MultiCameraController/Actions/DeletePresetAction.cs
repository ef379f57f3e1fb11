/*
 * Redux action that deletes a preset by its string number, with a flag saying whether presets can
 * be named.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// プリセットの削除
    /// </summary>
    public class DeletePresetAction : IAction
    {
        public string PresetNumber { get; set; }
        public bool CanSetPresetName { get; set; }
    }
}
