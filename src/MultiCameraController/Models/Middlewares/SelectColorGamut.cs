/*
 * Color gamut choice between the ITU-R BT709 and BT2020 recommendations.
 */
namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 色域
    /// </summary>
    public enum SelectColorGamut
    {
        BT709,
        BT2020
    }
}
