/*
 * Action carrying an IsoMode from the Exposure state type, Auto by default.
 */
using static MultiCameraController.Models.States.Exposure;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureIsoModeChangedAction : IAction
    {
        public IsoMode Mode { get; set; } = IsoMode.Auto;
    }
}
