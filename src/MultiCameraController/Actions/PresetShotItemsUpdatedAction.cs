/*
 * Redux action pairing a camera MAC address with one PresetShotMinMax value.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class PresetShotItemsUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public PresetShotMinMax ShotMinMax { get; set; }
    }
}
