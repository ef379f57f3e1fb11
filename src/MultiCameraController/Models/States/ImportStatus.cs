/*
 * Lists the stages of an import; Ready is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// インポートの状態
    /// </summary>
    public enum ImportStatus
    {
        Ready,
        Loaded,
        Done
    }
}
