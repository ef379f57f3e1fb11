/*
 * Redux action carrying nothing but the camera's MAC address string.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class TraceUseStatusUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
