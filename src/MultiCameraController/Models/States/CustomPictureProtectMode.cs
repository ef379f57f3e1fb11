/*
 * Protection setting of a custom picture: Off, On or Mode1.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カスタムピクチャーの保護
    /// </summary>
    public enum CustomPictureProtectMode
    {
        Off,
        On,
        Mode1
    }
}
