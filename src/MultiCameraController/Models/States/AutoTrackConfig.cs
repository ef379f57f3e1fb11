using static MultiCameraController.Models.States.MetaData;
using System.Collections.Generic;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// オートトラック設定
    /// </summary>
    public class AutoTrackConfig
    {
        /// <summary>
        /// オートトラック実行
        /// </summary>
        public DetectChanged<bool> IsExecuteAutoTrack { get; set; } = new DetectChanged<bool>();

        /// <summary>
        /// ターゲット位置
        /// </summary>
        public DetectChanged<AutoTrackTargetPosition> TargetPosition { get; set; } = new DetectChanged<AutoTrackTargetPosition>() { Entity = new AutoTrackTargetPosition() };

        /// <summary>
        /// ターゲット位置 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitTargetPosition { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ズーム制御 有効
        /// </summary>
        public DetectChanged<bool> ZoomControlEnable { get; set; } = new DetectChanged<bool>();

        /// <summary>
        /// ズーム制御 有効 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitZoomControlEnable { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ターゲットサイズ水準
        /// </summary>
        public DetectChanged<int> TargetSizeLevel { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// ターゲットサイズ水準 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitTargetSizeLevel { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ターゲットサイズ水準 固定値
        /// </summary>
        public DetectChanged<bool> IsFixedValueTargetSizeLevel { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// オートズーム 有効
        /// </summary>
        public DetectChanged<bool> AutoZoomEnable { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// オートズーム 有効 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitAutoZoomEnable { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 追尾感度
        /// </summary>
        public DetectChanged<int> Sensitivity { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// 追尾感度 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitSensitivity { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 追尾感度 固定値
        /// </summary>
        public DetectChanged<bool> IsFixedValueSensitivity { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// シルエット表示 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitSilhouetteDisplay { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 追尾 許可
        /// </summary>
        public DetectChanged<bool> TrackingEnable { get; set; } = new DetectChanged<bool>();

        /// <summary>
        /// バリデートエラー操作数
        /// </summary>
        public DetectChanged<int> ValidateErrorCount { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// 現在の設定セット番号
        /// </summary>
        public DetectChanged<int> CurrentSettingSetNo { get; set; } = new DetectChanged<int>();

        /// <summary>
        /// 設定セットリスト
        /// </summary>
        public DetectChanged<Dictionary<int, string>> SettingSetList { get; set; } = new DetectChanged<Dictionary<int, string>>() { Entity = new Dictionary<int, string>() };

        /// <summary>
        /// 設定セット 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitSettingSet { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 設定セット 固定値
        /// </summary>
        public DetectChanged<bool> IsFixedSettingSet { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// Unlike SettingSetList, which starts as an empty dictionary, this list starts filled with
        /// the five strings "1" to "5". Code that reads it before any update still gets five
        /// entries. Nothing in this class keeps the two lists in step. Each instance gets its own
        /// array, but the public setter can swap the whole array at any time.
        /// </summary>
        public DetectChanged<string[]> CurrentSettingSetList { get; set; } = new DetectChanged<string[]>() { Entity = new string[] { "1", "2", "3", "4", "5" } };
        /// <summary>
        /// Unlike the 制限値 flags next to it, this flag is created without setting Entity. It starts
        /// at whatever DetectChanged&lt;bool&gt; gives by default.
        /// </summary>
        public DetectChanged<bool> IsGetCapabilitySupportCamera { get; set; } = new DetectChanged<bool>();

        /// <summary>
        /// 自動追尾選択 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitSelectAutoTracking { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// シルエット表示操作 制限値
        /// </summary>
        public DetectChanged<bool> IsLimitControlSilhouette { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 制限値 最終更新時間
        /// </summary>
        public DetectChanged<string> LastUpdateTimeOfLimit { get; set; } = new DetectChanged<string>() { Entity = string.Empty };
    }
}
