/*
 * Redux action carrying the newly selected AutoFocusLockState in its Mode property.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class AutoFocusLockChangedAction : IAction
    {
        public AutoFocusLockState Mode { get; set; }
    }
}
