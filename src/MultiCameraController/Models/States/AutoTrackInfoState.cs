/*
 * Per-camera auto tracking information, kept in a string-keyed table that starts out empty.
 */
namespace MultiCameraController.Models.States
{
    public class AutoTrackInfoState
    {
        /// <summary>
        /// カメラごとの自動追尾情報
        /// </summary>
        public Dictionary<string, AutoTrackInfo> AutoTrackInfoTable { get; set; }
            = new Dictionary<string, AutoTrackInfo>();
    }
}
