/*
 * Describes a video output format by resolution, scanning method and frame rate, with typed
 * equality over those three fields.
 */
using System.Windows;

namespace MultiCameraController.Models.States
{
    public class OutputInformation : IEquatable<OutputInformation>
    {
        /// <summary>
        /// 解像度
        /// </summary>
        public Size Resolution { get; set; }

        /// <summary>
        /// スキャニング方式
        /// </summary>
        public ScanningMethod ScanningMethod { get; set; }

        /// <summary>
        /// フレームレート
        /// </summary>
        public double FrameRate { get; set; }

        /// <summary>
        /// A null argument gives false. Frame rates must be exactly equal as doubles.
        /// </summary>
        public bool Equals(OutputInformation? other)
        {
            return other != null
                && Resolution.Equals(other.Resolution)
                && ScanningMethod == other.ScanningMethod
                && FrameRate == other.FrameRate;
        }
    }
}
