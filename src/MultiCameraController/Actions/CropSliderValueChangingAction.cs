using Redux;
using MultiCameraController.Models.States;
namespace MultiCameraController.Actions;

/// <summary>
/// 追尾枠サイズペロ変更時のアクション
/// </summary>
public class CropSliderValueChangingAction : IAction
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
