/*
 * Lists OSD menu operations; Up is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// OSDメニューの操作
    /// </summary>
    public enum OSDCommand
    {
        Up,
        Down,
        Left,
        Right,
        Enter,
        Cancel
    }
}
