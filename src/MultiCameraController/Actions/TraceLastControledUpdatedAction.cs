/*
 * Redux action recording an integer LastControledNumber for one camera; it is also an
 * ITraceItemsUpdatedAction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class TraceLastControledUpdatedAction : ITraceItemsUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public int LastControledNumber { get; set; }
    }
}
