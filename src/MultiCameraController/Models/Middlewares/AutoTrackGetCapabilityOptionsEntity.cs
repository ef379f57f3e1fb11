/*
 * Deserializes, through System.Text.Json, a JSON object with three named keys into three arrays of
 * AutoTrackGetCapabilityOption.
 */
using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoTrackGetCapabilityOptions
    {
        /// <summary>
        /// Keys absent from the JSON leave their array null.
        /// </summary>
        [JsonPropertyName("update_config.cgi")]
        public AutoTrackGetCapabilityOption[] Config { get; set; }

        [JsonPropertyName("update_setting_set.cgi")]
        public AutoTrackGetCapabilityOption[] SettingSet { get; set; }

        [JsonPropertyName("ui_control")]
        public AutoTrackGetCapabilityOption[] UiControl { get; set; }
    }
}
