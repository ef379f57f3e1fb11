/*
 * Redux action whose sole payload is a MacAddress string, which is null unless set.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class FailedFetchAutoLoopAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
