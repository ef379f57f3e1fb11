/*
 * Redux action reporting one camera's FocusDetectEyeState mode, keyed by its MAC address string.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusDetectEyeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public FocusDetectEyeState Mode { get; set; }
    }
}
