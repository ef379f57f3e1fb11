/*
 * Lists pan/tilt speed control modes; None is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// パン/チルトの速度制御モード
    /// </summary>
    public enum PtSpeedControlMode
    {
        None,
        NoControl,
        PtSpeedAuto2,
        PtSpeedManual
    }
}
