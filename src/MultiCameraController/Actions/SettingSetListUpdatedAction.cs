using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// セッティングセットリスト更新アクション
    /// </summary>
    public class SettingSetListUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// セッティングセットリスト
        /// </summary>
        public Dictionary<int, string> SettingSetList { get; set; } = null;
    }
}
