using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 被写体サイズレベル更新アクション
    /// </summary>
    public class TargetSizeLevelUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス 
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 被写体サイズ 
        /// </summary>
        public int TargetSizeLevel { get; set; } = 0;
    }
}
