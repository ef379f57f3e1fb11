/*
 * Per-camera auto tracking settings, kept in a string-keyed table that starts out empty.
 */
namespace MultiCameraController.Models.States
{
    public class AutoTrackConfigState
    {
        /// <summary>
        /// カメラごとの自動追尾設定
        /// </summary>
        public Dictionary<string, AutoTrackConfig> AutoTrackConfigTable { get; set; }
            = new Dictionary<string, AutoTrackConfig>();
    }
}
