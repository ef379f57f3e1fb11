/*
 * Redux action carrying a camera's status, typed as the nested Standby.Status.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class StandbyUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public Standby.Status StandbyStatus { get; set; }
    }
}
