/*
 * Action carrying a new ISO value as an int, zero by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureIsoChangedAction : IAction
    {
        public int IsoValue { get; set; } = 0;
    }
}
