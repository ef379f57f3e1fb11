/*
 * Action carrying a new angle value as a double, 0.0 by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureAngleChangedAction : IAction
    {
        public double AngleValue { get; set; } = 0.0;
    }
}
