/*
 * Contract for actions that report updated preset information for the camera with the given MAC
 * address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// プリセット情報の更新アクション
    /// </summary>
    public interface IPresetInformationUpdatedAction : IAction
    {
        string MacAddress { get; }
    }
}
