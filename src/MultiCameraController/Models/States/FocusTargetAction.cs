/*
 * Selects the previous or next focus target; Prev is the default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// フォーカス対象の切り替え
    /// </summary>
    public enum FocusTargetAction
    {
        Prev,
        Next
    }
}
