using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// Property initializers set the values a new instance holds before anything is assigned: PT
    /// and Zoom speed 3, zoom multiplier 1.0, shot memory time 2000 and speed 100, a 2x2 display,
    /// and all area, icon and meter flags true. GroupId, UserConfigId and IsFullScreen have no
    /// initializer, so they start at 0 or false, and ShotMode starts at its enum's zero value.
    /// </summary>
    public class ApplicationConfig
    {
        /// <summary>
        /// Groupファイルの連番
        /// </summary>
        public int GroupId { get; set; }
        /// <summary>
        /// UserCofigファイルの連番
        /// </summary>
        public int UserConfigId { get; set; }
        /// <summary>
        /// フル画面表示中かどうか
        /// </summary>
        public bool IsFullScreen { get; set; }
        /// <summary>
        /// Presetの撮影動作モード
        /// </summary>
        public PresetShotMode ShotMode { get; set; }
        /// <summary>
        /// ソフトウェアで再生する映像の表示形式
        /// </summary>
        public ImageDisplayType DisplayType { get; set; } = ImageDisplayType.D2x2;
        /// <summary>
        /// PT(パン・チルト)の速度
        /// </summary>
        public int PtSpeed { get; set; } = 3;
        /// <summary>
        /// Zoomの速度
        /// </summary>
        public int ZSpeed { get; set; } = 3;
        /// <summary>
        /// Zoomの速度を変更するときの倍率
        /// </summary>
        public double ZSpeedPercentage { get; set; } = 1.0;
        /// <summary>
        /// カメラ管理リストのソート情報
        /// </summary>
        public ListSortInfomation CameraManagementListSort { get; set; } = new ListSortInfomation();
        /// <summary>
        /// カメラ操作設定のボタンの表示設定
        /// </summary>
        public CameraOperationVisibility CameraOperationVisivility { get; set; } = new CameraOperationVisibility();
        /// <summary>
        /// カメラ操作エリアの表示情報
        /// </summary>
        public bool CameraOperationAreaVisibility { get; set; } = true;
        /// <summary>
        /// カメラリストエリアの表示情報
        /// </summary>
        public bool CameraListAreaVisibility { get; set; } = true;
        /// <summary>
        /// ショットメモリ再生時間
        /// </summary>
        public int ShotTime { get; set; } = 2000;
        /// <summary>
        /// ショットメモリ再生速度
        /// </summary>
        public int ShotSpeed { get; set; } = 100;
        /// <summary>
        /// ショットメモリ連続再生用速度変更
        /// </summary>
        public PresetActive SpeedMode { get; set; } = PresetActive.On;
        /// <summary>
        /// サムネイル画像常時更新状態
        /// </summary>
        public bool IsUpdateThumbnailImage { get; set; } = true;
        /// <summary>
        /// 電源状態アイコンの表示状態
        /// </summary>
        public bool PowerStatusIconVisibility { get; set; } = true;
        /// <summary>
        /// 音声レベルメーターの表示状態
        /// </summary>
        public bool AudioLevelMeterVisibility { get; set; } = true;
    }
}
