/*
 * Small, the only member, is 42; the zero default names no member.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 重点色の矩形の大きさ(値は画素数の幅)
    /// </summary>
    public enum SelectedRectangleSize
    {
        Small = 42
    }
}
