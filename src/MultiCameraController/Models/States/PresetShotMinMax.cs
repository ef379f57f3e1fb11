/*
 * Holds the minimum and maximum time and speed for a preset shot.
 */
namespace MultiCameraController.Models.States
{
    public class PresetShotMinMax
    {
        public int MinimumTime { get; set; }

        public int MaximumTime { get; set; }

        public int MinimumSpeed { get; set; }

        public int MaximumSpeed { get; set; }
    }
}
