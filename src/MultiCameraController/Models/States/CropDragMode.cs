/*
 * What a drag on the crop frame is doing: nothing, moving it or resizing it.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// クロップ枠のドラッグ操作の種類
    /// </summary>
    public enum CropDragMode
    {
        None,
        CropMove,
        CropSizeChange
    }
}
