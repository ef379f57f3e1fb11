/*
 * Redux action holding only a MacAddress string, which stays null unless it is assigned.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class FailedFetchAutoTrackInfoAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
