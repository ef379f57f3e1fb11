using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 自動ズーム有効設定更新アクション
    /// </summary>
    public class AutoZoomEnableUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// 自動ズーム有効
        /// </summary>
        public bool AutoZoomEnable { get; set; } = false;
    }
}
