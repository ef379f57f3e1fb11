/*
 * Lists target crops; None is the zero value and default.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 対象のクロップ
    /// </summary>
    public enum TargetCrop
    {
        None,
        Crop1,
        Crop2
    }
}
