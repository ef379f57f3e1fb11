/*
 * Marker action with no data; its type alone asks for an angle decrement.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureAngleDecrementAction : IAction
    {
    }
}
