/*
 * Pairs whether a preset shot may be run with its shot value.
 */
namespace MultiCameraController.Models.States
{
    public class PresetShotExecute
    {
        public bool CanShotExecute { get; set; }

        public int ShotValue { get; set; }
    }
}
