using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 被写体追尾感度設定
    /// </summary>
    public class AutoTrackSensitivityChangedAction : IAction
    {
        /// <summary>
        /// 被写体追尾感度
        /// </summary>
        public int Sensitivity { get; set; } = 0;
    }
}
