using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 操作対象カメラの選択解除アクション
    /// </summary>
    public interface IControlCameraSelectionClearedAction : IAction
    {
    }
}
