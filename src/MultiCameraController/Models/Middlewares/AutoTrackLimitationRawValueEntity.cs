/*
 * Holds a status reply deserialized by System.Text.Json, keeping the status code and last update
 * time as raw strings for callers to parse.
 */
using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoTrackLimitationRawValue
    {
        /// <summary>
        /// 操作結果
        /// OK(0)/NG (-1)
        /// </summary>
        [JsonPropertyName("status_code")]
        public string StatusCode { get; set; }

        /// <summary>
        /// ステータス取得時の最終更新時間
        /// </summary>
        [JsonPropertyName("lastUpdateTime")]
        public string LastUpdateTime { get; set; }
    }
}
