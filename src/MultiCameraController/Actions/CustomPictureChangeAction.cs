/*
 * Action carrying an int Value for the custom picture, zero by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class CustomPictureChangeAction : IAction
    {
        public int Value { get; set; } = 0;
    }
}
