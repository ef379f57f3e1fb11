/*
 * Lists the power states the view can show; members take implicit values from zero in declared
 * order.
 */
namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 電源状態の表示
    /// </summary>
    public enum PowerStatus
    {
        BatteryFull,
        BatteryFull2,
        BatteryHigh,
        BatteryHalf,
        BatteryQuarter,
        BatteryWarning,
        BatteryNoInfo,
        PowerChecking,
        PowerDc
    }
}
