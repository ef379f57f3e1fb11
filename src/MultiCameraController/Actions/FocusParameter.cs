/*
 * Focus drive commands: move toward near, move toward far, or stop.
 */
namespace MultiCameraController.Actions
{
    /// <summary>
    /// フォーカスの操作
    /// </summary>
    public enum FocusParameter
    {
        Near,
        Far,
        Stop
    }
}
