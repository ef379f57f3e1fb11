/*
 * Carries one IsVisible flag through the shared ICameraOperationVisibilityChangedAction interface.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class CustomPictureVisibilityChangedAction : ICameraOperationVisibilityChangedAction
    {
        public bool IsVisible { get; set; }
    }
}
