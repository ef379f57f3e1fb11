/*
 * Describes a camera's recording format and media: resolution, scanning method and frame rate
 * (each may be unknown), remaining recording time and media status. Equals compares them field by
 * field.
 */
using System.Windows;

namespace MultiCameraController.Models.States
{
    public class MediaRecordInformation : IEquatable<MediaRecordInformation>
    {
        /// <summary>
        /// 解像度
        /// </summary>
        public Size? Resolution { get; set; }

        /// <summary>
        /// スキャニング方式
        /// </summary>
        public ScanningMethod? ScanningMethod { get; set; }

        /// <summary>
        /// フレームレート
        /// </summary>
        public double? FrameRate { get; set; }

        /// <summary>
        /// カメラのメディア記録可能残り時間
        /// </summary>
        public int RemainingTime { get; set; }

        /// <summary>
        /// メディアの状態 
        /// </summary>
        public MediaStatus MediaStatus { get; set; }

        /// <summary>
        /// Matches only when every field matches, and a null argument gives false. Nullable fields
        /// count as equal when both are null, so two records with unknown format still compare
        /// equal if time and status agree.
        /// </summary>
        public bool Equals(MediaRecordInformation? other)
        {
            return other != null
                && Resolution.Equals(other.Resolution)
                && ScanningMethod == other.ScanningMethod
                && FrameRate == other.FrameRate
                && RemainingTime == other.RemainingTime
                && MediaStatus == other.MediaStatus;
        }
    }
}
