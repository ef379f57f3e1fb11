using MultiCameraController.Models.States;
using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 追尾枠移動速度設定
    /// </summary>
    public class PtSpeedControlModeComboBoxSelectedChangedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 追尾枠移動速度
        /// </summary>
        public PtSpeedControlMode PtSpeedMode { get; set; } = PtSpeedControlMode.NoControl;
    }
}
