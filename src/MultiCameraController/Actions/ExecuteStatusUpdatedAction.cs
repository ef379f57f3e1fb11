/*
 * Redux action that pairs a MacAddress with an AutoLoopExecuteState value, exposed under the name
 * Status.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExecuteStatusUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public AutoLoopExecuteState Status { get; set; }
    }
}
