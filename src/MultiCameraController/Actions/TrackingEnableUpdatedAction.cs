using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 自動追尾有効設定更新アクション
    /// </summary>
    public class TrackingEnableUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 自動追尾有効 
        /// </summary>
        public bool TrackingEnable { get; set; } = false;
    }
}
