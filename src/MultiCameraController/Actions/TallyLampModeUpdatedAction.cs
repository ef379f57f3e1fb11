/*
 * Redux action giving one camera's tally lamp mode as a TallyLampState value.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class TallyLampModeUpdatedAction : IAction
    {

        public string MacAddress { get; set; }
        public TallyLampState TallyLampModeState { get; set; }
    }
}
