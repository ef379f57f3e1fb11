using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// ズーム操作有効設定更新アクション
    /// </summary>
    public class ZoomControlEnableUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// ズーム操作有効
        /// </summary>
        public bool ZoomControlEnable { get; set; } = false;
    }
}
