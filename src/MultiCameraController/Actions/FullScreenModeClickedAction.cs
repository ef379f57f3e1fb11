/*
 * Redux action that carries the requested full-screen on/off state.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 全画面表示の切り替え
    /// </summary>
    public class FullScreenModeClickedAction : IAction
    {
        public bool IsFullScreen { get; set; }
    }
}
