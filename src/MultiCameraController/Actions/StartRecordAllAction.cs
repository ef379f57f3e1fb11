using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 全カメラの録画開始ボタンが押された
    /// </summary>
    public class StartRecordAllAction : IAction
    {
    }
}
