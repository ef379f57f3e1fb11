using MultiCameraController.Views;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 自動チャート取得で求めたチャート四隅の色パッチの中心(見つからない場合はnull)
    /// </summary>
    public class CornerPositionData
    {
        /// <summary>
        /// リファレンス画像
        /// </summary>
        public RectanglePoints Reference { get; set; }

        /// <summary>
        /// ターゲット画像
        /// </summary>
        public RectanglePoints Target { get; set; }
    }
}
