/*
 * Lists crop sources for output; None is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 出力元のクロップ
    /// </summary>
    public enum OutputSourceCrop
    {
        None,
        Overview,
        Crop1,
        Crop2
    }
}
