using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 全カメラのスタンバイボタンが押された
    /// </summary>
    public class AllStandbyClickedAction : IAction
    {
    }
}
