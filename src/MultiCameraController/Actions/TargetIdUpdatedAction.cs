using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 追尾対象ID更新アクション
    /// </summary>
    public class TargetIdUpdatedAction: IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 追尾対象ID 
        /// </summary>
        public int TargetId { get; set; } = 0;
    }
}
