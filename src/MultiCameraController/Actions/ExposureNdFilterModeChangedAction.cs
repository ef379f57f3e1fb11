/*
 * Action carrying an NdFilterMode from the Exposure state type, which starts at Off.
 */
using static MultiCameraController.Models.States.Exposure;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureNdFilterModeChangedAction : IAction
    {
        public NdFilterMode Mode { get; set; } = NdFilterMode.Off;
    }
}
