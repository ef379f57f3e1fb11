/*
 * Defines the exposure Redux actions, each carrying a camera MAC address string; every class
 * except ModelSpecificFetchedAction also implements IExposureUpdatedAction, so those can be
 * recognized as one group. Most pair an optional current value, typed as a nullable, with a list
 * of allowed values or a Min and Max range, so one action can deliver both a setting and its
 * choices. A null field simply means that part was not supplied. ModelSpecificFetchedAction
 * differs: it carries per-model tables rather than a single setting.
 */
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.Exposure;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// Mode is not nullable here, so every dispatch carries a definite ShootingMode, unlike the
    /// nullable modes in the classes below.
    /// </summary>
    public class ShootingModeUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public ShootingMode Mode { get; set; }
    }

    public class ShootingModeListUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        /// <summary>
        /// Starts as an empty list rather than null, so a reader can enumerate it even when the
        /// sender sets nothing.
        /// </summary>
        public List<ShootingMode> ModeList { get; set; } = new List<ShootingMode>();
    }

    public class ExposureCompensationUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        /// <summary>
        /// All three are nullable, so a sender can fill in only the current value, only the range,
        /// or any mix.
        /// </summary>
        public double? Current { get; set; }
        public double? Min { get; set; }
        public double? Max { get; set; }
    }

    public class ExposureIrisModeUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public IrisMode? Mode { get; set; }
        public List<IrisMode> List { get; set; }
    }

    public class ExposureIrisFTModeUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public IrisFTMode? Mode { get; set; }
        public List<IrisFTMode> IrisFTModeList { get; set; }
    }

    /// <summary>
    /// The value and its list are set independently; either may stay null while the other is sent.
    /// </summary>
    public class ExposureIrisUpadatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public double? IrisVlaue { get; set; }
        public List<double> IrisValueList { get; set; }
    }

    public class ExposureIrisTValueUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public double? IrisTVlaue { get; set; }
        public List<double> IrisTValueList { get; set; }
    }

    /// <summary>
    /// Carries no setting, only the MAC address; the action's type is itself the whole message.
    /// </summary>
    public class ExposureIrisShiftUseStatusUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
    }

    public class ExposureIrisTShiftUseStatusUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
    }

    public class ExposureIsoGainModeUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public IsoGainMode? IsoGainMode { get; set; }
        public List<IsoGainMode> IsoGainModeList { get; set; }
    }

    public class ExposureGainModeUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public GainMode? GainMode { get; set; }
        public List<GainMode> GainModeList { get; set; }
        /// <summary>
        /// Nullable bool, so an unset null stays distinct from an explicit false.
        /// </summary>
        public bool? CanChangeGainMode { get; set; }
    }

    public class ExposureGainUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public double? GainValue { get; set; }
        public double? GainMinValue { get; set; }
        public double? GainMaxValue { get; set; }
        /// <summary>
        /// Both a Min and Max range and a discrete list can travel together, and any of them may be
        /// null.
        /// </summary>
        public List<double> GainList { get; set; }
    }

    public class ExposureGainIncrementUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public GainIncrement? GainIncrement { get; set; }
        public List<GainIncrement> GainIncrementList { get; set; }
    }

    public class ExposureIsoModeUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public IsoMode? IsoMode { get; set; }
        public List<IsoMode> IsoModeList { get; set; }
        public bool? CanChangeIsoMode { get; set; }
    }

    public class ExposureIsoUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public int? IsoValue { get; set; }
        /// <summary>
        /// Apart from ShootingModeListUpdatedAction.ModeList, this is the only list here that
        /// defaults to an empty list instead of null.
        /// </summary>
        public List<int> IsoList { get; set; } = new List<int>();
    }

    public class ExposureNdFilterUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public int? NdFilter { get; set; }
        public List<int> NdFilterList { get; set; }
    }

    public class ExposureNdFilterModeUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public NdFilterMode? Mode { get; set; }
        public List<NdFilterMode> ModeList { get; set; }
    }

    public class ExposureShutterSpeedModeUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public ShutterSpeedMode? Mode { get; set; }
        public List<ShutterSpeedMode> ModeList { get; set; }
    }

    public class ExposureShutterSpeedUpdatedAction : IExposureUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        /// <summary>
        /// Groups three independent readings: an int shutter speed with its int list, a double
        /// clear-scan value with its range, and a double angle with its list.
        /// </summary>
        public int? ShutterSpeedCurrentValue { get; set; }
        public List<int> ShutterSpeedValueList { get; set; }
        public double? ClearScanCurrentValue { get; set; }
        public double? ClearScanMinValue { get; set; }
        public double? ClearScanMaxValue { get; set; }
        public double? AngleCurrentValue { get; set; }
        public List<double> AngleValueList { get; set; }
    }

    /// <summary>
    /// Implements only IAction, so it is not part of the IExposureUpdatedAction group.
    /// </summary>
    public class ModelSpecificFetchedAction : IAction
    {
        public string MacAddress { get; set; }
        /// <summary>
        /// Keyed by an int, with one FnoNdPair per key; the dictionary defaults to null.
        /// </summary>
        public Dictionary<int, FnoNdPair> DiaphragmToFnoNdCombinationList { get; set; }
        public List<ShootingMode> ShootingModeList { get; set; }
    }
}
