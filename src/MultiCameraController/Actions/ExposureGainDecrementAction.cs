/*
 * Marker action with no data; its type alone asks for a gain decrement.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureGainDecrementAction : IAction
    {
    }
}
