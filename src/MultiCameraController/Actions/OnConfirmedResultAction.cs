/*
 * Redux action that wraps a single Message value from the states models, with no camera
 * identifier.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class OnConfirmedResultAction : IAction
    {
        public Message Message { get; set; }
    }
}
