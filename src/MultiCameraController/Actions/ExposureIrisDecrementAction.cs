/*
 * Marker action with no data; its type alone asks for an iris decrement.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureIrisDecrementAction : IAction
    {
    }
}
