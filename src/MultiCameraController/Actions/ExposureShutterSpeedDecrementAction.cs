/*
 * Marker action with no data; its type alone asks for a shutter speed decrement.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureShutterSpeedDecrementAction : IAction
    {
    }
}
