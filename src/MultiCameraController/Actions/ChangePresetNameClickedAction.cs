/*
 * Redux action sent by the preset rename button. It carries the preset number and the new name,
 * both as strings.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// プリセット名の変更ボタンが押された
    /// </summary>
    public class ChangePresetNameClickedAction : IAction
    {
        public string PresetNumber { get; set; }
        public string PresetName { get; set; }
    }
}
