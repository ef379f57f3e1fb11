/*
 * Wraps a single DispSSLWarning value in a message for dispatch.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class DispSSLWarningFetchedAction : IAction
    {
        public DispSSLWarning Settings { get; set; }
    }
}
