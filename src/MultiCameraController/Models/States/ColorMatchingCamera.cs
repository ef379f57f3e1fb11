/*
 * Pairs a camera host name with an image source for color matching.
 */
using System.Windows.Media;

namespace MultiCameraController.Models.States;

public class ColorMatchingCamera
{
    public string HostName { get; set; }

    public ImageSource Image { get; set; }
}
