/*
 * Redux action for a touch-focus tap that also stops tracking. It carries the camera's MAC address
 * and the integer X and Y of the tap.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トラッキングを止めてタッチフォーカスする位置が押された
    /// </summary>
    public class OnTouchFocusWithStopTrackingAction : IAction
    {
        public string MacAddress { get; set; }
        public int XPosition { get; set; }
        public int YPosition { get; set; }
    }
}
