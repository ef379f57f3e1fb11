/*
 * Action carrying a ShutterSpeedMode from the Exposure state type, which starts at Auto.
 */
using static MultiCameraController.Models.States.Exposure;
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureShutterSpeedModeChangedAction : IAction
    {
        public ShutterSpeedMode Mode { get; set; } = ShutterSpeedMode.Auto;
    }
}
