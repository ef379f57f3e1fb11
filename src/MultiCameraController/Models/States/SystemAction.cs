/*
 * Lists system actions; None is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// システム操作
    /// </summary>
    public enum SystemAction
    {
        None,
        Save
    }
}
