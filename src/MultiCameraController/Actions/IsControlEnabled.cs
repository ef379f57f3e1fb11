/*
 * Redux action pairing a MacAddress with an IsControlEnabled flag that defaults to false.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class IsControlEnabledConfirmedAction : IAction
    {
        public string MacAddress { get; set; }
        public bool IsControlEnabled { get; set; }
    }
}
