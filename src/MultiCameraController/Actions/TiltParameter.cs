/*
 * Tilt commands. None is the zero default value and is separate from an explicit Stop.
 */
namespace MultiCameraController.Actions
{
    /// <summary>
    /// チルトの操作
    /// </summary>
    public enum TiltParameter
    {
        None,
        Up,
        Down,
        Stop
    }
}
