/*
 * Immutable list row holding a discovered camera's model name and IPv4 address, plus a helper that
 * formats MAC address text for display.
 */
using CameraDiscoveryCore.Models.States;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// カメラ探索で見つかったカメラ(接続カメラ選択ダイアログの一覧の行)
    /// </summary>
    public class ObservableDiscoveredCamera
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cameraInfo">見つかったカメラの情報</param>
        public ObservableDiscoveredCamera(CameraInfo cameraInfo)
        {
            ModelName = cameraInfo.ModelName;
            IPv4Address = cameraInfo.IPv4Address;
        }

        /// <summary>
        /// 機種名
        /// </summary>
        public string ModelName { get; }

        /// <summary>
        /// IPv4アドレス
        /// </summary>
        public string IPv4Address { get; }

        /// <summary>
        /// MACアドレスを表示形式(大文字、2桁ごとにコロン区切り)にする
        /// </summary>
        /// <param name="macAddress">MACアドレス(区切りはコロン、ハイフン、なしのいずれか)</param>
        /// <returns>表示形式のMACアドレス</returns>
        public static string ConvertMacAddressToDisplayFormat(string macAddress)
        {
            // Removes colons and hyphens and uppercases the rest, leaving bare hex digits.
            var digits = macAddress.Replace(":", string.Empty).Replace("-", string.Empty).ToUpperInvariant();
            // Splits the digits into pairs joined by colons, so "ab-cd" becomes "AB:CD". An odd
            // trailing digit is dropped, and empty input gives an empty string.
            return string.Join(":", Enumerable.Range(0, digits.Length / 2).Select(i => digits.Substring(i * 2, 2)));
        }
    }
}
