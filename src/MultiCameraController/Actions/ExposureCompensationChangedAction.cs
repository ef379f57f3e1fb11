/*
 * Action carrying an exposure compensation value as a double, 0.0 by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureCompensationChangedAction : IAction
    {
        public double ExposureCompensationValue { get; set; } = 0.0;
    }
}
