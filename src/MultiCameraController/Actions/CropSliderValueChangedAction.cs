using Redux;
using MultiCameraController.Models.States;
namespace MultiCameraController.Actions;

/// <summary>
/// 追尾枠サイズ変更時の通知アクション
/// </summary>
public class CropSliderValueChangedAction : IAction
{
    /// <summary>
    /// スライダーの値
    /// </summary>
    public TargetCrop SelectedTargetCrop { get; set; } = new();

    /// <summary>
    /// スケール
    /// </summary>
    public double Scale { get; set; } = 0;
}
