/*
 * Lists media states; None is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// メディアの状態
    /// </summary>
    public enum MediaStatus
    {
        None,
        Recordable,
        Unrecordable
    }
}
