using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 現在設定番号更新アクション 
    /// </summary>
    public class CurrentSettingSetNoUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// 現在設定番号
        /// </summary>
        public int CurrentNo { get; set; } = 0;
    }
}
