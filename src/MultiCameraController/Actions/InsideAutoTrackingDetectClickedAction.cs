using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 検出枠内クリック時のアクション
    /// </summary>
    public class InsideAutoTrackingDetectClickedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 検出ID
        /// </summary>
        public int Id { get; set; }
    }
}
