/*
 * Redux action giving a camera's tally lamp state as a plain bool.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class TallyLampUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public bool TallyLampState { get; set; }
    }
}
