using Redux;
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 接続ボタンクリック時のアクション
    /// </summary>
    public class EditDialogConnectButtonClickedAction : IAction
    {
        /// <summary>
        /// カメラ名
        /// </summary>
        public string CameraName { get; set; } = string.Empty; 

        /// <summary>
        /// IPv4アドレス
        /// </summary>
        public string IPv4Address { get; set; } = string.Empty;

        /// <summary>
        /// ユーザ名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// パスワード
        /// </summary>
        public string Password { get; set; } = string.Empty;
        
        /// <summary>
        /// SSL通信の可否 
        /// </summary>
        public bool IsSSL { get; set; }
        
        /// <summary>
        /// ポート
        /// </summary>
        public uint Port { get; set; }
        
        /// <summary>
        /// ゲスト状態
        /// </summary>
        public bool IsGuest { get; set; }

        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// Stays NoControl when the sender does not pick a speed mode. Unlike
        /// ConnectButtonClickedAction, this action also carries MacAddress and the speed mode.
        /// </summary>
        public PtSpeedControlMode PtSpeedMode { get; set; } = PtSpeedControlMode.NoControl;
    }
}
