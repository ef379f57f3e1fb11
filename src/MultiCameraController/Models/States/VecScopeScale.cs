/*
 * Lists vectorscope scales; X1 is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ベクトルスコープの倍率
    /// </summary>
    public enum VecScopeScale
    {
        X1,
        X3,
        X5
    }
}
