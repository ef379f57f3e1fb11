/*
 * Lists message kinds; None is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// メッセージの種類
    /// </summary>
    public enum MessageType
    {
        None,
        Info,
        Error
    }
}
