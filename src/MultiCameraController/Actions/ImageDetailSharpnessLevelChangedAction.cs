/*
 * Action carrying the sharpness level as an int, zero by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ImageDetailSharpnessLevelChangedAction : IAction
    {
        public int SharpnessLevelValue { get; set; } = 0;
    }
}
