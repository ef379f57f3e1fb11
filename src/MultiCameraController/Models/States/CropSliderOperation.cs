/*
 * Crop slider state: whether a change is in progress, a scale value and the crop it applies to.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// クロップスライダーの操作状態
    /// </summary>
    public class CropSliderOperation
    {
        public bool IsChanging { get; set; }

        public double Scale { get; set; }

        public TargetCrop SelectedTargetCrop { get; set; }
    }
}
