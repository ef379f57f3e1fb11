/*
 * Action carrying a new clear scan value as a double, 0.0 by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureClearScanChangedAction : IAction
    {
        public double ClearScanValue { get; set; } = 0.0;
    }
}
