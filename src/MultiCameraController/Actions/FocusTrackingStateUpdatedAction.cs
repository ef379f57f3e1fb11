/*
 * Redux action reporting as a bool whether a camera is focus tracking.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusTrackingStateUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public bool IsFocusTracking { get; set; }
    }
}
