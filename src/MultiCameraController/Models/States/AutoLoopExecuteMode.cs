/*
 * Two ways an auto loop can run: Loop or Route.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// オートループの実行モード
    /// </summary>
    public enum AutoLoopExecuteMode
    {
        Loop,
        Route
    }
}
