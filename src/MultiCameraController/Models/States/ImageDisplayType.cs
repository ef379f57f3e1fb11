/*
 * Lists the video layouts; D1x1 is the zero value and so the default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 映像のレイアウト
    /// </summary>
    public enum ImageDisplayType
    {
        D1x1,
        D2x2,
        D3x3,
        L1S5
    }
}
