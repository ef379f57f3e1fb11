/*
 * Casting to int gives 17, 33 or 65; the zero default names no member.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 生成するLUTの格子数
    /// </summary>
    public enum GenerateLUTSize
    {
        Grid17 = 17,
        Grid33 = 33,
        Grid65 = 65
    }
}
