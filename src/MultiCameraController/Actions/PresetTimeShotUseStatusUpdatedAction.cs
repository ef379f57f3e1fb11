/*
 * Redux action whose only data is the camera's MAC address string.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class PresetTimeShotUseStatusUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
