/*
 * Redux action for a touch-focus tap. It carries the camera's MAC address and the tapped position
 * as integer X and Y coordinates.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// タッチフォーカスの位置が押された
    /// </summary>
    public class OnTouchFocusAction : IAction
    {
        public string MacAddress { get; set; }
        public int XPosition { get; set; }
        public int YPosition { get; set; }
    }
}
