using System.Windows;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// クリックセンタリングに使うカメラの情報
    /// </summary>
    public class CameraInfo
    {
        /// <summary>
        /// PTZのホームポジション
        /// </summary>
        public DetectChanged<PtzHomePosition> Ptz { get; set; } = new DetectChanged<PtzHomePosition>() { Entity = new PtzHomePosition() };

        /// <summary>
        /// 映像の表示領域のサイズ
        /// </summary>
        public Size ImageAreaSize { get; set; }
    }
}
