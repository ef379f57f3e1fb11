using Redux;
namespace MultiCameraController.Actions;

/// <summary>
/// 追尾枠サイズアップ/追尾枠サイズダウン時のアクション
/// </summary>
public class CropSizeChangeOperationAction : IAction
{
    /// <summary>
    /// スケール
    /// </summary>
    public double Scale { get; set; } = 0;
}
