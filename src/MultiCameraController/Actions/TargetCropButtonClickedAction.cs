/*
 * Action pairing a camera MAC address with the TargetCrop chosen by the click.
 */
using System.Windows;
using Redux;
using MultiCameraController.Models.States;
namespace MultiCameraController.Actions;
/// <summary>
/// 画面上の表示追従枠オン/オフ同時に実施されるアクション
/// </summary>
public class TargetCropButtonClickedAction : IAction
{
    /// <summary>
    /// MACアドレス
    /// </summary>
    public string MacAddress { get; set; } = string.Empty;

    /// <summary>
    /// Starts as a new TargetCrop, so readers get an object instead of null.
    /// </summary>
    public TargetCrop SelectedTargetCrop { get; set; } = new();
}
