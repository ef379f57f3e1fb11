/*
 * Container that pairs the list of known cameras with the list of camera groups.
 */
using System.Collections.Generic;

namespace MultiCameraController.Models
{
    /// <summary>
    /// CameraList
    /// </summary>
    public class CameraList
    {
        public List<CameraInfomation> Cameras { get; set; } = new();

        public List<CameraGroup> Groups { get; set; } = new();
    }
}
