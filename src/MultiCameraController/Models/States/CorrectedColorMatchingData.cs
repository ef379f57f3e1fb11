/*
 * Pairs a reference DispImage and a target DispImage as one record.
 */
namespace MultiCameraController.Models.States;

public class DispImageData
{
    public DispImage Reference { get; set; }
    public DispImage Target { get; set; }
}
