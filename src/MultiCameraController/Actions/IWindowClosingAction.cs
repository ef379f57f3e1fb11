using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// ウィンドウを閉じるアクション
    /// </summary>
    public interface IWindowClosingAction : IAction
    {
    }
}
