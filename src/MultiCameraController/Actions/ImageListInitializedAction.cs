using System;
using System.Collections.Generic;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 全画面表示のMACアドレスリストを指定したMACアドレスに更新するアクション
    /// </summary>
    public class ImageListInitializedAction : IAction
    {
        /// <summary>
        /// MACアドレスリスト
        /// </summary>
        public IEnumerable<string> MacAddresses { get; set; } = Array.Empty<string>();
    }
}
