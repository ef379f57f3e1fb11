/*
 * Action carrying a protect Value, 1 by default, and a CustomPictureProtectMode that starts at
 * Mode1.
 */
using MultiCameraController.Models.States;
using Redux;
namespace MultiCameraController.Actions
{
    public class CustomPictureProtectChangeAction : IAction
    {
        public int Value { get; set; } = 1;
        public CustomPictureProtectMode Mode { get; set; } = CustomPictureProtectMode.Mode1;
    }
}
