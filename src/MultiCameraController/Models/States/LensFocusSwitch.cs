/*
 * Lists lens focus switch positions; None is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// レンズのフォーカススイッチ
    /// </summary>
    public enum LensFocusSwitch
    {
        None,
        AF,
        MF
    }
}
