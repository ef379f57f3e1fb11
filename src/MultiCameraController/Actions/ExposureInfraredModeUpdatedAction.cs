/*
 * Redux action pairing a camera MAC address with its InfraredState mode value.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureInfraredModeUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public InfraredState InfraredMode { get; set; }

    }
}
