using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 全カメラの電源オンボタンが押された
    /// </summary>
    public class AllPowerOnClickedAction : IAction
    {
    }
}
