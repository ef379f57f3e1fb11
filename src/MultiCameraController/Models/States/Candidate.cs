/*
 * Pairs an optional MAC address and camera name with an optional preview bitmap.
 */
using System.Windows.Media.Imaging;

namespace MultiCameraController.Models.States
{
    public class Candidate
    {
        public string? MacAddress { get; set; }

        public string? CameraName { get; set; }

        public BitmapImage? Image { get; set; }
    }
}
