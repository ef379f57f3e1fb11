/*
 * Action carrying a new shutter speed value as an int, zero by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureShutterSpeedChangedAction : IAction
    {
        public int ShutterSpeedValue { get; set; } = 0;
    }
}
