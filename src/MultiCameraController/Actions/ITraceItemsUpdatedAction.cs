/*
 * Contract for actions that report updated trace items for the camera with the given MAC address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレース情報の更新アクション
    /// </summary>
    public interface ITraceItemsUpdatedAction : IAction
    {
        string MacAddress { get; }
    }
}
