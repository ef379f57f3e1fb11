/*
 * Plain settings record for one camera: display and model names, IPv4/IPv6 addresses, port and SSL
 * flag, MAC address, credentials, guest flag, protocol, firmware version and a few feature
 * options. Equals and GetHashCode are overridden together. Two instances that hold the same values
 * in all fifteen properties count as the same camera, so list searches and hash-based collections
 * can match a newly built instance against a stored one.
 */
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;

namespace MultiCameraController.Models
{
    /// <summary>
    /// camera information
    /// </summary>
    public class CameraInfomation
    {
        public string CameraName { get; set; }

        public string ModelName { get; set; }

        public string IpV4 { get; set; }

        public string IpV6 { get; set; }

        public uint Port { get; set; } = Camera.HttpPort;

        public bool IsSsl { get; set; } = false;

        public string MacAddress { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public bool IsGuest { get; set; } = false;

        public CameraProtocol.ProtocolType Protocol { get; set; } = CameraProtocol.ProtocolType.WEBVIEW;

        public string FirmVersion { get; set; }

        public SilhouetteDisplay Silhouette { get; set; } = SilhouetteDisplay.On;

        public uint PtSpeedControlMode { get; set; } = 0;

        /// <summary>
        /// flag of can use base iso
        /// </summary>
        public bool CanUseBaseIso { get; set; } = false;

        /// <summary>
        /// Every property is compared, Password included, so a change to the password alone makes
        /// two records unequal. An argument of any other type falls back to reference equality.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is CameraInfomation temp)
            {
                return temp.CameraName == this.CameraName &&
                    temp.FirmVersion == this.FirmVersion &&
                    temp.IpV4 == this.IpV4 &&
                    temp.IpV6 == this.IpV6 &&
                    temp.IsSsl == this.IsSsl &&
                    temp.MacAddress == this.MacAddress &&
                    temp.ModelName == this.ModelName &&
                    temp.Password == this.Password &&
                    temp.Port == this.Port &&
                    temp.Protocol == this.Protocol &&
                    temp.UserName == this.UserName &&
                    temp.IsGuest == this.IsGuest &&
                    temp.PtSpeedControlMode == this.PtSpeedControlMode &&
                    temp.CanUseBaseIso == this.CanUseBaseIso && 
                    temp.Silhouette == this.Silhouette;
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Adds up the hashes of the same fields that Equals compares, with each null string
        /// contributing 0, so equal records always hash alike. The sum does not depend on the order
        /// of the fields.
        /// </summary>
        public override int GetHashCode()
        {
            return (CameraName?.GetHashCode() ?? 0) +
                (FirmVersion?.GetHashCode() ?? 0) +
                (IpV4?.GetHashCode() ?? 0) +
                (IpV6?.GetHashCode() ?? 0) +
                (MacAddress?.GetHashCode() ?? 0) +
                (ModelName?.GetHashCode() ?? 0) +
                (Password?.GetHashCode() ?? 0) +
                Port.GetHashCode() +
                (UserName?.GetHashCode() ?? 0) +
                Protocol.GetHashCode() +
                IsSsl.GetHashCode() +
                IsGuest.GetHashCode() +
                PtSpeedControlMode.GetHashCode() +
                CanUseBaseIso.GetHashCode() +
                Silhouette.GetHashCode();
        }
    }
}
