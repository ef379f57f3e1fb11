using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// LimitCapabilityカメラ機能制限値取得アクション 
    /// </summary>
    public class IsGetCapabilitySupportCameraUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// 取得値
        /// </summary>
        public bool Value { get; set; } = false;
    }
}
