/*
 * Action carrying an IrisMode from the Exposure state type, Auto by default.
 */
using static MultiCameraController.Models.States.Exposure;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureIrisModeChangedAction : IAction
    {
        public IrisMode Mode { get; set; } = IrisMode.Auto;
    }
}
