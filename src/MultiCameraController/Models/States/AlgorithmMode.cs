/*
 * Selects between the two LUT generation algorithms, G1 and G2.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// LUT生成のアルゴリズム
    /// </summary>
    public enum AlgorithmMode
    {
        G1,
        G2
    }
}
