/*
 * Redux action that pairs a MacAddress string with an AutoLoopExecuteMode value from the states
 * models.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExecuteModeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public AutoLoopExecuteMode Mode { get; set; }
    }
}
