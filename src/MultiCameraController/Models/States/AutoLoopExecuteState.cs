/*
 * Lifecycle states of an auto loop run; Idle is the default value.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// オートループの実行状態
    /// </summary>
    public enum AutoLoopExecuteState
    {
        Idle,
        Running,
        Stop,
        Stopping,
        Error
    }
}
