using Redux;
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions;

/// <summary>
/// 追尾ビュー表示
/// </summary>
public class OutputSourceCropButtonClickedAction : IAction
{
    /// <summary>
    /// 出力先番号
    /// </summary>
    public int OutputNumber { get; set; }

    /// <summary>
    /// 追尾ビュー表示
    /// </summary>
    public OutputSourceCrop SelectedOutputSourceCrop { get; set; } = new();
}
