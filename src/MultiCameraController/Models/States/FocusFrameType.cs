/*
 * Lists the focus frame types; Auto is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// フォーカス枠の種類
    /// </summary>
    public enum FocusFrameType
    {
        Auto,
        Spot,
        Small,
        Large,
        Zone,
        LargeZoneHorizontal,
        LargeZoneVertical
    }
}
