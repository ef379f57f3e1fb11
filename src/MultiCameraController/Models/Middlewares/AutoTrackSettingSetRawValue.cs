using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// オートトラック設定セット rawValue
    /// </summary>
    public class AutoTrackSettingSetRawValue
    {
        /// <summary>設定セット番号</summary>
        [JsonPropertyName("setNo")]
        public string? CurrentSetNo { get; set; }

        /// <summary>設定セット一覧</summary>
        [JsonPropertyName("settingSetList")]
        public AutoTrackSettingSetList[]? SettingSetList { get; set; }
    }

    /// <summary>
    /// オートトラック設定セット 設定セット一覧
    /// </summary>
    public class AutoTrackSettingSetList
    {
        /// <summary>設定セット番号</summary>
        [JsonPropertyName("setNo")]
        public string? SetNo { get; set; }

        /// <summary>設定セット名称</summary>
        [JsonPropertyName("setName")]
        public string? SetName { get; set; }
    }
}
