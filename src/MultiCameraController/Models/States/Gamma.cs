/*
 * Lists the gamma curves; None is the zero value, so an unset Gamma reads None, not Normal.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ガンマ
    /// </summary>
    public enum Gamma
    {
        None,
        Normal,
        Normal1,
        Normal2,
        Normal3,
        Normal4,
        Standard,
        WideDR,
        Canon709,
        CanonLog2,
        CanonLog3,
        HLG,
        PQ
    }
}
