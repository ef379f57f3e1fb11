namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラ操作エリアの表示状態
    /// </summary>
    public class CameraOperationVisibility
    {
        /// <summary>
        /// パン・チルト・ズーム
        /// </summary>
        public bool IsPtzfOperationVisible { get; set; } = true;

        /// <summary>
        /// プリセット
        /// </summary>
        public bool IsPresetOperationVisible { get; set; } = true;

        /// <summary>
        /// 露出
        /// </summary>
        public bool IsExposureOperationVisible { get; set; } = true;

        /// <summary>
        /// ホワイトバランス
        /// </summary>
        public bool IsWhiteBalanceOperationVisible { get; set; } = true;

        /// <summary>
        /// 軌跡
        /// </summary>
        public bool IsTraceOperationVisible { get; set; } = true;

        /// <summary>
        /// カスタムエリア
        /// </summary>
        public bool IsCustomPictureOperationVisible { get; set; } = true;

        /// <summary>
        /// ホワイトバランス詳細
        /// </summary>
        public bool IsWhiteBalanceDetailOperationVisible { get; set; } = true;

        /// <summary>
        /// 画質調整
        /// </summary>
        public bool IsImageDetailOperationVisible { get; set; } = true;

        /// <summary>
        /// 露出詳細
        /// </summary>
        public bool IsExposureDetailOperationVisible { get; set; } = true;

        /// <summary>
        /// その他機能エリア
        /// </summary>
        public bool IsOtherFunctionOperationVisible { get; set; } = true;

        /// <summary>
        /// OSDメニュー
        /// </summary>
        public bool IsOSDMenuOperationVisible { get; set; } = true;

        /// <summary>
        /// メディア記録
        /// </summary>
        public bool IsMediaRecordingOperationVisible { get; set; } = true;

        /// <summary>
        /// アサインボタン
        /// </summary>
        public bool IsAssignButtonOperationVisible { get; set; } = true;

        /// <summary>
        /// フォーカス
        /// </summary>
        public bool IsFocusOperationVisible { get; set; } = true;

        /// <summary>
        /// 切り出し枠
        /// </summary>
        public bool IsCropOperationVisible { get; set; } = true;

        /// <summary>
        /// パン・チルト・ズームアドオン
        /// </summary>
        public bool IsAddonPtzfOperationVisible { get; set; } = true;

        /// <summary>
        /// オートトラッキングアドオン
        /// </summary>
        public bool IsAutoTrackingAppOperationVisible { get; set; } = true;

        /// <summary>
        /// 切り出し枠アドオン
        /// </summary>
        public bool IsAddonCropOperationVisible { get; set; } = true;

        /// <summary>
        /// オートループアドオン
        /// </summary>
        public bool IsAutoLoopAppOperationVisible { get; set; } = true;
    }
}
