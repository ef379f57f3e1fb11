using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// オートトラック設定設定整合判定エラー rawValue
    /// </summary>
    public class AutoTrackValidateConfigRawValue
    {
        /// <summary>エラー番号 default -1</summary>
        [JsonPropertyName("error_num")]
        public int ErrorNum { get; set; } = -1;
    }
}
