/*
 * Holds the detections being tracked. Each has an integer id and a tracking box that reuses
 * MetaData's rectangle type, which compares by value.
 */
using Prism.Mvvm;

namespace MultiCameraController.Models.States
{
    public class TrackDetectionInfo
    {
        // 検出中の検出情報
        public List<TrackDetect> DetectList { get; set; } = [];
    }

    /// <summary>
    /// 追尾対象の情報を保持するクラス
    /// </summary>
    public class TrackDetect
    {
        public int Id { get; set; }

        public MetaData.RectanglCoordinate TrackingRect { get; set; }
    }
}
