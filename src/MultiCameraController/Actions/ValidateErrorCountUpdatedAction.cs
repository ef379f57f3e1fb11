using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 「検証エラー数」更新アクション 
    /// </summary>
    public class ValidateErrorCountUpdatedAction: IAction
    {
        /// <summary>
        /// MACアドレス 
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 「検証エラー数」
        /// </summary>
        public int ValidateErrorCount { get; set; } = 0;
    }
}
