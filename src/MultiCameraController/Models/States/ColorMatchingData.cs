/*
 * Groups a source and a target ColorMatchingImage as one pair.
 */
namespace MultiCameraController.Models.States;

public class ColorMatchingData
{
    public ColorMatchingImage Source { get; set; }
    public ColorMatchingImage Target { get; set; }
}
