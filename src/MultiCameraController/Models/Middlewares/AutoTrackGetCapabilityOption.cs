/*
 * Maps a JSON object's "key" string and "value" string array onto Key and Value when serialized
 * with System.Text.Json.
 */
using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 自動追尾の機能情報の設定項目と、その取り得る値
    /// </summary>
    public class AutoTrackGetCapabilityOption
    {
        [JsonPropertyName("key")]
        public string Key { get; set; }

        [JsonPropertyName("value")]
        public string[] Value { get; set; }
    }
}
