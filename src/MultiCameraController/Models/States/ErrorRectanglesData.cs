using System.Windows.Media;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 色差が大きすぎる色パッチ(矩形の番号と色)
    /// </summary>
    public class ErrorRectanglesData
    {
        /// <summary>
        /// リファレンス画像
        /// </summary>
        public Dictionary<int, Color> SourceErrorRectanglesInfo { get; set; }

        /// <summary>
        /// ターゲット画像
        /// </summary>
        public Dictionary<int, Color> TargetErrorRectanglesInfo { get; set; }
    }
}
