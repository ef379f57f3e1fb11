/*
 * Lists vectorscope display modes; Normal is the zero value and so the default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ベクトルスコープの表示モード
    /// </summary>
    public enum VecScopeMode
    {
        Normal,
        ColorChart,
        Overlap,
        PointReference,
        PointTarget,
        PointOriginalTarget
    }
}
