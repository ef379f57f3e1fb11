/*
 * Action carrying an int filter Value with no initializer, so it starts at zero.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureEnhancedNdFilterChangedAction : IAction
    {
        public int Value { get; set; }
    }
}
