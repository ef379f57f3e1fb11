using Redux;


namespace MultiCameraController.Actions
{
    /// <summary>
    /// 感度設定更新アクション 
    /// </summary>
    public class SensivityUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// 感度 
        /// </summary>
        public int Sensitivity { get; set; } = 0;
    }
}
