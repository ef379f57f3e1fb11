/*
 * Action carrying the black master pedestal value as an int, zero by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ImageDetailBlackMasterPedestalChangedAction : IAction
    {
        public int BlackMasterPedestalValue { get; set; } = 0;
    }
}
