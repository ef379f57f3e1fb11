/*
 * Carries one IsVisible flag through the shared ICameraOperationVisibilityChangedAction interface.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class FocusOperationVisibilityChangedAction : ICameraOperationVisibilityChangedAction
    {
        public bool IsVisible { get; set; }
    }
}
