/*
 * Holds integer pan, tilt and zoom home values, each zero until set.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// PTZのホームポジション(クリックセンタリングの基準値)
    /// </summary>
    public class PtzHomePosition
    {
        public int HomePositionPan { get; set; }
        public int HomePositionTilt { get; set; }
        public int HomePositionZoom { get; set; }
    }
}
