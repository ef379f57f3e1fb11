/*
 * Tracks which pan, tilt, zoom and focus operations are active, from the regular controls and from
 * the joystick. It also keeps the pan/tilt and zoom parameters in use.
 */
using MultiCameraController.Actions;

namespace MultiCameraController.Models.States
{
    public class PtzControlStatus
    {
        public bool IsPanControl { get; set; }

        public bool IsTiltControl { get; set; }

        public bool IsZoomControl { get; set; }

        public bool IsFocusControl { get; set; }

        public bool IsJoystickPanControl { get; set; }

        public bool IsJoystickTiltControl { get; set; }

        public bool IsJoystickZoomControl { get; set; }

        /// <summary>
        /// True while any of the seven flags is set; for example, IsJoystickTiltControl alone is
        /// enough. The value is computed on each read and never stored.
        /// </summary>
        public bool IsPTZFExecuting
            => IsPanControl
            || IsTiltControl
            || IsZoomControl
            || IsJoystickPanControl
            || IsJoystickTiltControl
            || IsJoystickZoomControl
            || IsFocusControl;

        public PtParameters PtParameters { get; set; } = new PtParameters();

        public ZoomParameter ZoomParameter { get; set; } = ZoomParameter.None;
    }
}
