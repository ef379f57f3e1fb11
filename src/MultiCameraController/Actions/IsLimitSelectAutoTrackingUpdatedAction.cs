using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 自動追尾有効設定更新アクション
    /// </summary>
    public class IsLimitSelectAutoTrackingUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// 制限値設定
        /// </summary>
        public bool Value { get; set; } = false;
    }
}
