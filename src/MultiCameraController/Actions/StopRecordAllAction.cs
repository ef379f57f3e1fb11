using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 全カメラの録画停止ボタンが押された
    /// </summary>
    public class StopRecordAllAction : IAction
    {
    }
}
