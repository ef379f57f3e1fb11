/*
 * Casting gives 2, 5 or 10; the zero default names no member.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 重点色の重み(値はLUT生成時の重み)
    /// </summary>
    public enum SelectedRectangleWeight
    {
        Low = 2,
        Mid = 5,
        High = 10
    }
}
