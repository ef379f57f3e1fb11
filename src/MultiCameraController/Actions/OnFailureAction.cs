/*
 * Redux action carrying one Message value and nothing else, with no MacAddress attached.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class OnFailureAction : IAction
    {
        public Message Message { get; set; }
    }
}
