/*
 * Redux action reporting one camera's AutoFocusLockState, identified by its MAC address string.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class AutoFocusLockUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public AutoFocusLockState Mode { get; set; }
    }
}
