using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 自動ズーム状態ONOFFトグル変更アクション
    /// </summary>
    public class AutoTrackAutoZoomToggleChangedAction : IAction
    {
        /// <summary>
        /// 自動ズームONOFF
        /// </summary>
        public bool IsAutoZoomOn { get; set; } = false;
    }
}
