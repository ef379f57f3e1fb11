/*
 * Per-camera crop state keyed by the MacAddress string, which starts empty, with usable and
 * visible flags for two crops and the selected target.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラごとのクロップ操作状態
    /// </summary>
    public class CropOperation
    {
        public string MacAddress { get; set; } = string.Empty;

        public bool CanUseCrop1 { get; set; }

        public bool CanUseCrop2 { get; set; }

        public bool IsVisibleCrop1 { get; set; }

        public bool IsVisibleCrop2 { get; set; }

        public TargetCrop SelectedTargetCrop { get; set; }
    }
}
