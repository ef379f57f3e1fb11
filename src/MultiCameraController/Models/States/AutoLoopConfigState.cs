/*
 * Holds per-camera auto loop settings in a string-keyed table that starts empty rather than null.
 */
using MultiCameraController.Models.Middlewares;

namespace MultiCameraController.Models.States
{
    public class AutoLoopConfigState
    {
        /// <summary>
        /// カメラごとのオートループ設定
        /// </summary>
        public Dictionary<string, AutoLoopConfig> AutoLoopConfigTable { get; set; }
            = new Dictionary<string, AutoLoopConfig>();
    }
}
