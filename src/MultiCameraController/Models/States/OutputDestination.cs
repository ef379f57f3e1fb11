/*
 * Lists output destinations; None is the zero value and so the default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 出力先
    /// </summary>
    public enum OutputDestination
    {
        None,
        HDMI,
        SDI3G,
        SDI3G_HDMI,
        SDI6G_HDMI,
        SDI12G
    }
}
