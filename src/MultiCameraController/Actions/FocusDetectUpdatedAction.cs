/*
 * Redux action carrying one camera's current FocusDetectState, identified by its MAC address.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusDetectUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public FocusDetectState Mode { get; set; }
    }
}
