/*
 * Lists white balance modes; Auto is the zero value and so the default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// ホワイトバランスのモード
    /// </summary>
    public enum WhiteBalanceMode
    {
        Auto,
        DayLight,
        Tungsten,
        Kelvin,
        Manual,
        SetA,
        SetB
    }
}
