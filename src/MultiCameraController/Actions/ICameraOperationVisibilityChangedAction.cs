/*
 * Contract for Redux actions that show or hide the camera operation panel through a read-only
 * flag.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カメラ操作パネルの表示切り替えアクション
    /// </summary>
    public interface ICameraOperationVisibilityChangedAction : IAction
    {
        bool IsVisible { get; }
    }
}
