using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// SupportCapabilityカメラ機能対応状況アクションに追加
    /// </summary>
    public class IsFixedValueSensitivityUpdatedAction : IAction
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
