/*
 * Carries one IsVisible flag for the ICameraOperationVisibilityChangedAction interface the
 * visibility actions share.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AutoTrackingOperationVisibilityChangedAction : ICameraOperationVisibilityChangedAction
    {
        public bool IsVisible { get; set; }
    }
}
