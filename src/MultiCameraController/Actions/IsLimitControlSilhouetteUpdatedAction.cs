using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 追尾対象シルエット操作有効設定更新アクション
    /// </summary>
    public class IsLimitControlSilhouetteUpdatedAction : IAction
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
