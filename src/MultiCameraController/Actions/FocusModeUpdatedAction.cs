/*
 * Redux action carrying one camera's mode, typed as the nested Focus.Mode.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusModeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public Focus.Mode Mode { get; set; }
    }
}
