using Redux;
using System.Windows.Media.Imaging;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// プリセットのサムネイルを取得した
    /// </summary>
    public class PresetThumbnailFetchedAction : IAction
    {
        public string MacAddress { get; set; } = string.Empty;

        public int PresetNumber { get; set; }

        public BitmapImage Thumbnail { get; set; }

        public string ThumbnailUrl { get; set; } = string.Empty;
    }
}
