/*
 * Lists the crop frame edges and corners a drag can start from; None is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// クロップ枠のドラッグを始めた位置(辺・角)
    /// </summary>
    public enum DragStartDirection
    {
        None,
        Left,
        Right,
        Top,
        Bottom,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
}
