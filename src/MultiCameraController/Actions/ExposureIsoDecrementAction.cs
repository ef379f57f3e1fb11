/*
 * Marker action with no data; its type alone asks for an ISO decrement.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureIsoDecrementAction : IAction
    {
    }
}
