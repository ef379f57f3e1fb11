/*
 * Redux action with one flag that says whether button pan runs in the forward direction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// ButtonPan の操作方向の変更
    /// </summary>
    public class ButtonPanDirectionChangedAction : IAction
    {
        public bool IsDirectionForward { get; set; }
    }
}
