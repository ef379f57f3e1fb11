/*
 * Per-camera auto loop run information, kept in a string-keyed table that is initialised empty,
 * not null.
 */
using MultiCameraController.Models.Middlewares;

namespace MultiCameraController.Models.States
{
    public class AutoLoopInfoState
    {
        /// <summary>
        /// カメラごとのオートループ情報
        /// </summary>
        public Dictionary<string, AutoLoopInfo> AutoLoopInfoTable { get; set; }
            = new Dictionary<string, AutoLoopInfo>();
    }
}
