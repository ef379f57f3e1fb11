/*
 * Tracking target read with System.Text.Json, mapping the JSON key tracking_id to Id and pos to
 * Pos.
 */
using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 追尾対象の情報
    /// </summary>
    public class TargetInfo
    {
        [JsonPropertyName("tracking_id")]
        public string Id { get; set; }

        [JsonPropertyName("pos")]
        public TrackRect Pos { get; set; }
    }
}
