/*
 * Marker action with no data; its type alone asks for a clear scan decrement.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureClearScanDecrementAction : IAction
    {
    }
}
