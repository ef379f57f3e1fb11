/*
 * Holds maximum and average delta E as strings, plus two WPF Color values tied to the maximum.
 */
using System.Windows.Media;

namespace MultiCameraController.Models.States;

public class DeltaEInfo
{
    public string MaxDeltaE { get; set; }
    public Color MaxSourceChart { get; set; }
    public Color MaxTargetChart { get; set; }
    public string AverageDeltaE { get; set; }
}
