/*
 * Holds three DeltaEInfo results, labeled before, after and edited.
 */
namespace MultiCameraController.Models.States;

public class DeltaEData
{
    public DeltaEInfo Before { get; set; }
    public DeltaEInfo After { get; set; }
    public DeltaEInfo Edited { get; set; }
}
