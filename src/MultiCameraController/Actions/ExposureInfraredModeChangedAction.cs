/*
 * Action carrying the chosen InfraredState in Mode, which starts at Off.
 */
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureInfraredModeChangedAction : IAction
    {
        public InfraredState Mode { get; set; } = InfraredState.Off;
    }
}
