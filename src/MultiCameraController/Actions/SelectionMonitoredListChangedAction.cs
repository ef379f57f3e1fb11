using System;
using System.Collections.Generic;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// リモートビューアー初期化アクション
    /// </summary>
    public class SelectionMonitoredListChangedAction : IAction
    {
        /// <summary>
        /// MACアドレスリスト
        /// </summary>
        public IEnumerable<string> SelectedMacAddresses { get; set; } = Array.Empty<string>();
    }
}
