/*
 * Lists trace states from Idle through Playing; Idle is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// トレースの状態
    /// </summary>
    public enum TraceState
    {
        Idle,
        Preparing,
        Prepared,
        Recording,
        Playing
    }
}
