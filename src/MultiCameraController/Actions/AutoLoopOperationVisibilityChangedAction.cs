/*
 * Carries an IsVisible flag under the ICameraOperationVisibilityChangedAction interface shared by
 * visibility actions.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AutoLoopOperationVisibilityChangedAction : ICameraOperationVisibilityChangedAction
    {
        public bool IsVisible { get; set; }
    }
}
