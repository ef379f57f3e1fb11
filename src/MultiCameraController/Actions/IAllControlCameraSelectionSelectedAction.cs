using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 全カメラを操作対象に選択するアクション
    /// </summary>
    public interface IAllControlCameraSelectionSelectedAction : IAction
    {
    }
}
