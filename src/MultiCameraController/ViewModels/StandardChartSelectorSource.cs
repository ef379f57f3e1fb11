/*
 * Carries only a settable StandardChartName string, with no other state or logic.
 */
namespace MultiCameraController.ViewModels;

public class StandardChartSelectorSource
{
  public string StandardChartName { get; set; }
}
