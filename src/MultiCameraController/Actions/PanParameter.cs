/*
 * Pan commands. None is the zero default value and is separate from an explicit Stop.
 */
namespace MultiCameraController.Actions
{
    /// <summary>
    /// パンの操作
    /// </summary>
    public enum PanParameter
    {
        None,
        Left,
        Right,
        Stop
    }
}
