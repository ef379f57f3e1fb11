/*
 * Declares per-camera actions carrying the current SystemStatus and the color bar mode flag.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    // SystemStatus更新
    public class SystemStatusUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public SystemStatus CurrentSystemStatus { get; set; }
    }

    // ColorbarMode更新
    public class ColorbarModeUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        /// <summary>
        /// A plain bool, so the color bar mode is either on or off here.
        /// </summary>
        public bool ColorbarMode { get; set; }
    }
}
