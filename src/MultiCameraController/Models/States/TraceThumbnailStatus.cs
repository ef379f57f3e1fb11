/*
 * Lists trace thumbnail fetch states; Unacquires is the zero default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// トレースのサムネイル取得状態
    /// </summary>
    public enum TraceThumbnailStatus
    {
        Unacquires,
        Ok,
        Ng
    }
}
