/*
 * Action carrying a ShootingMode from the Exposure state type, Tv by default.
 */
using static MultiCameraController.Models.States.Exposure;
using Redux;

namespace MultiCameraController.Actions
{
    public class ShootingModeChangedAction : IAction
    {
        public ShootingMode Mode { get; set; } = ShootingMode.Tv;
    }
}
