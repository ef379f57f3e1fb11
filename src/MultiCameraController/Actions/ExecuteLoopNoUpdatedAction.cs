/*
 * Redux action carrying a MacAddress and an integer ExecuteLoopNo, which stays zero unless
 * assigned.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExecuteLoopNoUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public int ExecuteLoopNo { get; set; }
    }
}
