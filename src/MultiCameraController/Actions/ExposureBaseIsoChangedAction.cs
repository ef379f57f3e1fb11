/*
 * Action carrying the base ISO as a string, not a number, empty by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureBaseIsoChangedAction : IAction
    {
        public string BaseIsoValue { get; set; } = string.Empty;
    }
}
