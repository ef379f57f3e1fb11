/*
 * Describes one trace entry by number, name, time and recording flag, together with a thumbnail,
 * its id and fetch status. Thumbnail starts null and the status starts at Unacquires.
 */
using System.Windows.Media.Imaging;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// トレース情報
    /// </summary>
    public class Trace
    {
        public int Number { get; set; }

        public string Name { get; set; } = string.Empty;

        public int Time { get; set; }

        public bool IsRecord { get; set; }

        public string? ThumbnailId { get; set; }

        public BitmapImage? Thumbnail { get; set; }

        public TraceThumbnailStatus ThumbnailStatus { get; set; } = TraceThumbnailStatus.Unacquires;
    }
}
