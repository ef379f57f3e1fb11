using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 人物サイズ表示ON/OFFトグル変更アクション
    /// </summary>
    public class AutoTrackDisplaySizeToggleChangedAction : IAction
    {
        /// <summary>
        /// 人物サイズ表示状態
        /// </summary>
        public bool IsDispalySizeOn { get; set; }
    }
}
