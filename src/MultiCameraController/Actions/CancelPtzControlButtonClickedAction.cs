/*
 * Redux action sent by the PTZ cancel button. It carries the Lock scope flag and the camera's MAC
 * address.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// PTZ操作の取消ボタンが押された
    /// </summary>
    public class CancelPtzControlButtonClickedAction : IAction
    {
        /// <summary>
        /// Lockの場合は対象のカメラのみ、Unlockの場合は操作対象の全てのカメラの操作を取り消す
        /// </summary>
        public bool Lock { get; set; }
        public string MacAddress { get; set; }
    }
}
