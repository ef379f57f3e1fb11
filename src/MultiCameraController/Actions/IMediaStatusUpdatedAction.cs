/*
 * Contract for actions that report updated media status for the camera with the given MAC address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// メディア状態の更新アクション
    /// </summary>
    public interface IMediaStatusUpdatedAction : IAction
    {
        string MacAddress { get; }
    }
}
