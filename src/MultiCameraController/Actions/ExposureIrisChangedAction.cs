/*
 * Action carrying a new iris value as a double, 0.0 by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureIrisChangedAction : IAction
    {
        public double IrisValue { get; set; } = 0.0;
    }
}
