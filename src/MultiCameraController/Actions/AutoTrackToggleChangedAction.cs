using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 自動追尾ON/OFFトグル変更アクション
    /// </summary>
    public class AutoTrackToggleChangedAction : IAction
    {
        /// <summary>
        /// 自動追尾状態
        /// </summary>
        public bool IsAutoTrackingOn { get; set; } = false;
    }
}
