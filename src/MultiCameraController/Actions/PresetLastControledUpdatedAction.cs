/*
 * Redux action recording an integer LastControledNumber for one camera; it is also an
 * IPresetInformationUpdatedAction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class PresetLastControledUpdatedAction : IPresetInformationUpdatedAction, IAction
    {

        public string MacAddress { get; set; }
        public int LastControledNumber { get; set; }
    }
}
