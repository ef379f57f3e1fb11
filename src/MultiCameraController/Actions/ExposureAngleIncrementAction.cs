/*
 * Marker action with no data; its type alone asks for an angle increment.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureAngleIncrementAction : IAction
    {
    }
}
