/*
 * Lists the modes that decide what a click on the camera image does; Off, as the first member, is
 * the enum's default value.
 */
namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 映像クリック時の動作
    /// </summary>
    public enum ClickImageMode
    {
        Off,
        ClickCentering,
        Crop,
        Focus,
        FocusGuide,
        OffCrop,
        OffFocusGuide,
        OffTouchFocus,
        SelectTracktarget,
        Silhouette
    }
}
