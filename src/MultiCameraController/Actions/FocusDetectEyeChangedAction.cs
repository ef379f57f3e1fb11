/*
 * Action carrying the chosen FocusDetectEyeState in Mode, which starts at Off.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusDetectEyeChangedAction : IAction
    {
        public FocusDetectEyeState Mode { get; set; } =FocusDetectEyeState.Off;
    }
}
