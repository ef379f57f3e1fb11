/*
 * Contract for actions that report updated OSD menu information for the camera with the given MAC
 * address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// OSDメニュー情報の更新アクション
    /// </summary>
    public interface IOSDMenuUpdatedAction : IAction
    {
        string MacAddress { get; }
    }
}
