/*
 * Lists target image states; Before is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 色差を求めるターゲット画像の状態(適用前、LUT適用後、微調整後)
    /// </summary>
    public enum TargetImageState
    {
        Before,
        After,
        Edited
    }
}
