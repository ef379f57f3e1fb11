/*
 * Defines the focus-control messages; the using static import lets the nested Mode type of the
 * Focus state class be named without qualification.
 */
#nullable enable

using static MultiCameraController.Models.States.Focus;
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusModeToggleButtonClickedAction : IAction
    {
        public Mode Mode { get; set; }
    }

    public class OneshotAutoFocusButtonClickedAction : IAction
    {
        public OneshotAutoFocusButtonClickedAction() { }
    }

    public class FocusNearButtonDownAction : IAction
    {
        /// <summary>
        /// Defaults to None, so a button-down sent without setting it carries no speed parameter;
        /// the other three focus actions share this default.
        /// </summary>
        public FocusSpeedParameter Parameter { get; set; } = FocusSpeedParameter.None;
    }

    public class FocusFarButtonDownAction : IAction
    {
        public FocusSpeedParameter Parameter { get; set; } = FocusSpeedParameter.None;
    }

    public class FocusNearFarButtonUpAction : IAction
    {
        public FocusSpeedParameter Parameter { get; set; } = FocusSpeedParameter.None;
    }

    public class FocusNearFarStopAction : IAction
    {
        public FocusSpeedParameter Parameter { get; set; } = FocusSpeedParameter.None;
    }
}
