using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 注視対象更新アクション
    /// </summary>
    public class TrackDetectionUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス 
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// 注視対象
        /// </summary>
        public TrackDetectionInfo TrackDetection { get; set; } = new();
    }
}
