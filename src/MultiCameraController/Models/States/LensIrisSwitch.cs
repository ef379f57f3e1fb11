/*
 * Lists lens iris switch positions; None is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// レンズのアイリススイッチ
    /// </summary>
    public enum LensIrisSwitch
    {
        None,
        Auto,
        Manual
    }
}
