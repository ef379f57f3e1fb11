/*
 * Marker action with no data; its type alone asks for a gain increment.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureGainIncrementAction : IAction
    {
    }
}
