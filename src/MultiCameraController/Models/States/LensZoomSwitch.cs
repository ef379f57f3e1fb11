/*
 * Lists lens zoom switch positions; None is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// レンズのズームスイッチ
    /// </summary>
    public enum LensZoomSwitch
    {
        None,
        Servo,
        Manual
    }
}
