using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カメラが追加された時
    /// </summary>
    public class CameraAddedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// カメラ名
        /// </summary>
        public string CameraName { get; set; } = string.Empty;
    }
}
