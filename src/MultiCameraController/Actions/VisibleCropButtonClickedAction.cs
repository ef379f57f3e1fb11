/*
 * Action carrying a camera MAC address, the affected TargetCrop and whether it should be shown.
 */
using Redux;
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions;

/// <summary>
/// 追尾枠表示/非表示
/// </summary>
public class VisibleCropButtonClickedAction : IAction
{
    /// <summary>
    /// MACアドレス
    /// </summary>
    public string MacAddress { get; set; } = string.Empty;

    /// <summary>
    /// Starts as a new TargetCrop rather than null.
    /// </summary>
    public TargetCrop SelectedTargetCrop { get; set; } = new();

    /// <summary>
    /// False by default, so an unset action means hidden.
    /// </summary>
    public bool IsVisible { get; set; } = false;
}
