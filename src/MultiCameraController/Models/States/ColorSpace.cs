/*
 * Color space choices, with None before BT709, BT2020 and CinemaGamut.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 色空間
    /// </summary>
    public enum ColorSpace
    {
        None,
        BT709,
        BT2020,
        CinemaGamut
    }
}
