/*
 * Holds one camera's connection and display settings: host name, IPv6 address, port, SSL and guest
 * flags, credentials, model, name and firmware strings, plus capability flags and focus and
 * silhouette defaults. Registration count, the standard ports and maximum string lengths are fixed
 * as constants beside them. Clone copies every property into a new instance. Equals compares
 * property values instead of references, so a clone compares equal to its source. GetHashCode
 * draws only on fields that Equals also compares, so cameras that compare equal get equal hashes.
 */
using MultiCameraController.ViewModels;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラ情報
    /// </summary>
    public class Camera
    {
        #region 定数定義

        /// <summary>
        /// カメラ登録の上限台数
        /// </summary>
        public const int MaxCameraCount = 20;

        /// <summary>
        /// HTTP標準ポート番号を表します。
        /// </summary>
        public const uint HttpPort = 80;

        /// <summary>
        /// HTTPS標準ポート番号を表します。
        /// </summary>
        public const uint HttpsPort = 443;

        /// <summary>
        /// カメラ名文字列の最大長を表します。
        /// </summary>
        public static readonly int MaxCameraNameLength = 15;

        /// <summary>
        /// ホスト名文字列の最大長を表します。
        /// </summary>
        public static readonly int MaxHostNameLength = 63;

        /// <summary>
        /// ユーザー名文字列の最大長を表します。
        /// </summary>
        public static readonly int MaxUserNameLength = 15;

        /// <summary>
        /// ユーザーパスワード文字列の最大長を表します。
        /// </summary>
        public static readonly int MaxUserPasswordLength = 32;

        #endregion

        /// <summary>
        /// Compared with == in Equals, so two cameras whose State differs never compare equal even
        /// when every connection setting matches.
        /// </summary>
        public CameraState State { get; set; }
        public string MacAddress { get; set; } = string.Empty;
        public string HostName { get; set; } = string.Empty;
        public PtSpeedControlMode PtSpeedControlMode { get; set; }
        public bool IsSsl { get; set; } = false;
        public bool IsGuest { get; set; } = false;
        /// <summary>
        /// Copied by Clone but not compared in Equals or hashed, so two cameras that differ only in
        /// this flag compare equal.
        /// </summary>
        public bool CanUseSettingWebApp { get; set; } = false;
        public bool CanUseBaseIso { get; set; } = false;
        /// <summary>
        /// New instances start with IsIPv6 true; of the other bools here, only IsControlEnabled
        /// also starts true.
        /// </summary>
        public bool IsIPv6 { get; set; } = true;
        public string IPv6Address { get; set; } = string.Empty;
        public string ModelName { get; set; } = string.Empty;
        public string CameraName { get; set; } = string.Empty;
        public string FirmVersion { get; set; } = string.Empty;
        public string UserName { get; set; } = string.Empty;
        /// <summary>
        /// Part of Equals and the hash, so two entries that differ only in password compare
        /// unequal.
        /// </summary>
        public string Password { get; set; } = string.Empty;
        /// <summary>
        /// Starts at HttpPort (80) to match IsSsl starting false; setting IsSsl does not change it,
        /// so HttpsPort must be assigned separately.
        /// </summary>
        public uint PortNo { get; set; } = HttpPort;
        public bool IsControlEnabled { get; set; } = true;

        /// <summary>
        /// デフォルトのフォーカスモード
        /// </summary>
        public FocusDetectState FocusSubModeSelected { get; set; } = FocusDetectState.PeopleCatch;
        public SilhouetteDisplay Silhouette { get; set; } = SilhouetteDisplay.On;

        /// <summary>
        /// 複製を作成します
        /// </summary>
        /// <returns></returns>
        public Camera Clone()
        {
            // Each property is copied one by one; a property added to the class must also be added
            // here, or clones will not carry it.
            return new Camera()
            {
                MacAddress = MacAddress,
                State = State,
                HostName = HostName,
                IsIPv6 = IsIPv6,
                IPv6Address = IPv6Address,
                ModelName = ModelName,
                CameraName = CameraName,
                FirmVersion = FirmVersion,
                UserName = UserName,
                Password = Password,
                IsSsl = IsSsl,
                PortNo = PortNo,
                IsGuest = IsGuest,
                IsControlEnabled = IsControlEnabled,
                CanUseSettingWebApp = CanUseSettingWebApp,
                PtSpeedControlMode = PtSpeedControlMode,
                CanUseBaseIso = CanUseBaseIso,
                FocusSubModeSelected = FocusSubModeSelected,
                Silhouette = Silhouette
            };
        }

        /// <summary>
        /// 各プロパティの値を比較して等価性を判断します。
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast gives null both for a null argument and for any object that is not a
            // Camera, which sends control to the fallback at the end.
            Camera camera = obj as Camera;
            if (camera != null)
            {
                return
                    (camera.CameraName == CameraName) &&
                    (camera.FirmVersion == FirmVersion) &&
                    (camera.HostName == HostName) &&
                    (camera.IsIPv6 == IsIPv6) &&
                    (camera.IsSsl == IsSsl) &&
                    (camera.MacAddress == MacAddress) &&
                    (camera.ModelName == ModelName) &&
                    (camera.Password == Password) &&
                    (camera.IPv6Address == IPv6Address) &&
                    (camera.PortNo == PortNo) &&
                    (camera.State == State) &&
                    (camera.UserName == UserName) &&
                    (camera.IsGuest == IsGuest) &&
                    (camera.IsControlEnabled == IsControlEnabled) &&
                    (camera.PtSpeedControlMode == PtSpeedControlMode) &&
                    (camera.CanUseBaseIso == CanUseBaseIso) &&
                    (camera.FocusSubModeSelected == FocusSubModeSelected) &&
                    (camera.Silhouette == Silhouette);
            }
            // Reached only for null or non-Camera input; object.Equals then compares references,
            // so the result is false.
            return base.Equals(obj);
        }

        /// <summary>
        /// ハッシュコードを返します。
        /// </summary>
        public override int GetHashCode()
        {
            // Sums the hashes of fields that Equals also compares, so equal cameras hash equal; a
            // null string property throws here, although Equals accepts nulls through ==.
            return
                CameraName.GetHashCode() +
                FirmVersion.GetHashCode() +
                HostName.GetHashCode() +
                IsIPv6.GetHashCode() +
                MacAddress.GetHashCode() +
                ModelName.GetHashCode() +
                Password.GetHashCode() +
                IsSsl.GetHashCode() +
                UserName.GetHashCode() +
                State.GetHashCode() +
                UserName.GetHashCode() +
                IsGuest.GetHashCode() +
                IsControlEnabled.GetHashCode() +
                PtSpeedControlMode.GetHashCode() +
                CanUseBaseIso.GetHashCode() +
                FocusSubModeSelected.GetHashCode() +
                Silhouette.GetHashCode();
        }
    }
}
