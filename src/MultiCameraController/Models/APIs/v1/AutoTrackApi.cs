/*
 * Defines the JSON shapes for auto-tracking data exchanged with a camera. One is a flat settings
 * record whose fields all stay strings. The other is a capability response that wraps a status
 * code and an options object under "api-info". Every property is mapped with JsonPropertyName, so
 * wire keys such as "status_code" and the hyphenated "api-info" can differ from the C# names.
 */
using MultiCameraController.Models.Middlewares;
using System.Text.Json.Serialization;

namespace MultiCameraController.Models.APIs.v1
{
    /// <summary>
    /// class AutoTrackConfigRawValue
    /// </summary>
    public class AutoTrackConfigRawValue
    {
        /// <summary>
        /// TargetPosition
        /// </summary>
        [JsonPropertyName("targetPosition")]
        public string TargetPosition { get; set; }

        /// <summary>
        /// ZoomControlEnable
        /// </summary>
        [JsonPropertyName("zoomControlEnable")]
        public string ZoomControlEnable { get; set; }

        /// <summary>
        /// TargetSizeLevel
        /// </summary>
        [JsonPropertyName("targetSizeLevel")]
        public string TargetSizeLevel { get; set; }

        /// <summary>
        /// AutoZoomEnable
        /// </summary>
        [JsonPropertyName("autoZoomEnable")]
        public string AutoZoomEnable { get; set; }

        /// <summary>
        /// Sensitivity
        /// </summary>
        [JsonPropertyName("sensitivity")]
        public string Sensitivity { get; set; }

        /// <summary>
        /// TrackingEnable
        /// </summary>
        [JsonPropertyName("trackingEnable")]
        public string TrackingEnable { get; set; }
    }

    /// <summary>
    /// Envelope of a capability response; the status code is kept as a string, and ApiInfo stays
    /// null when the "api-info" key is absent from the JSON.
    /// </summary>
    public class AutoTrackGetCapabilityRawValue
    {
        /// <summary>
        /// StatusCode
        /// </summary>
        [JsonPropertyName("status_code")]
        public string StatusCode { get; set; }

        /// <summary>
        /// ApiInfo
        /// </summary>
        [JsonPropertyName("api-info")]
        public AutoTrackGetCapabilityInfo ApiInfo { get; set; }
    }

    /// <summary>
    /// Carries only the "options" object; it is null when that key is missing.
    /// </summary>
    public class AutoTrackGetCapabilityInfo
    {
        /// <summary>
        /// Options
        /// </summary>
        [JsonPropertyName("options")]
        public AutoTrackGetCapabilityOptions Options { get; set; }
    }
}
