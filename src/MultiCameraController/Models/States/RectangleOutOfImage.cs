namespace MultiCameraController.Models.States
{
    /// <summary>
    /// チャートの矩形が画像の外に出ているか
    /// </summary>
    public class RectangleOutOfImage
    {
        /// <summary>
        /// リファレンス画像
        /// </summary>
        public bool Reference { get; set; }

        /// <summary>
        /// ターゲット画像
        /// </summary>
        public bool Target { get; set; }
    }
}
