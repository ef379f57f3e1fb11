/*
 * Marker action with no data; its type alone asks for a shutter speed increment.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureShutterSpeedIncrementAction : IAction
    {
    }
}
