/*
 * Holds white-balance color matrix gains for red, green and blue, each a RangeLimitedInt from -50
 * to 50 that clamps out-of-range values. CanUseGGain says whether the green gain may be changed.
 */
namespace MultiCameraController.Models.States
{
    public class WBColorMatrix
    {
        /// <summary>
        /// RGain
        /// </summary>
        public RangeLimitedInt WhiteBalanceRGain { get; set; } = new() { Min = -50, Max = 50, Value = 0 };

        /// <summary>
        /// GGain
        /// </summary>
        public RangeLimitedInt WhiteBalanceGGain { get; set; } = new() { Min = -50, Max = 50, Value = 0 };

        /// <summary>
        /// BGain
        /// </summary>
        public RangeLimitedInt WhiteBalanceBGain { get; set; } = new() { Min = -50, Max = 50, Value = 0 };

        /// <summary>
        /// GGain 変更可能/不可
        /// </summary>
        public bool CanUseGGain { get; set; }
    }
}
