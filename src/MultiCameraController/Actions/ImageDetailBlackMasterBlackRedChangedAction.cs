/*
 * Action carrying the black master red value as an int, zero by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ImageDetailBlackMasterBlackRedChangedAction : IAction
    {
        public int BlackMasterBlackRedValue { get; set; } = 0;
    }
}
