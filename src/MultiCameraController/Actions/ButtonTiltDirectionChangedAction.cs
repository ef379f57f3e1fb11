/*
 * Redux action with one flag that says whether button tilt runs in the forward direction.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// ButtonTilt の操作方向の変更
    /// </summary>
    public class ButtonTiltDirectionChangedAction : IAction
    {
        public bool IsDirectionForward { get; set; }
    }
}
