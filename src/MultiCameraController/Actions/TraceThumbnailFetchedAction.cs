/*
 * Redux action that delivers a fetched trace thumbnail with its integer trace number. Because it
 * implements ITraceItemsUpdatedAction, it counts as a trace-items update for MacAddress.
 */
using Redux;
using System.Windows.Media.Imaging;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレースのサムネイルを取得した
    /// </summary>
    public class TraceThumbnailFetchedAction : ITraceItemsUpdatedAction
    {
        public string MacAddress { get; set; } = string.Empty;

        public int TraceNumber { get; set; }

        public BitmapImage Thumbnail { get; set; }
    }
}
