using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// タッチパネルコントローラーから開始ボタンを押した際リセットボタンが有効になります。
    /// </summary>
    public class StopFocusTrackingClickedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
