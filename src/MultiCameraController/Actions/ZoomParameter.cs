/*
 * Zoom commands. None is the zero default value and is separate from an explicit Stop.
 */
namespace MultiCameraController.Actions
{
    /// <summary>
    /// ズームの操作
    /// </summary>
    public enum ZoomParameter
    {
        None,
        Tele,
        Wide,
        Stop
    }
}
