using System.Windows.Media;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 表示用の画像
    /// </summary>
    public class DispImage
    {
        /// <summary>
        /// 画像
        /// </summary>
        public ImageSource Image { get; set; }

        /// <summary>
        /// ファイル名(カメラの場合はホスト名)
        /// </summary>
        public string FileName { get; set; }
    }
}
