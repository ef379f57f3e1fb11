/*
 * Connection states a camera can be in, from Initial through the standby and switch states.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラの接続状態
    /// </summary>
    public enum CameraState
    {
        Initial,
        Connectable,
        Unconnectable,
        Standby,
        SwitchStandby,
        SwitchIdle
    }
}
