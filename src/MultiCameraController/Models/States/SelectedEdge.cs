/*
 * Lists chart frame corners; None comes last, so the zero default is TopLeft.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// チャート外枠の選択された角
    /// </summary>
    public enum SelectedEdge
    {
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft,
        None
    }
}
