using MultiCameraController.ViewModels;
using System.Collections.Generic;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// アプリケーション全体の状態
    /// </summary>
    public class ApplicationState
    {
        /// <summary>
        /// カメラリスト
        /// </summary>
        public DetectChanged<List<Camera>> CameraList { get; set; } = new DetectChanged<List<Camera>>() { Entity = new List<Camera>() };

        /// <summary>
        /// グループリスト(ファイルがない時に復元されるのと同じく、選択された全カメラのグループ)
        /// </summary>
        public DetectChanged<List<Group>> GroupList { get; set; } = new DetectChanged<List<Group>>() { Entity = new List<Group>() { new Group() { GroupId = Group.AllGroupId, IsSelected = true } } };

        /// <summary>
        /// カメラ管理リストの並び順
        /// </summary>
        public DetectChanged<ListSortInfomation> CameraManagementListSort { get; set; } = new DetectChanged<ListSortInfomation>() { Entity = new ListSortInfomation() };

        /// <summary>
        /// パン/チルトの速度
        /// </summary>
        public DetectChanged<int> PtSpeed { get; set; } = new DetectChanged<int>() { Entity = 3 };

        /// <summary>
        /// ズーム速度の割合
        /// </summary>
        public DetectChanged<double> ZSpeedPercentage { get; set; } = new DetectChanged<double>() { Entity = 1.0 };

        /// <summary>
        /// プリセットショットの指定方法
        /// </summary>
        public DetectChanged<PresetShotMode> ShotMode { get; set; } = new DetectChanged<PresetShotMode>() { Entity = PresetShotMode.Speed };

        /// <summary>
        /// プリセットショットの時間
        /// </summary>
        public DetectChanged<int> ShotTime { get; set; } = new DetectChanged<int>() { Entity = 2000 };

        /// <summary>
        /// プリセットショットの速度
        /// </summary>
        public DetectChanged<int> ShotSpeed { get; set; } = new DetectChanged<int>() { Entity = 100 };

        /// <summary>
        /// プリセットの速度指定の有無
        /// </summary>
        public DetectChanged<PresetActive> SpeedMode { get; set; } = new DetectChanged<PresetActive>() { Entity = PresetActive.On };

        /// <summary>
        /// ボタン操作のパン方向が正方向か
        /// </summary>
        public DetectChanged<bool> IsButtonPanDirectionForward { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// ボタン操作のチルト方向が正方向か
        /// </summary>
        public DetectChanged<bool> IsButtonTiltDirectionForward { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// ジョイスティックのパン方向が正方向か
        /// </summary>
        public DetectChanged<bool> IsJoystickPanDirectionForward { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// ジョイスティックのチルト方向が正方向か
        /// </summary>
        public DetectChanged<bool> IsJoystickTiltDirectionForward { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// ジョイスティックのズーム方向が正方向か
        /// </summary>
        public DetectChanged<bool> IsJoystickZoomDirectionForward { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// ジョイスティックのPTZ速度方向が正方向か
        /// </summary>
        public DetectChanged<bool> IsJoystickPtzSpeedDirectionForward { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// ユーザープロファイルが復元済みか
        /// </summary>
        public DetectChanged<bool> IsUserProfileRestored { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// 映像のレイアウト
        /// </summary>
        public DetectChanged<ImageDisplayType> DisplayType { get; set; } = new DetectChanged<ImageDisplayType>() { Entity = ImageDisplayType.D2x2 };

        /// <summary>
        /// 全画面表示か
        /// </summary>
        public DetectChanged<bool> IsFullScreen { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// グループの連番
        /// </summary>
        public DetectChanged<int> GroupId { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// ユーザー設定の連番
        /// </summary>
        public DetectChanged<int> UserConfigId { get; set; } = new DetectChanged<int>() { Entity = 0 };

        /// <summary>
        /// プリセットのページ番号
        /// </summary>
        public DetectChanged<int> PresetPageNumber { get; set; } = new DetectChanged<int>() { Entity = 1 };

        /// <summary>
        /// メッセージ
        /// </summary>
        public DetectChanged<Message> Message { get; set; } = new DetectChanged<Message>() { Entity = new Message() };

        /// <summary>
        /// キーアサインリスト
        /// </summary>
        public DetectChanged<List<FunctionKeyAssignment>> FunctionKeyAssignmentList { get; set; } = new DetectChanged<List<FunctionKeyAssignment>>() { Entity = FunctionKeyAssignment.CreateInitialAssignments().ToList() };

        /// <summary>
        /// ジョイスティックのキーアサインリスト
        /// </summary>
        public DetectChanged<List<FunctionJoystickKeyAssignment>> FunctionJoystickKeyAssignmentList { get; set; } = new DetectChanged<List<FunctionJoystickKeyAssignment>>() { Entity = FunctionJoystickKeyAssignment.CreateInitialAssignments().ToList() };

        /// <summary>
        /// ジョイスティックのカスタムキーアサインリスト
        /// </summary>
        public DetectChanged<List<FunctionJoystickKeyAssignmentCustom>> FunctionJoystickKeyAssignmentCustomList { get; set; } = new DetectChanged<List<FunctionJoystickKeyAssignmentCustom>>() { Entity = JoystickKeyAssignmentDeviceTypeSetting.CustomDeviceTypeList.Select(d => new FunctionJoystickKeyAssignmentCustom { DeviceType = d, JoystickKeyAssignmentList = FunctionJoystickKeyAssignment.CreateInitialAssignments().ToList() }).ToList() };

        /// <summary>
        /// カメラ操作パネルの表示状態
        /// </summary>
        public DetectChanged<CameraOperationVisibility> CameraOperationVisibility { get; set; } = new DetectChanged<CameraOperationVisibility>() { Entity = new CameraOperationVisibility() };

        /// <summary>
        /// 選択中のカメラ操作タブ
        /// </summary>
        public DetectChanged<CameraOperationTab> CameraOperationTabSelected { get; set; } = new DetectChanged<CameraOperationTab>() { Entity = CameraOperationTab.PTZF };

        /// <summary>
        /// エクスポートに成功したか
        /// </summary>
        public DetectChanged<bool> DoesExportSuccess { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// インポート設定
        /// </summary>
        public DetectChanged<ImportConfig> ImportConfig { get; set; } = new DetectChanged<ImportConfig>() { Entity = new ImportConfig() };

        /// <summary>
        /// カメラリストエリアの表示状態
        /// </summary>
        public DetectChanged<bool> CameraListAreaVisibility { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// カメラ操作エリアの表示状態
        /// </summary>
        public DetectChanged<bool> CameraOperationAreaVisibility { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// PTZの操作状態
        /// </summary>
        public DetectChanged<PtzControlStatus> PtzControlStatus { get; set; } = new DetectChanged<PtzControlStatus>() { Entity = new PtzControlStatus() };

        /// <summary>
        /// トレース設定ダイアログを開いているか
        /// </summary>
        public DetectChanged<bool> IsTraceConfigDialogOpening { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// トレース設定ダイアログのクリックモード
        /// </summary>
        public DetectChanged<ClickImageMode> TraceConfigClickMode { get; set; } = new DetectChanged<ClickImageMode>() { Entity = ClickImageMode.Off };

        /// <summary>
        /// 操作設定ウィンドウを開いているか
        /// </summary>
        public DetectChanged<bool> IsControlSettingWindowOpening { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ジョイスティックのボタンをカメラ操作に割り当てるか
        /// </summary>
        public DetectChanged<bool> JoystickKeyAssignmentIsButtonCameraControl { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ジョイスティックの機種
        /// </summary>
        public DetectChanged<JoystickKeyAssignmentDeviceType> JoystickKeyAssignmentSelectedDeviceType { get; set; } = new DetectChanged<JoystickKeyAssignmentDeviceType>() { Entity = JoystickKeyAssignmentDeviceType.AutoDetection };

        /// <summary>
        /// ジョイスティックのボタンをカスタム割り当てにするか
        /// </summary>
        public DetectChanged<bool> JoystickKeyAssignmentIsButtonCustom { get; set; } = new DetectChanged<bool>() { Entity = false };

        /// <summary>
        /// ジョイスティックの入力状態
        /// </summary>
        public DetectChanged<JoystickControllerState> RawJoystickControllerState { get; set; } = new DetectChanged<JoystickControllerState>() { Entity = new JoystickControllerState() };

        /// <summary>
        /// クロップの操作状態リスト
        /// </summary>
        public DetectChanged<List<CropOperation>> CropOperationList { get; set; } = new DetectChanged<List<CropOperation>>() { Entity = new List<CropOperation>() };

        /// <summary>
        /// クロップスライダーの操作状態
        /// </summary>
        public DetectChanged<CropSliderOperation> CurrentCropSliderOperation { get; set; } = new DetectChanged<CropSliderOperation>() { Entity = new CropSliderOperation() };

        /// <summary>
        /// クロップサイズの変更量
        /// </summary>
        public DetectChanged<double> CurrentCropSizeChangeOperation { get; set; } = new DetectChanged<double>() { Entity = 0 };

        /// <summary>
        /// サムネイル画像を更新するか
        /// </summary>
        public DetectChanged<bool> IsUpdateThumbnailImage { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// 電源状態を表示するか
        /// </summary>
        public DetectChanged<bool> IsVisiblePowerCondition { get; set; } = new DetectChanged<bool>() { Entity = true };

        /// <summary>
        /// オーディオレベルを表示するか
        /// </summary>
        public DetectChanged<bool> IsVisibleAudioLevelCondition { get; set; } = new DetectChanged<bool>() { Entity = true };
    }
}
