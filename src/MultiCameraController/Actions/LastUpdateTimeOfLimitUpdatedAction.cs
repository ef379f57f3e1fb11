using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// LimitCapabilityの最終取得時間更新アクション
    /// </summary>
    public class LastUpdateTimeOfLimitUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 取得値
        /// </summary>
        public string Value { get; set; } = string.Empty;
    }
}
