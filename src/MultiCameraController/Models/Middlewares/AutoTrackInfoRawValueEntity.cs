using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// Every field is a string, including the status code and the detection count, so callers
    /// compare or parse text. TrackingInfo, DetectionInfo and Result are left null when the
    /// response omits those keys, so check them before reading nested values.
    /// </summary>
    public class AutoTrackInfoRawValue
    {
        /// <summary>
        /// 操作結果
        /// OK(0)/NG (-1)
        /// </summary>
        [JsonPropertyName("status_code")]
        public string StatusCode { get; set; }

        /// <summary>
        /// 追尾情報
        /// </summary>
        [JsonPropertyName("tracking_info")]
        public TrackingInfo TrackingInfo { get; set; }

        /// <summary>
        /// 顔検知情報
        /// </summary>
        [JsonPropertyName("detection_info")]
        public DetectionInfo DetectionInfo { get; set; }
    }

    /// <summary>
    /// 追尾情報
    /// </summary>
    public class TrackingInfo
    {
        /// <summary>
        /// 追尾状態
        /// Idle/Detecting/Tracking/Error
        /// </summary>
        [JsonPropertyName("track_status")]
        public string TrackStatus { get; set; }

        /// <summary>
        /// 追尾結果
        /// Searching/Found/Moving/Too large/Occluded/Unclear/Reached the limit/target_loss
        /// </summary>
        [JsonPropertyName("track_result")]
        public string TrackResult { get; set; }

        /// <summary>
        /// ターゲット情報
        /// </summary>
        [JsonPropertyName("target_info")]
        public TargetInfo TargetInfo { get; set; }
    }

    /// <summary>
    /// 顔検知情報
    /// </summary>
    public class DetectionInfo
    {
        /// <summary>
        /// 検知有効状態
        /// ENABLE/DISABLE
        /// </summary>
        [JsonPropertyName("detection_enable")]
        public string DetectionEnable { get; set; }

        /// <summary>
        /// 検知無効の原因
        /// STOP/PAN/TILT/ZOOM/FOCUS/PANTILT
        /// </summary>
        [JsonPropertyName("detection_disable_cause")]
        public string DetectionEnableCause { get; set; }

        /// <summary>
        /// 検知数
        /// </summary>
        [JsonPropertyName("detection_num")]
        public string DetectionNum { get; set; }

        /// <summary>
        /// 枠情報
        /// </summary>
        [JsonPropertyName("result")]
        public DetectionRect[] Result { get; set; }
    }

    /// <summary>
    /// All four values arrive as strings and must be parsed before any arithmetic. The documented
    /// ranges mix notation: X and Y run up to 0x07F0 (2032), while Width and Height run from
    /// decimal 32 up to 0x07F8 (2040).
    /// </summary>
    public class TrackRect
    {
        /// <summary>
        /// 枠の左端座標
        /// 0x0000~0x07F0 (固定サイズ16分割での座標)
        /// </summary>
        [JsonPropertyName("x")]
        public string X { get; set; }

        /// <summary>
        /// 枠の上端座標
        /// 0x0000~0x07F0 (固定サイズ16分割での座標)
        /// </summary>
        [JsonPropertyName("y")]
        public string Y { get; set; }

        /// <summary>
        /// 枠の幅
        /// 32d~0x07F8 (固定サイズ16分割での座標)
        /// </summary>
        [JsonPropertyName("w")]
        public string Width { get; set; }

        /// <summary>
        /// 枠の高さ
        /// 32d~0x07F8 (固定サイズ16分割での座標)
        /// </summary>
        [JsonPropertyName("h")]
        public string Height { get; set; }
    }

    /// <summary>
    /// 枠情報
    /// </summary>
    public class DetectionRect
    {
        /// <summary>
        /// 付与ID
        /// (0x0000～0xFFFF)
        /// </summary>
        [JsonPropertyName("tracking_id")]
        public string Id { get; set; }

        /// <summary>
        /// 枠情報
        /// </summary>
        [JsonPropertyName("pos")]
        public TrackRect Pos { get; set; }
    }
}
