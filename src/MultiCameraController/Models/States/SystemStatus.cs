/*
 * Lists system states; None is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// システムの状態
    /// </summary>
    public enum SystemStatus
    {
        None,
        Idle,
        Busy
    }
}
