/*
 * Carries one IsVisible flag under the ICameraOperationVisibilityChangedAction interface, like the
 * other visibility actions.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class CropOperationVisibilityChangedAction : ICameraOperationVisibilityChangedAction
    {
        public bool IsVisible { get; set; }
    }
}
