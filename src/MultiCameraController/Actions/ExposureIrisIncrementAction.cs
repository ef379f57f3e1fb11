/*
 * Marker action with no data; its type alone asks for an iris increment.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureIrisIncrementAction : IAction
    {
    }
}
