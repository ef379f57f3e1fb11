/*
 * Holds exposure data as plain properties: a current value or mode sits beside a list of values,
 * numeric values sit beside a min and max, and Can* flags sit beside them. Nested enums supply the
 * modes, and FnoNdPair pairs an F number with an ND filter value inside
 * DiaphragmToFnoNdCombinationList. No member checks one property against another. A current value
 * need not be in its list or between its min and max, and a flag does not gate anything here.
 */
using System.Collections.Generic;

namespace MultiCameraController.Models.States
{
    /// <summary>
    /// 露出情報
    /// </summary>
    public class Exposure
    {
        /// <summary>
        /// 撮影モード
        /// </summary>
        public enum ShootingMode
        {
            FullAuto,
            Auto,
            Manual,
            Av,
            Tv,
            Portrait,
            Sports,
            Lowlight,
            Spotlight
        }

        /// <summary>
        /// アイリスモード
        /// </summary>
        public enum IrisMode
        {
            Auto,
            Manual
        }

        /// <summary>
        /// アイリスの表示単位(F値/T値)
        /// </summary>
        public enum IrisFTMode
        {
            FValue,
            TValue
        }

        /// <summary>
        /// ISOモード
        /// </summary>
        public enum IsoMode
        {
            Auto,
            Manual
        }

        /// <summary>
        /// ISO/ゲインの切り替え
        /// </summary>
        public enum IsoGainMode
        {
            Iso,
            Gain
        }

        /// <summary>
        /// ゲインモード
        /// </summary>
        public enum GainMode
        {
            Auto,
            Manual
        }

        /// <summary>
        /// ゲインの刻み
        /// </summary>
        public enum GainIncrement
        {
            Normal,
            Fine
        }

        /// <summary>
        /// NDフィルターモード
        /// </summary>
        public enum NdFilterMode
        {
            Auto,
            Manual,
            Off
        }

        /// <summary>
        /// シャッタースピードモード
        /// </summary>
        public enum ShutterSpeedMode
        {
            Auto,
            Speed,
            Slow,
            SpeedAndSlow,
            Angle,
            ClearScan,
            Off
        }

        /// <summary>
        /// 絞りに対応するF値とNDフィルターの組み合わせ
        /// </summary>
        public class FnoNdPair
        {
            /// <summary>
            /// Fno is a double and NdFilter an int, and both are 0 in a new pair.
            /// </summary>
            public double Fno { get; set; }

            public int NdFilter { get; set; }
        }

        /// <summary>
        /// Each Current* enum property starts at its type's first member until something assigns
        /// it. That is FullAuto here, Auto for iris, ISO, gain, ND filter and shutter modes, FValue
        /// for CurrentIrisFTMode, Iso for CurrentIsoGainMode and Normal for CurrentGainIncrement.
        /// </summary>
        public ShootingMode CurrentShootingMode { get; set; }

        /// <summary>
        /// Every List here, and the Dictionary at the end, starts empty. Reading one before it is
        /// filled gives zero items rather than null, and the setters accept any replacement.
        /// </summary>
        public List<ShootingMode> ShootingModeList { get; set; } = new List<ShootingMode>();

        public bool UseShootingModeListFromModelSpecific { get; set; }

        /// <summary>
        /// The current value and the min and max below are independent, and nothing clamps it, so
        /// setting 5.0 while the max is 2.0 keeps 5.0. GainValue and ClearScanValue work the same
        /// way with their own min and max.
        /// </summary>
        public double ExposureCompensationCurrentValue { get; set; }

        public double ExposureCompensationMinValue { get; set; }

        public double ExposureCompensationMaxValue { get; set; }

        public IrisMode CurrentIrisMode { get; set; }

        public List<IrisMode> IrisModeList { get; set; } = new List<IrisMode>();

        public IrisFTMode CurrentIrisFTMode { get; set; }

        public List<IrisFTMode> IrisFTModeList { get; set; } = new List<IrisFTMode>();

        /// <summary>
        /// The F value and the T value are kept in separate fields with separate lists, and
        /// changing CurrentIrisFTMode converts neither one into the other.
        /// </summary>
        public double IrisValue { get; set; }

        public List<double> IrisList { get; set; } = new List<double>();

        public double IrisTValue { get; set; }

        public List<double> IrisTValueList { get; set; } = new List<double>();

        public bool CanUseIrisShift { get; set; }

        public bool CanUseIrisTShift { get; set; }

        public bool CanUseIsoGainMode { get; set; }

        public IsoGainMode CurrentIsoGainMode { get; set; }

        public List<IsoGainMode> IsoGainModeList { get; set; } = new List<IsoGainMode>();

        /// <summary>
        /// Gain is held both as a GainMinValue to GainMaxValue range and as GainList, and the class
        /// keeps both regardless of CanUseGainList.
        /// </summary>
        public double GainValue { get; set; }

        public double GainMinValue { get; set; }

        public double GainMaxValue { get; set; }

        public bool CanUseGainList { get; set; }

        public List<double> GainList { get; set; } = new List<double>();

        public GainMode CurrentGainMode { get; set; }

        public List<GainMode> GainModeList { get; set; } = new List<GainMode>();

        public bool CanChangeGainMode { get; set; }

        public bool CanUseGainIncrement { get; set; }

        public GainIncrement CurrentGainIncrement { get; set; }

        public List<GainIncrement> GainIncrementList { get; set; } = new List<GainIncrement>();

        /// <summary>
        /// ISO, ND filter and shutter speed values are int, while gain, iris, angle and clear scan
        /// are double, so the int lists cannot hold fractional steps.
        /// </summary>
        public int IsoValue { get; set; }

        public List<int> IsoList { get; set; } = new List<int>();

        public IsoMode CurrentIsoMode { get; set; }

        public List<IsoMode> IsoModeList { get; set; } = new List<IsoMode>();

        public bool CanChangeIsoMode { get; set; }

        public int NdFilterValue { get; set; }

        public List<int> NdFilterList { get; set; } = new List<int>();

        public NdFilterMode CurrentNdFilterMode { get; set; }

        public List<NdFilterMode> NdFilterModeList { get; set; } = new List<NdFilterMode>();

        public ShutterSpeedMode CurrentShutterSpeedMode { get; set; }

        public List<ShutterSpeedMode> ShutterSpeedModeList { get; set; } = new List<ShutterSpeedMode>();

        public int ShutterSpeedValue { get; set; }

        public List<int> ShutterSpeedList { get; set; } = new List<int>();

        public double ClearScanValue { get; set; }

        public double ClearScanMinValue { get; set; }

        public double ClearScanMaxValue { get; set; }

        public double AngleValue { get; set; }

        public List<double> AngleList { get; set; } = new List<double>();

        /// <summary>
        /// The key is an int. The indexer throws KeyNotFoundException for a missing key, so use
        /// TryGetValue or ContainsKey when a key may be absent.
        /// </summary>
        public Dictionary<int, FnoNdPair> DiaphragmToFnoNdCombinationList { get; set; } = new Dictionary<int, FnoNdPair>();
    }
}
