using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 被写体サイズ変更アクション
    /// </summary>
    public class AutoTrackDisplaySizeChangedAction : IAction
    {
        /// <summary>
        /// 被写体サイズ
        /// </summary>
        public int DispalySize { get; set; } = 0;
    }
}
