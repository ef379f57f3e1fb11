/*
 * Marker action with no data; its type alone asks for an ISO increment.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureIsoIncrementAction : IAction
    {
    }
}
