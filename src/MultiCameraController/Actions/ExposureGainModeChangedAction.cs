/*
 * Action carrying a GainMode from the Exposure state type, Auto by default.
 */
using static MultiCameraController.Models.States.Exposure;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureGainModeChangedAction : IAction
    {
        public GainMode Mode { get; set; } = GainMode.Auto;
    }
}
