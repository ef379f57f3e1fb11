/*
 * Carries an IsVisible flag through the shared ICameraOperationVisibilityChangedAction interface.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class CropAddOnOperationVisibilityChangedAction : ICameraOperationVisibilityChangedAction
    {
        public bool IsVisible { get; set; }
    }
}
