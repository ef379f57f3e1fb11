/*
 * Holds a name string and a SelectedRectangleWeight value side by side as two independently
 * settable properties.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.ViewModels;

public class SelectedRectangleWeightSelectorSource
{
  public string SelectedRectangleWeightName { get; set; }
  public SelectedRectangleWeight SelectedRectangleWeight { get; set; }
}
