using MultiCameraController.ViewModels;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 追尾状態更新アクション
    /// </summary>
    public class TrackStatusUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス 
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 追尾状態
        /// </summary>
        public TrackStatus TrackStatus { get; set; } = TrackStatus.Waiting;
    }
}
