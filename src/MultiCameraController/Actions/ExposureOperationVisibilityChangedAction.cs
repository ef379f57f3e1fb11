/*
 * Carries one IsVisible flag through the shared ICameraOperationVisibilityChangedAction interface.
 */
namespace MultiCameraController.Actions
{
    public class ExposureOperationVisibilityChangedAction : ICameraOperationVisibilityChangedAction
    {
        public bool IsVisible { get; set; }
    }
}
