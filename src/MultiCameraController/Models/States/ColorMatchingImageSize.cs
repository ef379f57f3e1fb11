/*
 * Holds three System.Drawing sizes: a previous size, a new size and an image size.
 */
using System.Drawing;

namespace MultiCameraController.Models.States;

public class ColorMatchingImageSize
{
    public Size PreviousSize { get; set; }
    public Size NewSize { get; set; }
    public Size ImageSize { get; set; }
}
