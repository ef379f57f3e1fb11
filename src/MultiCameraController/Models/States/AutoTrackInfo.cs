using MultiCameraController.ViewModels;
using static MultiCameraController.Models.States.MetaData;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// オートトラック情報
    /// </summary>
    public class AutoTrackInfo
    {
        /// <summary>
        /// 追尾ターゲットID
        /// </summary>
        public DetectChanged<int> TargetId { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// 追尾ターゲット座標
        /// </summary>
        public DetectChanged<RectanglCoordinate> TrackingRect { get; set; } = new DetectChanged<RectanglCoordinate>(){Entity = new RectanglCoordinate(0,0,0,0)};

        /// <summary>
        /// 追尾ターゲット検出情報
        /// </summary>
        public DetectChanged<TrackDetectionInfo> TrackDetection { get; set; } = new DetectChanged<TrackDetectionInfo>();

        /// <summary>
        /// 追尾ステータス
        /// </summary>
        public DetectChanged<TrackStatus> TrackingStatus { get; set; } = new DetectChanged<TrackStatus>();
    }
}
