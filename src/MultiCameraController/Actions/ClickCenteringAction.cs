/*
 * Redux action for a click-centering request. It carries the camera's MAC address and CameraInfo,
 * the clicked Point, and the image Size that the point was measured against.
 */
using MultiCameraController.Models.States;
using Redux;
using System.Windows;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// クリックセンタリングする位置が押された
    /// </summary>
    public class ClickCenteringAction : IAction
    {
        public string MacAddress { get; set; }
        public Point Position { get; set; }
        public Size ImageSize { get; set; }
        public CameraInfo CameraInfo { get; set; }
    }
}
