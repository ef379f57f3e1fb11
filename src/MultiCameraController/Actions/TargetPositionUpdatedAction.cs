/*
 * Redux action that pairs a MacAddress string with an AutoTrackTargetPosition value from the
 * states models.
 */
using Redux;
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    public class TargetPositionUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public AutoTrackTargetPosition TargetPosition { get; set; }
    }
}
