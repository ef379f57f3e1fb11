/*
 * Redux action that holds only a MacAddress string and carries no fetched data.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class SuccessedFetchAutoTrackAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
