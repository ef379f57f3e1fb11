using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// LimitCapabilityでSettingSetNoSelectが取得された際に、有効/無効設定のために使用するアクション
    /// </summary>
    public class IsLimitSettingSetUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// IsLimitValueの更新有無
        /// </summary>
        public bool IsLimitValue { get; set; } = false;
        /// <summary>
        /// 取得値
        /// IsLimitValueがfalseなら更新しない
        /// </summary>
        public string[] Value { get; set; } = new string[0];
    }
}
