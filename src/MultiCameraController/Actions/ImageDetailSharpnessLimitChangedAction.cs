/*
 * Action carrying the sharpness limit as an int, zero by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ImageDetailSharpnessLimitChangedAction : IAction
    {
        public int SharpnessLimitValue { get; set; } = 0;
    }
}
