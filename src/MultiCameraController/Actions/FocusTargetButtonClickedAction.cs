using Redux;
using MultiCameraController.Models.States;
namespace MultiCameraController.Actions;

/// <summary>
/// フォーカス対象変更時のアクション
/// </summary>
public class FocusTargetButtonClickedAction : IAction
{
    /// <summary>
    /// マニュアル/オート
    /// </summary>
    public FocusTargetAction Value { get; set; }
}
