/*
 * Holds white-balance settings: AWB lock, the mode and its available modes, and the color
 * temperature and its list of values. It also keeps the Kelvin CC value and the R and B gains in
 * RangeLimitedInt, and whether R/B gain may be used. Equals compares these field by field, with
 * lists compared in order.
 */
using Prism.Mvvm;

namespace MultiCameraController.Models.States
{
    public class WhiteBalance : IEquatable<WhiteBalance>
    {
        /// <summary>
        /// AWB Lock
        /// </summary>
        public WhiteBalance.AWBLock AWBLockValue { get; set; }

        public enum AWBLock
        {
            Off,
            On,
        }

        public WhiteBalanceMode WhiteBalanceMode { get; set; }

        public List<WhiteBalanceMode> WhiteBalanceModeList { get; set; } = [];

        public List<int> ColorTemperatureValueList { get; set; } = [];

        public int ColorTemperatureValue { get; set; }

        /// <summary>
        /// Min and Max both start at 0, so any assigned value reads as 0 until the range is set,
        /// while RawValue keeps what was assigned.
        /// </summary>
        public RangeLimitedInt KelvinCCValue { get; set; } = new() { Min = 0, Max = 0, Value = 0 };

        /// <summary>
        /// Gains clamp to 0 to 1023; for example, 1500 reads as 1023.
        /// </summary>
        public RangeLimitedInt RGain { get; set; } = new() { Min = 0, Max = 1023, Value = 0 };

        public RangeLimitedInt BGain { get; set; } = new() { Min = 0, Max = 1023, Value = 0 };

        public bool CanUseRBGain { get; set; }

        /// <summary>
        /// 色温度ケルビンCC値を取得する
        /// </summary>
        /// <returns>色温度ケルビンCC値</returns>
        public int? GetCurrentCCValue()
        {
            // Always returns a value, since it wraps the int from KelvinCCValue.Value.
            return KelvinCCValue.Value;
        }

        /// <summary>
        /// Null, or any object that is not a WhiteBalance, gives false through the as-cast.
        /// </summary>
        public override bool Equals(object? obj)
        {
            return Equals(obj as WhiteBalance);
        }

        public bool Equals(WhiteBalance? other)
        {
            return other != null && this.WhiteBalanceMode == other.WhiteBalanceMode &&
                   this.AWBLockValue == other.AWBLockValue &&
                   this.WhiteBalanceModeList.SequenceEqual(other.WhiteBalanceModeList) &&
                   this.ColorTemperatureValueList.SequenceEqual(other.ColorTemperatureValueList) &&
                   this.ColorTemperatureValue == other.ColorTemperatureValue &&
                   this.KelvinCCValue.Equals(other.KelvinCCValue) &&
                   this.RGain.Equals(other.RGain) &&
                   this.BGain.Equals(other.BGain) &&
                   this.CanUseRBGain == other.CanUseRBGain;
        }

        public override int GetHashCode()
        {
            // The two lists contribute only their counts to the hash.
            return HashCode.Combine(WhiteBalanceMode, WhiteBalanceModeList.Count, ColorTemperatureValueList.Count, ColorTemperatureValue, RGain, BGain);
        }
    }
}
