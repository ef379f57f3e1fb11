/*
 * A data-free message typed as IWindowClosingAction instead of plain IAction.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class ControlSetingWindowClosedAction : IWindowClosingAction
    {
        public ControlSetingWindowClosedAction() { }
    }
}
