/*
 * Declares three actions that each name, by MAC address, the camera whose one-shot AF, Clear
 * Scan/Shift or White Balance CC status was updated; the new status itself is not in the payload.
 */
namespace MultiCameraController.Actions
{
    // 一発検波のAF使用可能状態更新のためのアクション
    public class OneShotAfUseStatusUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
    }

    // Clear Scan, Shifターゲットの設定および実行状態更新のためのアクション
    public class ClearScanShiftUseStatusUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
    }

    // White Balance CC状態更新のためのアクション
    public class WhiteBalanceCCUseStatusUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
    }
}
