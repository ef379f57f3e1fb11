/*
 * Holds a rendered width and height, passed as a size-change command parameter.
 */
namespace MultiCameraController.Interactions;

public class ActualSize
{
    public double Width { get; set; }
    public double Height { get; set; }
}
