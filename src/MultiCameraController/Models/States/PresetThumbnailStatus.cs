/*
 * Lists preset thumbnail fetch states; Unacquires is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// プリセットのサムネイル取得状態
    /// </summary>
    public enum PresetThumbnailStatus
    {
        Unacquires,
        Ok,
        Ng
    }
}
