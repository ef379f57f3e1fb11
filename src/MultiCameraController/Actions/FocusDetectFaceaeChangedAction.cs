/*
 * Action carrying a FocusDetectFaceaeState Mode that, with no initializer, starts at the enum's
 * zero value.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusDetectFaceaeChangedAction : IAction
    {
        public FocusDetectFaceaeState Mode { get; set; }
    }
}
