/*
 * A data-free message whose type alone is the signal.
 */
#nullable enable

using Redux;

namespace MultiCameraController.Actions
{
    public class WiperExecutedAction : IAction
    {
        public WiperExecutedAction() { }
    }
}
