/*
 * Declares actions for a camera's fetch state, its connection and edits to its connection details.
 * The edit action repeats every connection property and adds EditedMacAddress and PtSpeedMode, so
 * it carries both MacAddress and a separate edited address.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    public class FetchStateConfirmedAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        public FetchState State { get; set; }
    }

    public class CameraConnectedAction : Redux.IAction
    {
        public string HostName { get; set; }

        public string CameraName { get; set; }

        public string ModelName { get; set; }

        public string MacAddress { get; set; }

        public string IPv6Address { get; set; }

        public bool IsIPv6 { get; set; }

        public string FirmVersion { get; set; }

        public bool IsSsl { get; set; }

        /// <summary>
        /// Unsigned, so a port number can never be negative here; no upper limit is applied.
        /// </summary>
        public uint PortNo { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsGuest { get; set; }
    }

    public class EditedCameraInfomationAction : Redux.IAction
    {
        public string HostName { get; set; }

        public string CameraName { get; set; }

        public string ModelName { get; set; }

        public string MacAddress { get; set; }

        public string IPv6Address { get; set; }

        public bool IsIPv6 { get; set; }

        public string FirmVersion { get; set; }

        public bool IsSsl { get; set; }

        public uint PortNo { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsGuest { get; set; }

        /// <summary>
        /// Sits beside MacAddress, so an edit can report two MAC addresses; this class does not
        /// compare them.
        /// </summary>
        public string EditedMacAddress { get; set; }

        public PtSpeedControlMode PtSpeedMode { get; set; }
    }
}
