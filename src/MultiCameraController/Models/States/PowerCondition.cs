/*
 * Lists power conditions from None through Normal, battery and abnormal states; None is the zero
 * default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 電源の状態
    /// </summary>
    public enum PowerCondition
    {
        None,
        Normal,
        LowBattery,
        BatteryExhausted,
        Abnormal,
        AnomaryLimited,
        AnomaryNoLimit,
        AnomaryStop
    }
}
