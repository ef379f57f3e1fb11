/*
 * Marker action with no data; its type alone asks for a clear scan increment.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExposureClearScanIncrementAction : IAction
    {
    }
}
