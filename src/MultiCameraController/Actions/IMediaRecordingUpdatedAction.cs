using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 記録状態の更新アクション
    /// </summary>
    public interface IMediaRecordingUpdatedAction : IAction
    {
    }
}
