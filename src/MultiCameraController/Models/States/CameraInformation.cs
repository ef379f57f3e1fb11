using System.Collections.Generic;
using static MultiCameraController.Models.States.MetaData;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラ情報
    /// </summary>
    public class CameraInformation
    {
        /// <summary>
        /// パン
        /// </summary>
        public DetectChanged<RangeLimitedInt> Pan { get; set; } = new DetectChanged<RangeLimitedInt>() { Entity = new RangeLimitedInt() { Max = 18000, Min = -18000, Value = 0 } };

        /// <summary>
        /// チルト
        /// </summary>
        public DetectChanged<RangeLimitedInt> Tilt { get; set; } = new DetectChanged<RangeLimitedInt>() { Entity = new RangeLimitedInt() { Max = 18000, Min = -18000, Value = 0 } };

        /// <summary>
        /// ズーム
        /// </summary>
        public DetectChanged<RangeLimitedInt> Zoom { get; set; } = new DetectChanged<RangeLimitedInt>() { Entity = new RangeLimitedInt() { Max = 7000, Min = 1000, Value = 1500 } };

        /// <summary>
        /// プリセット移動中
        /// </summary>
        public DetectChanged<bool> IsPresetMoving { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// プリセット機能が使用できるかどうか
        /// </summary>
        public DetectChanged<bool> CanUseShot { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// プリセット情報
        /// </summary>
        public DetectChanged<PresetShotMinMax> ShotMinMax { get; set; } = new DetectChanged<PresetShotMinMax>() { Entity = new PresetShotMinMax() };

        /// <summary>
        /// プリセット格納値
        /// </summary>
        public DetectChanged<PresetList> PresetList { get; set; } = new DetectChanged<PresetList>() { Entity = new PresetList() };

        /// <summary>
        /// 軌跡情報
        /// </summary>
        public DetectChanged<TraceList> TraceList { get; set; } = new DetectChanged<TraceList>() { Entity = new TraceList() };

        /// <summary>
        /// 軌跡情報が使用できるかどうか
        /// </summary>
        public DetectChanged<bool> CanUseTrace { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// TALLYランプ状態
        /// </summary>
        public DetectChanged<TallyLampState> TallyLampMode { get; set; } = new DetectChanged<TallyLampState>() { Entity = TallyLampState.Preview };

        /// <summary>
        /// TALLYランプ点灯状態
        /// </summary>
        public DetectChanged<bool> TallyLamp { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// フォーカス
        /// </summary>
        public DetectChanged<Focus> Focus { get; set; } = new DetectChanged<Focus>() { Entity = new Focus() };

        /// <summary>
        /// フォーカス枠
        /// </summary>
        public DetectChanged<FocusFrame> FocusFrame { get; set; } = new DetectChanged<FocusFrame>() { Entity = new FocusFrame() };

        /// <summary>
        /// フォーカス枠として設定できる値のリスト
        /// </summary>
        public DetectChanged<List<FocusFrameType>> FocusFrameList { get; set; } = new DetectChanged<List<FocusFrameType>>() { Entity = new List<FocusFrameType>() };

        /// <summary>
        /// フォーカス枠が使用できるかどうか
        /// </summary>
        public DetectChanged<bool> CanUseFocusFrame { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// アイリス
        /// </summary>
        public DetectChanged<SelectableInt> Iris { get; set; } = new DetectChanged<SelectableInt>() { Entity = new SelectableInt() };

        /// <summary>
        /// シャッター速度
        /// </summary>
        public DetectChanged<SelectableInt> ShutterSpeed { get; set; } = new DetectChanged<SelectableInt>() { Entity = new SelectableInt() };

        /// <summary>
        /// ゲイン
        /// </summary>
        public DetectChanged<RangeLimitedInt> Gain { get; set; } = new DetectChanged<RangeLimitedInt>() { Entity = new RangeLimitedInt() };

        /// <summary>
        /// ホワイトバランス
        /// </summary>
        public DetectChanged<WhiteBalance> WhiteBalance { get; set; } = new DetectChanged<WhiteBalance>() { Entity = new WhiteBalance() };

        /// <summary>
        /// スタンバイ状態
        /// </summary>
        public DetectChanged<Standby.Status> Standby { get; set; } = new DetectChanged<Standby.Status>() { Entity = MultiCameraController.Models.States.Standby.Status.Idle };

        /// <summary>
        /// スタンバイ設定が使用できるかどうか
        /// </summary>
        public DetectChanged<bool> CanUseStandby { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 露出モード
        /// </summary>
        public DetectChanged<Exposure> Exposure { get; set; } = new DetectChanged<Exposure>() { Entity = new Exposure() };

        /// <summary>
        /// 自動追いかけフォーカス状態
        /// </summary>
        public DetectChanged<bool> IsFocusTracking { get; set; } = new DetectChanged<bool>();

        /// <summary>
        /// 生の値の領域
        /// </summary>
        public Dictionary<string, DetectChanged<string>> RawValues { get; set; } = new Dictionary<string, DetectChanged<string>>();

        /// <summary>
        /// NDフィルター値
        /// </summary>
        public DetectChanged<int> EnhancedNdFilterValue { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// NDフィルター値機能が使用出来るか？
        /// </summary>
        public DetectChanged<bool> CanUseEnhancedNdFilter { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 赤外線モード
        /// </summary>
        public DetectChanged<InfraredState> InfraredMode { get; set; } = new DetectChanged<InfraredState>() { Entity = InfraredState.Off };

        /// <summary>
        /// 赤外線機能が使用できるかどうか
        /// </summary>
        public DetectChanged<bool> CanUseInfrared { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ワイパー
        /// </summary>
        public DetectChanged<bool> CanUseWiper { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 画質調整
        /// </summary>
        public DetectChanged<ImageDetail> ImageDetail { get; set; } = new DetectChanged<ImageDetail>() { Entity = new ImageDetail() };

        /// <summary>
        /// WBカラーマトリックス
        /// </summary>
        public DetectChanged<WBColorMatrix> WBColorMatrix { get; set; } = new DetectChanged<WBColorMatrix>() { Entity = new WBColorMatrix() };

        /// <summary>
        /// クリックセンタリング操作が使用出来るか？
        /// </summary>
        public DetectChanged<bool> CanUseClickCentering { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// OSD メニュー
        /// </summary>
        public DetectChanged<OSD> OSDMenu { get; set; } = new DetectChanged<OSD>() { Entity = new OSD() };

        /// <summary>
        /// OSD メニュー操作ボタンが使用出来るか？
        /// </summary>
        public DetectChanged<bool> CanUseOSDMenu { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// メディア記録機能が使用出来るか？
        /// </summary>
        public DetectChanged<bool> CanUseMediaRecording { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// メディア記録
        /// </summary>
        public DetectChanged<MediaRecord> MediaRecording { get; set; } = new DetectChanged<MediaRecord>() { Entity = new MediaRecord() };

        /// <summary>
        /// ワンショットAF
        /// </summary>
        public DetectChanged<bool> CanUseOneShotAF { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// パン・チルト操作
        /// </summary>
        public DetectChanged<bool> CanUsePTControl { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ズーム操作
        /// </summary>
        public DetectChanged<bool> CanUseZoomControl { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// パンスライダー操作
        /// </summary>
        public DetectChanged<bool> CanUsePanSlider { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// チルトスライダー操作
        /// </summary>
        public DetectChanged<bool> CanUseTiltSlider { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ズームスライダー操作
        /// </summary>
        public DetectChanged<bool> CanUseZoomSlider { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// プリセットスピード移動
        /// </summary>
        public DetectChanged<bool> CanUsePresetSpeedShot { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// プリセットタイム移動
        /// </summary>
        public DetectChanged<bool> CanUsePresetTimeShot { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// プリセットパンチルトスピード
        /// </summary>
        public DetectChanged<bool> CanUsePresetPTSpeed { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// クリアスキャン設定
        /// </summary>
        public DetectChanged<bool> CanUseClearScanShift { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ホワイトバランスCC
        /// </summary>
        public DetectChanged<bool> CanUseWhiteBalanceCC { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// カスタムピクチャー
        /// </summary>
        public DetectChanged<CustomPicture> CustomPicture { get; set; } = new DetectChanged<CustomPicture>() { Entity = new CustomPicture() };

        /// <summary>
        /// カスタムピクチャーが使用出来るか？
        /// </summary>
        public DetectChanged<bool> CanUseCustomPicture { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// カレントガンマ取得
        /// </summary>
        public DetectChanged<Gamma> CurrentGamma { get; set; } = new DetectChanged<Gamma>() { Entity = Gamma.None };

        /// <summary>
        /// カレントカラースペース取得
        /// </summary>
        public DetectChanged<ColorSpace> CurrentColorSpace { get; set; } = new DetectChanged<ColorSpace>() { Entity = ColorSpace.None };

        /// <summary>
        /// ルックファイル 使用中
        /// </summary>
        public DetectChanged<bool> IsUsingLookFile { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// アサインボタン
        /// </summary>
        public DetectChanged<AssignButton> AssignButton { get; set; } = new DetectChanged<AssignButton>() { Entity = new AssignButton() };

        /// <summary>
        /// AWBロック
        /// </summary>
        public DetectChanged<bool> CanUseAWBLock { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 出力先データ
        /// </summary>
        public DetectChanged<Dictionary<int, OutputDestination>> OutputDestinationList { get; set; } = new DetectChanged<Dictionary<int, OutputDestination>>() { Entity = new Dictionary<int, OutputDestination>() };

        /// <summary>
        /// 出力情報
        /// </summary>
        public DetectChanged<Dictionary<int, OutputInformation>> OutputInformationList { get; set; } = new DetectChanged<Dictionary<int, OutputInformation>>() { Entity = new Dictionary<int, OutputInformation>() };

        /// <summary>
        /// LUT 使用中　Key=番号
        /// </summary>
        public DetectChanged<Dictionary<int, bool>> OutputIsUsingLutList { get; set; } = new DetectChanged<Dictionary<int, bool>>() { Entity = new Dictionary<int, bool>() };

        /// <summary>
        /// ViewAssist 使用中　Key=番号
        /// </summary>
        public DetectChanged<Dictionary<int, bool>> OutputIsUsingViewAssistList { get; set; } = new DetectChanged<Dictionary<int, bool>>() { Entity = new Dictionary<int, bool>() };

        /// <summary>
        /// レコーダー情報
        /// </summary>
        public DetectChanged<Dictionary<int, MediaRecordInformation>> MediaRecordInformationList { get; set; } = new DetectChanged<Dictionary<int, MediaRecordInformation>>() { Entity = new Dictionary<int, MediaRecordInformation>() };

        /// <summary>
        /// 記録開始/終了状態
        /// </summary>
        public DetectChanged<MediaRecordingStatus> RecordingStatus { get; set; } = new DetectChanged<MediaRecordingStatus>() { Entity = MediaRecordingStatus.Idle };

        /// <summary>
        /// 連続記録状態
        /// </summary>
        public DetectChanged<MediaRecordingContinuousStatus> RecordingContinuousStatus { get; set; } = new DetectChanged<MediaRecordingContinuousStatus>() { Entity = MediaRecordingContinuousStatus.Idle };

        /// <summary>
        /// 記録モード
        /// </summary>
        public DetectChanged<MediaRecordingMode> RecordingMode { get; set; } = new DetectChanged<MediaRecordingMode>() { Entity = MediaRecordingMode.Normal };

        /// <summary>
        /// 記録コマンド
        /// </summary>
        public DetectChanged<MediaRecordingCommand> RecordingCommand { get; set; } = new DetectChanged<MediaRecordingCommand>() { Entity = MediaRecordingCommand.Off };

        /// <summary>
        /// メインスロット
        /// </summary>
        public DetectChanged<int> MediaRecordingMain { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// プロキシの設定
        /// </summary>
        public DetectChanged<MediaRecordingFunctionProxy> RecordingFunctionProxy { get; set; } = new DetectChanged<MediaRecordingFunctionProxy>() { Entity = MediaRecordingFunctionProxy.Off };

        /// <summary>
        /// サブファイルの設定
        /// </summary>
        public DetectChanged<MediaRecordingFunctionSub> RecordingFunctionSub { get; set; } = new DetectChanged<MediaRecordingFunctionSub>() { Entity = MediaRecordingFunctionSub.Off };

        /// <summary>
        /// オーディオファイルの設定
        /// </summary>
        public DetectChanged<MediaRecordingFunctionAudio> RecordingFunctionAudio { get; set; } = new DetectChanged<MediaRecordingFunctionAudio>() { Entity = MediaRecordingFunctionAudio.Off };

        /// <summary>
        /// チャンク記録の設定
        /// </summary>
        public DetectChanged<MediaRecordingFunctionChunk> RecordingFunctionChunk { get; set; } = new DetectChanged<MediaRecordingFunctionChunk>() { Entity = MediaRecordingFunctionChunk.Off };

        /// <summary>
        /// メディア記録機能（コマンド） 使用出来るか？
        /// </summary>
        public DetectChanged<bool> CanUseMediaRecordingCommand { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// フォーカスガイド機能のOn/Off操作ボタンが使用出来るか？
        /// </summary>
        public DetectChanged<bool> CanUseFocusGuideOnOff { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// アシスト フォーカスガイドのOn/Off操作ボタンが使用出来るか？
        /// </summary>
        public DetectChanged<bool> CanUseAssistFocusGuideOnOff { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// Cameraの種別
        /// </summary>
        public DetectChanged<CameraSeries> CameraType { get; set; } = new DetectChanged<CameraSeries>() { Entity = CameraSeries.IpStreaming };

        /// <summary>
        /// レンズが装着されているかどうか
        /// </summary>
        /// <remarks>
        /// 初期状態は装着されている扱い
        /// </remarks>
        public DetectChanged<bool> IsMountingLens { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// 装着されているレンズの名前
        /// </summary>
        public DetectChanged<string> LensName { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// フォーカススイッチのON/OFF状態
        /// </summary>
        public DetectChanged<LensFocusSwitch> LensFocusSwitchStatus { get; set; } = new DetectChanged<LensFocusSwitch>() { Entity = LensFocusSwitch.None };

        /// <summary>
        /// アイリススイッチのON/OFF状態
        /// </summary>
        public DetectChanged<LensIrisSwitch> LensIrisSwitchStatus { get; set; } = new DetectChanged<LensIrisSwitch>() { Entity = LensIrisSwitch.None };

        /// <summary>
        /// ズームスイッチのON/OFF状態
        /// </summary>
        public DetectChanged<LensZoomSwitch> LensZoomSwitchStatus { get; set; } = new DetectChanged<LensZoomSwitch>() { Entity = LensZoomSwitch.None };

        /// <summary>
        /// フォーカス検出モード
        /// </summary>
        public DetectChanged<FocusDetectState> FocusDetect { get; set; } = new DetectChanged<FocusDetectState>() { Entity = FocusDetectState.Off };

        /// <summary>
        /// 設定切り替え可能値
        /// </summary>
        public DetectChanged<List<FocusDetectState>> FocusDetectList { get; set; } = new DetectChanged<List<FocusDetectState>>() { Entity = new List<FocusDetectState>() };

        /// <summary>
        /// 顔追従フォーカス・AE調整
        /// </summary>
        public DetectChanged<FocusDetectFaceaeState> FocusDetectFaceae { get; set; } = new DetectChanged<FocusDetectFaceaeState>() { Entity = FocusDetectFaceaeState.Off };

        /// <summary>
        /// 顔追従フォーカス・AE調整を使用出来るか
        /// </summary>
        public DetectChanged<bool> CanUseFocusDetectFaceae { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// アイフォーカス
        /// </summary>
        public DetectChanged<FocusDetectEyeState> FocusDetectEye { get; set; } = new DetectChanged<FocusDetectEyeState>() { Entity = FocusDetectEyeState.Off };

        /// <summary>
        /// アイフォーカスを使用出来るか
        /// </summary>
        public DetectChanged<bool> CanUseFocusDetectEye { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// フォーカス枠を使用出来るか
        /// </summary>
        public DetectChanged<bool> CanUseFocusTarget { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// オートフォーカスロック
        /// </summary>
        public DetectChanged<AutoFocusLockState> AutoFocusLock { get; set; } = new DetectChanged<AutoFocusLockState>() { Entity = AutoFocusLockState.Off };

        /// <summary>
        /// オートフォーカスロックを使用出来るか
        /// </summary>
        public DetectChanged<bool> CanUseAutoFocusLock { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// Crop機能が使用出来るか
        /// </summary>
        public DetectChanged<bool> CanUseCrop { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 切り出し（Crop）情報
        /// </summary>
        public DetectChanged<Dictionary<int, Crop>> CropList { get; set; } = new DetectChanged<Dictionary<int, Crop>>() { Entity = new Dictionary<int, Crop>() };

        /// <summary>
        /// 現在の切り出し位置情報
        /// </summary>
        public DetectChanged<Dictionary<int, OutputSourceCrop>> CurrentOutputSourceCropList { get; set; } = new DetectChanged<Dictionary<int, OutputSourceCrop>>() { Entity = new Dictionary<int, OutputSourceCrop>() };

        /// <summary>
        /// 切り出し枠のリスト
        /// </summary>
        public DetectChanged<Dictionary<int, List<OutputSourceCrop>>> OutputSourceCropSelectableItemsList { get; set; } = new DetectChanged<Dictionary<int, List<OutputSourceCrop>>>() { Entity = new Dictionary<int, List<OutputSourceCrop>>() };

        /// <summary>
        /// 設定保存機能が使用出来ない場合はFalse
        /// </summary>
        public DetectChanged<bool> CanUseSaveSetting { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 設定保存状態
        /// </summary>
        public DetectChanged<SystemStatus> CurrentSystemStatus { get; set; } = new DetectChanged<SystemStatus>() { Entity = SystemStatus.None };

        /// <summary>
        /// 設定保存結果
        /// </summary>
        public DetectChanged<ResultSave> CurrentResultSave { get; set; } = new DetectChanged<ResultSave>() { Entity = ResultSave.None };

        /// <summary>
        /// カラーバー
        /// </summary>
        public DetectChanged<bool> ColorbarMode { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// プリセットサムネイル操作は可能
        /// </summary>
        public DetectChanged<bool> CanUsePresetThumbnail { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 軌跡サムネイル操作は可能
        /// </summary>
        public DetectChanged<bool> CanUseTraceThumbnail { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// プリセットフリーズ制御状態
        /// </summary>
        public DetectChanged<PresetFreezeStatus> PresetFreezeState { get; set; } = new DetectChanged<PresetFreezeStatus>() { Entity = PresetFreezeStatus.UnSupport };

        /// <summary>
        /// 最大ズーム速度
        /// </summary>
        public DetectChanged<int> MaxZoomSpeed { get; set; } = new DetectChanged<int>() { Entity = 23 };


        /// <summary>
        /// ハードウェア情報
        /// </summary>
        public DetectChanged<string> HardwareName { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// ファームウェア情報
        /// </summary>
        public DetectChanged<string> FirmwareVersion { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// 電源の供給情報
        /// </summary>
        public DetectChanged<string> PowerSource { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// 電源電圧情報
        /// </summary>
        public DetectChanged<string> PowerVolt { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// 推定撮影時間(分)
        /// </summary>
        public DetectChanged<string> PowerMinute { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// パーセント(0-100)表示
        /// </summary>
        public DetectChanged<string> PowerPercent { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// 電源状態の情報
        /// </summary>
        public DetectChanged<PowerCondition> PowerCondition { get; set; } = new DetectChanged<PowerCondition>() { Entity = MultiCameraController.Models.States.PowerCondition.None };

        /// <summary>
        /// BaseIso Index
        /// </summary>
        public DetectChanged<string> BaseIsoValue { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// ベースISO値リスト
        /// </summary>
        public DetectChanged<List<string>> BaseIsoList { get; set; } = new DetectChanged<List<string>>() { Entity = new List<string>() };

        /// <summary>
        /// オーディオレベル情報
        /// </summary>
        public DetectChanged<string> AudioLevelInfo { get; set; } = new DetectChanged<string>() { Entity = string.Empty };

        /// <summary>
        /// オーディオレベル情報 Ch1
        /// </summary>
        public DetectChanged<int> AudioLevelCh1 { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// オーディオレベル情報 Ch2
        /// </summary>
        public DetectChanged<int> AudioLevelCh2 { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// オーディオレベル情報 Ch3
        /// </summary>
        public DetectChanged<int> AudioLevelCh3 { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// オーディオレベル情報 Ch4
        /// </summary>
        public DetectChanged<int> AudioLevelCh4 { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// オーディオレベル情報 Ch1 Peak表示
        /// </summary>
        public DetectChanged<int> AudioLevelCh1Peak { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// オーディオレベル情報 Ch2 Peak表示
        /// </summary>
        public DetectChanged<int> AudioLevelCh2Peak { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// オーディオレベル情報 Ch3 Peak表示
        /// </summary>
        public DetectChanged<int> AudioLevelCh3Peak { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// オーディオレベル情報 Ch4 Peak表示
        /// </summary>
        public DetectChanged<int> AudioLevelCh4Peak { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// ホワイトレベル100%モード
        /// </summary>
        public DetectChanged<WhiteLevel100Mode> WhiteLevel100 { get; set; } = new DetectChanged<WhiteLevel100Mode>() { Entity = WhiteLevel100Mode.Off };
    }
}
