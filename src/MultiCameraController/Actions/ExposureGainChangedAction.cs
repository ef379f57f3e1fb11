/*
 * Action carrying a new gain value as a double, 0.0 by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureGainChangedAction : IAction
    {
        public double GainValue { get; set; } = 0.0;
    }
}
