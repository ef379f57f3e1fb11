using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// リモートビューアー初期化アクション
    /// </summary>
    public class ReconnectedCameraAction :
        IImageInitializedAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
