using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// シルエット移動時のアクション
    /// </summary>
    public class AutoTrackingSilhouetteMovedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// x座標
        /// </summary>
        public int XPosition { get; set; }

        /// <summary>
        /// y座標
        /// </summary>
        public int YPosition { get; set; }
    }
}
