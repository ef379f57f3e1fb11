/*
 * Redux action holding only a MacAddress string, with no error detail or status code.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class FailedFetchAutoTrackAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
