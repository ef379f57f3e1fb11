/*
 * Contract for actions that report updated white balance information for the camera with the given
 * MAC address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// ホワイトバランス情報の更新アクション
    /// </summary>
    public interface IWhiteBalanceUpdatedAction : IAction
    {
        string MacAddress { get; }
    }
}
