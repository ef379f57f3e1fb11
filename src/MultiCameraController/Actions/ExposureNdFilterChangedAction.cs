/*
 * Action carrying the ND filter as an int, 1 rather than zero by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureNdFilterChangedAction : IAction
    {
        public int NdFilter { get; set; } = 1;
    }
}
