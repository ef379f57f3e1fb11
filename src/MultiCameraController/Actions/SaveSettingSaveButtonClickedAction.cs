using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 設定保存ダイアログの保存ボタンが押された
    /// </summary>
    public class SaveSettingSaveButtonClickedAction : IAction
    {
        /// <summary>
        /// 設定を保存するカメラのMACアドレス
        /// </summary>
        public List<string> MacAddressList { get; set; } = new List<string>();
    }
}
