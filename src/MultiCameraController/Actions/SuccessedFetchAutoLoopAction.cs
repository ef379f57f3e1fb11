/*
 * Redux action carrying just a MacAddress string, with no result data alongside it.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class SuccessedFetchAutoLoopAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
