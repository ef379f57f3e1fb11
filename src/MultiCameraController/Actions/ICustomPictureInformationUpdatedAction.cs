/*
 * Contract for actions that report updated custom picture information for the camera with the
 * given MAC address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カスタムピクチャー情報の更新アクション
    /// </summary>
    public interface ICustomPictureInformationUpdatedAction : IAction
    {
        string MacAddress { get; }
    }
}
