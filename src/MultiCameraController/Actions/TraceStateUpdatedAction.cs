/*
 * Redux action giving one camera's TraceState, grouped with the other trace actions through
 * ITraceItemsUpdatedAction.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class TraceStateUpdatedAction : ITraceItemsUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public TraceState State { get; set; }
    }
}
