/*
 * Redux action reporting one camera's FocusDetectFaceaeState mode, keyed by its MAC address
 * string.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusDetectFaceaeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public FocusDetectFaceaeState Mode { get; set; }
    }
}
