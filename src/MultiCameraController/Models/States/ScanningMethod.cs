/*
 * Lists scanning methods; Interlace is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 走査方式
    /// </summary>
    public enum ScanningMethod
    {
        Interlace,
        Progressive
    }
}
