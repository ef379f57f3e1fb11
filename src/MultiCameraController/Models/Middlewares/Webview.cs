/*
 * Supplies a Webview subclass of CameraProtocol with the string keys that name each camera
 * setting, and with the lowercase words that stand for the model's enum values. Most keys are
 * handed out through overrides of base-type properties. Extra private keys and fields cover
 * exposure, media, output, power, audio and lens readings. Many keys come in a set: a value plus
 * its .min, .max or .list companion, such as c.1.zoom, c.1.zoom.min and c.1.zoom.max. Keys for
 * numbered items are written as regular-expression patterns in which \d+ stands for the item
 * number. The only mutable state is the captured synchronization context, the settable speed
 * limits and the enum-to-word dictionaries; every other member is a get-only property or a
 * readonly field.
 */
#pragma warning disable IDISP004, IDISP008

namespace MultiCameraController.Models.Middlewares;

using System.Collections.Generic;
using System.Threading;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.ImageDetail;
using Prism.Ioc;

public partial class Webview : CameraProtocol
{
    /// <summary>
    /// Captured by the field initializer on whichever thread constructs the instance.
    /// SynchronizationContext.Current is null on threads that have no context, such as thread-pool
    /// threads, which is why the field is nullable. Building the object on a different thread
    /// therefore stores a different context, or null.
    /// </summary>
    private SynchronizationContext? _context = SynchronizationContext.Current;
    /// <summary>
    /// Pairs each white-balance mode with its word. Not every word is the lowercased enum name:
    /// SetA gives wb_a and DayLight gives daylight. The Dictionary indexer throws
    /// KeyNotFoundException for any mode not listed here, so a new enum member needs an entry.
    /// </summary>
    private Dictionary<WhiteBalanceMode, string> _whiteBalanceMode = new()
    {
        {WhiteBalanceMode.Auto, "auto"},
        {WhiteBalanceMode.DayLight, "daylight"},
        {WhiteBalanceMode.Kelvin, "kelvin"},
        {WhiteBalanceMode.Manual, "manual"},
        {WhiteBalanceMode.Tungsten, "tungsten"},
        {WhiteBalanceMode.SetA, "wb_a"},
        {WhiteBalanceMode.SetB, "wb_b"},
    };
    /// <summary>
    /// Holds only Auto and Manual; a lookup of any other Focus.Mode value through the indexer
    /// throws.
    /// </summary>
    private Dictionary<Focus.Mode, string> _focusMode = new()
    {
        { Focus.Mode.Auto, "auto"},
        { Focus.Mode.Manual, "manual"}
    };
    /// <summary>
    /// Gives the words for stepping the focus target back or forward, and sits alongside
    /// FocusTargetActionListKey.
    /// </summary>
    private Dictionary<FocusTargetAction, string> _focusTargetAction = new()
    {
        { FocusTargetAction.Prev, "prev"},
        { FocusTargetAction.Next, "next"}
    };

    /// <summary>
    /// The body is empty. The field and property initializers run before it, so an instance built
    /// here already holds every key, default limit and dictionary.
    /// </summary>
    public Webview()
    {
    }

    /// <summary>
    /// Each axis has a value key and a matching .min and .max key, so the range of c.1.pan is read
    /// from c.1.pan.min and c.1.pan.max.
    /// </summary>
    public override string PanKey { get; } = "c.1.pan";

    public override string MinimumPanKey { get; } = "c.1.pan.min";

    public override string MaximumPanKey { get; } = "c.1.pan.max";

    public override string TiltKey { get; } = "c.1.tilt";

    public override string MinimumTiltKey { get; } = "c.1.tilt.min";

    public override string MaximumTiltKey { get; } = "c.1.tilt.max";

    public override string ZoomKey { get; } = "c.1.zoom";

    public override string MinimumZoomKey { get; } = "c.1.zoom.min";

    public override string MaximumZoomKey { get; } = "c.1.zoom.max";

    /// <summary>
    /// These are key names for speed limits, as opposed to the numeric speed defaults further down.
    /// </summary>
    public override string MaximumPanSpeedKey { get; } = "c.1.pan.speed.max";

    public override string MinimumPanSpeedKey { get; } = "c.1.pan.speed.min";

    public override string MaximumTiltSpeedKey { get; } = "c.1.tilt.speed.max";

    public override string MinimumTiltSpeedKey { get; } = "c.1.tilt.speed.min";

    public override string MinimumZoomSpeedKey { get; } = "c.1.zoom.speed.min";

    public override string MaximumZoomSpeedKey { get; } = "c.1.zoom.speed.max";

    public override string MinimumFocusSpeedKey { get; } = "c.1.focus.speed.min";

    public override string MaximumFocusSpeedKey { get; } = "c.1.focus.speed.max";

    /// <summary>
    /// Keys ending in .list sit next to the key of the same name without the suffix, for example
    /// m.onscreen.list beside m.onscreen.
    /// </summary>
    public override string OnScreenListKey { get; } = "m.onscreen.list";

    public override string OnScreenKey { get; } = "m.onscreen";

    public override string OnScreenMenuTypeListKey { get; } = "m.menu.type.list";

    public override string OnScreenMenuTypeKey { get; } = "m.menu.type";

    public override string OnScreenMenuListKey { get; } = "m.menu.list";

    public override string ColorbarModeKey { get; } = "c.1.colorbar";

    /// <summary>
    /// These are numbers, not keys, and they come with setters. Every instance starts with pan and
    /// tilt speeds from 10 to 10000, a maximum zoom speed of 15 and a maximum focus speed of 2, and
    /// any caller may overwrite them afterwards.
    /// </summary>
    public override int MaximumPanSpeed { get; set; } = 10000;

    public override int MinimumPanSpeed { get; set; } = 10;

    public override int MaximumTiltSpeed { get; set; } = 10000;

    public override int MinimumTiltSpeed { get; set; } = 10;

    public override int MaximumZoomSpeed { get; set; } = 15;

    public override int MaximumFocusSpeed { get; set; } = 2;

    public override string TallyLampModeKey { get; } = "f.tally.mode";

    public override string TallyLampKey { get; } = "f.tally";

    public override string FocusKey { get; } = "c.1.focus";

    /// <summary>
    /// These keys name one fixed frame literally, so they contain no pattern characters, unlike the
    /// numbered preset, trace and crop patterns below.
    /// </summary>
    public override string FocusFrameXKey { get; } = "c.1.focus.frame.1.x";

    public override string FocusFrameYKey { get; } = "c.1.focus.frame.1.y";

    public override string FocusFrameWidthKey { get; } = "c.1.focus.frame.1.width";

    public override string FocusFrameHeightKey { get; } = "c.1.focus.frame.1.height";

    public override string FocusFrameListKey { get; } = "c.1.focus.frame.1.list";

    public override string IrisKey { get; } = "c.1.ae.iris";

    /// <summary>
    /// Each colour channel's gain follows the same value, .min, .max layout, with the channel
    /// letter inside the key: rgain, ggain, bgain.
    /// </summary>
    public override string WhiteBalanceRGainKey { get; } = "c.1.wb.shift.rgain";

    public override string WhiteBalanceRGainMinKey { get; } = "c.1.wb.shift.rgain.min";

    public override string WhiteBalanceRGainMaxKey { get; } = "c.1.wb.shift.rgain.max";

    public override string WhiteBalanceGGainKey { get; } = "c.1.wb.shift.ggain";

    public override string WhiteBalanceGGainMinKey { get; } = "c.1.wb.shift.ggain.min";

    public override string WhiteBalanceGGainMaxKey { get; } = "c.1.wb.shift.ggain.max";

    public override string WhiteBalanceBGainKey { get; } = "c.1.wb.shift.bgain";

    public override string WhiteBalanceBGainMinKey { get; } = "c.1.wb.shift.bgain.min";

    public override string WhiteBalanceBGainMaxKey { get; } = "c.1.wb.shift.bgain.max";

    /// <summary>
    /// The bare prefix u stands beside anchored patterns. The ^ and $ anchors mean
    /// "^u\\.\\d+\\.name$" matches u.3.name but neither u.name nor u.3.name.x.
    /// </summary>
    public override string CustomPictureKey { get; } = "u";

    public override string CustomPictureNameKey { get; } = "^u\\.\\d+\\.name$";

    public override string CustomPictureProtectKey { get; } = "^u\\.\\d+\\.protect$";

    public override string HardwareIdKey { get; } = "s.hardware.id";

    /// <summary>
    /// These three are public but not overrides, so they can be reached only through a
    /// Webview-typed reference, not through CameraProtocol.
    /// </summary>
    public string GammaKey { get; } = "c.1.gamma";

    public string ColorSpaceKty { get; } = "c.1.colorspace";

    public string IsUsingLookFileKey { get; } = "c.1.lookfile";

    /// <summary>
    /// This pattern is anchored, so it matches p.4.content and nothing longer. The unanchored
    /// PresetContentKey also matches inside p.4.content.ptz during a regex search.
    /// </summary>
    public override string PresetRegesteredKey { get; } = "^p\\.\\d+\\.content$";

    public override string PresetMoveStatusKey { get; } = "p.status";

    public override string PresetActionListKey { get; } = "p.action.list";

    public override string PresetShotSpeedKey { get; } = "p.ptzspeed";

    public override string MinimumPresetShotTimeKey { get; } = "p.ptztime.min";

    public override string MaximumPresetShotTimeKey { get; } = "p.ptztime.max";

    public override string MinimumPresetShotSpeedKey { get; } = "p.ptzspeed.min";

    public override string MaximumPresetShotSpeedKey { get; } = "p.ptzspeed.max";

    /// <summary>
    /// This key extends the p.ptzspeed prefix with .saved.list; it is a separate key, not a
    /// pattern.
    /// </summary>
    public override string PresetSavedListKey { get; } = "p.ptzspeed.saved.list";

    public override string WiperKey { get; } = "f.wiper";

    public override string RecListKey { get; } = "f.rec.list";

    /// <summary>
    /// RecordingCommandKey holds the same string as the private MediaRecordingCommandKey further
    /// down, so both name one entry.
    /// </summary>
    public override string RecKey { get; } = "f.rec";

    public override string RecordingCommandListKey { get; } = "f.rec.command.list";

    public override string RecordingCommandKey { get; } = "f.rec.command";

    /// <summary>
    /// The white-balance mode key c.1.wb is also the prefix of the kelvin, gain-shift, AWB hold and
    /// value keys that follow.
    /// </summary>
    public override string WhiteBalanceModeKey { get; } = "c.1.wb";

    public override string ColorTemperatureValueKey { get; } = "c.1.wb.kelvin";

    public override string ColorTemperatureValueListKey { get; } = "c.1.wb.kelvin.list";

    public override string KelvinCCValueKey { get; } = "c.1.wb.kelvin.cc";

    public override string KelvinCCMinValueKey { get; } = "c.1.wb.kelvin.cc.min";

    public override string KelvinCCMaxValueKey { get; } = "c.1.wb.kelvin.cc.max";

    public override string AWBLockValueKey { get; } = "c.1.wb.awbhold";

    public override string WhiteBalanceRBGainKey { get; } = "c.1.wb.value";

    public override string WhiteBalanceModeListKey { get; } = "c.1.wb.list";

    /// <summary>
    /// The string is the same as FocusKey's, so focus mode and focus share one key, and changing
    /// either string splits them apart.
    /// </summary>
    public override string FocusModeKey { get; } = "c.1.focus";

    public override string FocusDetectKey { get; } = "c.1.focus.detect";

    public override string FocusDetectListKey { get; } = "c.1.focus.detect.list";

    public override string FocusDetectFaceaeKey { get; } = "c.1.focus.detect.faceae";

    public override string FocusDetectFaceaeListKey { get; } = "c.1.focus.detect.faceae.list";

    public override string FocusDetectEyeKey { get; } = "c.1.focus.detect.eye";

    public override string FocusDetectEyeListKey { get; } = "c.1.focus.detect.eye.list";

    public override string FocusTargetActionListKey { get; } = "c.1.focus.target.action.list";

    public override string AutoFocusLockKey { get; } = "c.1.focus.auto.lock";

    public override string AutoFocusLockListKey { get; } = "c.1.focus.auto.lock.list";

    /// <summary>
    /// The bare prefix t stands beside the trace patterns below.
    /// </summary>
    public override string LastControledTraceNumberKey { get; } = "t";

    public override string TraceStateKey { get; } = "t.status";

    /// <summary>
    /// The trace patterns have no ^ or $. A regex search for t\\.\\d+\\.time therefore also
    /// succeeds inside a longer key that contains, for example, t.12.time.
    /// </summary>
    public override string TraceNameKey { get; } = "t\\.\\d+\\.name\\.utf8";

    public override string TraceRecordKey { get; } = "t\\.\\d+\\.recorded";

    public override string TraceTimeKey { get; } = "t\\.\\d+\\.time";

    public override string TraceThumbnailIdKey { get; } = "t\\.\\d+\\.thumbnail.id";

    public override string FocusTrackingKey { get; } = "c.1.focus.auto.track";

    public override string FocusActionListKey { get; } = "c.1.focus.action.list";

    /// <summary>
    /// The bare prefix p stands beside the preset patterns below.
    /// </summary>
    public override string LastControledPresetNumberKey { get; } = "p";

    public override string PresetFreezeKey { get; } = "p.freeze.default";

    public override string PresetNameKey { get; } = "p\\.\\d+\\.name\\.utf8";

    /// <summary>
    /// Unlike PresetRegesteredKey, this pattern has no anchors. It overlaps the content sub-key
    /// patterns that follow, since each of them begins with the same text.
    /// </summary>
    public override string PresetContentKey { get; } = "p\\.\\d+\\.content";

    public override string PresetThumbnailIdKey { get; } = "p\\.\\d+\\.thumbnail.id";

    public override string PresetPtfzKey { get; } = "p\\.\\d+\\.content\\.ptz";

    public override string PresetFocusKey { get; } = "p\\.\\d+\\.content\\.focus";

    public override string PresetExpKey { get; } = "p\\.\\d+\\.content\\.exp";

    public override string PresetWbKey { get; } = "p\\.\\d+\\.content\\.wb";

    public override string PresetIsKey { get; } = "p\\.\\d+\\.content\\.is";

    public override string PresetCpKey { get; } = "p\\.\\d+\\.content\\.cp";

    /// <summary>
    /// Unlike its neighbours, this pattern has no "content" segment: it matches p.3.ptz.speed.
    /// </summary>
    public override string PresetPtzSpeedKey { get; } = "p\\.\\d+\\.ptz.speed";

    public override string PresetLensCorrectionKey { get; } = "p\\.\\d+\\.content\\.lenscorrect";

    public override string StandbyKey { get; } = "f.standby";

    public override string StandbyListKey { get; } = "f.standby.list";

    public override string AssignMinKey { get; } = "f.assign.min";

    public override string AssignMaxKey { get; } = "f.assign.max";

    /// <summary>
    /// A single \d without + matches one digit, so f.assign.name2 fits the whole pattern.
    /// </summary>
    public override string AssignNameKey { get; } = "f.assign.name\\d";

    public override string CropCountKey { get; } = "k.count";

    /// <summary>
    /// Because of the $ anchor, CropFrameWidthKey rejects k.2.crop.frame.width.min. That key is
    /// matched only by CropFrameWidthMinKey, so a width and its limits never collide.
    /// </summary>
    public override string CropFrameXKey { get; } = "^k\\.\\d+\\.crop\\.frame\\.x$";

    public override string CropFrameYKey { get; } = "^k\\.\\d+\\.crop\\.frame\\.y$";

    public override string CropFrameWidthKey { get; } = "^k\\.\\d+\\.crop\\.frame\\.width$";

    public override string CropFrameWidthMinKey { get; } = "^k\\.\\d+\\.crop\\.frame\\.width\\.min$";

    public override string CropFrameWidthMaxKey { get; } = "^k\\.\\d+\\.crop\\.frame\\.width\\.max$";

    public override string CropFrameHeightKey { get; } = "^k\\.\\d+\\.crop\\.frame\\.height$";

    /// <summary>
    /// The output number is joined to the word output with no dot in between, as in
    /// k.output2.crop.list.
    /// </summary>
    public override string OutputSourceCropSelectableItemsKey { get; } = "^k\\.output\\d+\\.crop\\.list$";

    public override string OutputSourceCropKey { get; } = "^k\\.output\\d+\\.crop$";

    public override string SystemActionListKey { get; } = "s.action.list";

    public override string SystemStatusKey { get; } = "s.system.status";

    /// <summary>
    /// The following keys are private, so no other type sees them. Some share strings:
    /// FirmwareVersionLey and FirmwareVersionKey are both s.firmware, and ModelNameKey and
    /// HardwareNameKey are both s.hardware, which is also the prefix of HardwareIdKey.
    /// </summary>
    private string MacAddressKey { get; } = "s.hardware.address";

    private string FirmwareVersionLey { get; } = "s.firmware";

    private string ModelNameKey { get; } = "s.hardware";

    private string OutputDestinationKey { get; } = "f.output.list";

    private string OutputInformationKey { get; } = "^f\\.output\\d+\\.videoinfo$";

    /// <summary>
    /// These two patterns start from a monitoring prefix rather than from f or m, with the output
    /// number joined to output, as in monitoring.output1.lut.
    /// </summary>
    private string OutputIsUsingLutKey { get; } = "^monitoring\\.output\\d+\\.lut$";

    private string OutputIsUsingViewAsisstKey { get; } = "^monitoring\\.output\\d+\\.viewassist$";

    /// <summary>
    /// These two patterns are unanchored, unlike MediaInformationKey. The media number is joined to
    /// media, as in f.rec.media1.remainingtime.
    /// </summary>
    private string MediaStatusKey { get; } = "f\\.rec\\.media\\d+\\.status";

    private string MediaRemainingTimeKey { get; } = "f\\.rec\\.media\\d+\\.remainingtime";

    private string MediaRecordingStatusKey { get; } = "f.rec.status";

    private string MediaRecordingContinuousStatusKey { get; } = "f.rec.continuous.status";

    private string MediaRecordingModeKey { get; } = "f.rec.mode";

    private string MediaRecordingCommandKey { get; } = "f.rec.command";

    private string MediaRecordingMainKey { get; } = "f.rec.media.main";

    private string MediaRecordingFunctionProxyKey { get; } = "f.rec.function.proxy";

    private string MediaRecordingFunctionSubKey { get; } = "f.rec.function.sub";

    private string MediaRecordingFunctionAudioKey { get; } = "f.rec.function.audio";

    private string MediaRecordingFunctionChunkKey { get; } = "f.rec.function.chunk";

    private string MediaInformationKey { get; } = "^f\\.rec\\.media\\d+\\.videoinfo$";

    private string OnScreenDestinationKey { get; } = "^m\\.output\\d+\\.onscreen$";

    private string OutputOnScreenListKey { get; } = "^m\\.output\\d+\\.onscreen.list$";

    /// <summary>
    /// Only output one is named here, as a literal key rather than a numbered pattern.
    /// </summary>
    private string AssistFocusGuideOutputOneKey { get; } = "assist.output1.focusguide";

    private string LensMountStatusKey { get; } = "c.1.lens";

    private string LensNameKey { get; } = "c.1.lens.name";

    private string LensFocusSwitchStatusKey { get; } = "c.1.lens.focus";

    private string LensIrisSwitchStatusKey { get; } = "c.1.lens.iris";

    private string LensZoomSwitchStatusKey { get; } = "c.1.lens.zoom";

    private string HardwareNameKey { get; } = "s.hardware";

    private string FirmwareVersionKey { get; } = "s.firmware";

    /// <summary>
    /// The power condition key uses the b prefix, while the other power readings sit under s.power.
    /// </summary>
    private string PowerSourceKey { get; } = "s.power.source";

    private string PowerVoltKey { get; } = "s.power.volt";

    private string PowerMinuteKey { get; } = "s.power.minute";

    private string PowerPercentKey { get; } = "s.power.percent";

    private string PowerConditionKey { get; } = "b.power";

    /// <summary>
    /// Each of the four channels has a level key and a peak key, all spelled out literally rather
    /// than as one numbered pattern.
    /// </summary>
    private string AudioLevelInfoKey { get; } = "a.level.info";

    private string AudioLevelCh1Key { get; } = "a.level.ch1";

    private string AudioLevelCh2Key { get; } = "a.level.ch2";

    private string AudioLevelCh3Key { get; } = "a.level.ch3";

    private string AudioLevelCh4Key { get; } = "a.level.ch4";

    private string AudioLevelCh1PeakKey { get; } = "a.level.ch1.peak";

    private string AudioLevelCh2PeakKey { get; } = "a.level.ch2.peak";

    private string AudioLevelCh3PeakKey { get; } = "a.level.ch3.peak";

    private string AudioLevelCh4PeakKey { get; } = "a.level.ch4.peak";

    private string KneeWhiteLevel100Key { get; } = "c.1.knee.whitelevel100";

    /// <summary>
    /// Each mode key has a .list twin under the same stem, such as c.1.exp and c.1.exp.list.
    /// </summary>
    private readonly string _exposureModeKey = "c.1.exp";
    private readonly string _shootingModeKey = "c.1.shooting";
    private readonly string _sceneModeKey = "c.1.scene";
    private readonly string _exposureModeListKey = "c.1.exp.list";
    private readonly string _shootingModeListKey = "c.1.shooting.list";
    private readonly string _sceneModeListKey = "c.1.scene.list";

    private readonly string _brightnessKey = "c.1.me.brightness";
    private readonly string _brightnessMinKey = "c.1.me.brightness.min";
    private readonly string _brightnessMaxKey = "c.1.me.brightness.max";

    /// <summary>
    /// The iris keys come in two parallel families, plain and .t. Each family has its own list and
    /// shift, and each shift has min and max keys.
    /// </summary>
    private readonly string _irisKey = "c.1.me.diaphragm";
    private readonly string _irisListKey = "c.1.me.diaphragm.list";
    private readonly string _irisTKey = "c.1.me.diaphragm.t";
    private readonly string _irisTListKey = "c.1.me.diaphragm.t.list";
    private readonly string _irisModeKey = "c.1.me.diaphragm.mode";
    private readonly string _irisModeListKey = "c.1.me.diaphragm.mode.list";
    private readonly string _irisFTModeKey = "c.1.me.diaphragm.ft";
    private readonly string _irisFTModeListKey = "c.1.me.diaphragm.ft.list";
    private readonly string _irisShiftKey = "c.1.me.diaphragm.shift";
    private readonly string _irisShiftMinKey = "c.1.me.diaphragm.shift.min";
    private readonly string _irisShiftMaxKey = "c.1.me.diaphragm.shift.max";
    private readonly string _irisTShiftKey = "c.1.me.diaphragm.t.shift";
    private readonly string _irisTShiftMinKey = "c.1.me.diaphragm.t.shift.min";
    private readonly string _irisTShiftMaxKey = "c.1.me.diaphragm.t.shift.max";
    

    /// <summary>
    /// The ND filter value and ND mode each have a .list companion. The extended ND key has none in
    /// this table.
    /// </summary>
    private readonly string _ndFilterKey = "c.1.nd.filter";
    private readonly string _ndFilterListKey = "c.1.nd.filter.list";
    private readonly string _ndFilterModeKey = "c.1.nd.mode";
    private readonly string _ndFilterModeListKey = "c.1.nd.mode.list";

    private readonly string _extendNdFilterKey = "c.1.extnd.filter";

    private readonly string _isoGainModeKey = "c.1.me.isogain.mode";
    private readonly string _isoGainModeListKey = "c.1.me.isogain.mode.list";

    /// <summary>
    /// Gain has a min and max range, a list, a mode and an increment, and the last two each carry a
    /// .list companion.
    /// </summary>
    private readonly string _gainKey = "c.1.me.gain";
    private readonly string _gainMinKey = "c.1.me.gain.min";
    private readonly string _gainMaxKey = "c.1.me.gain.max";
    private readonly string _gainListKey = "c.1.me.gain.list";
    private readonly string _gainModeKey = "c.1.me.gain.mode";
    private readonly string _gainModeListKey = "c.1.me.gain.mode.list";
    private readonly string _gainIncrementKey = "c.1.me.gain.increment";
    private readonly string _gainIncrementListKey = "c.1.me.gain.increment.list";

    private readonly string _isoKey = "c.1.me.iso";
    private readonly string _isoListKey = "c.1.me.iso.list";
    private readonly string _isoModeKey = "c.1.me.iso.mode";
    private readonly string _isoModeListKey = "c.1.me.iso.mode.list";

    private readonly string _baseIsoKey = "c.1.me.baseiso";
    private readonly string _baseIsoListKey = "c.1.me.baseiso.list";

    private readonly string _shutterSpeedModeKey = "c.1.me.shutter.mode";
    private readonly string _shutterSpeedModeListKey = "c.1.me.shutter.mode.list";

    /// <summary>
    /// Shutter speed and angle each pair a value key with a .list key, beside the shared mode key
    /// above.
    /// </summary>
    private readonly string _shutterSpeedKey = "c.1.me.shutter";
    private readonly string _angleKey = "c.1.me.angle";
    private readonly string _shutterSpeedListKey = "c.1.me.shutter.list";
    private readonly string _angleListKey = "c.1.me.angle.list";

    private readonly string _clearScanKey = "c.1.me.clearscan";
    private readonly string _clearScanMinKey = "c.1.me.clearscan.min";
    private readonly string _clearScanMaxKey = "c.1.me.clearscan.max";
    /// <summary>
    /// The infrared key sits among the clear-scan keys but goes with _infraredMode, whose words are
    /// on and off.
    /// </summary>
    private readonly string _infraredModeKey = "c.1.dn";

    private readonly string _clearScanShiftKey = "c.1.me.clearscan.shift";
    private readonly string _clearScanShiftMinKey = "c.1.me.clearscan.shift.min";
    private readonly string _clearScanShiftMaxKey = "c.1.me.clearscan.shift.max";

    /// <summary>
    /// The exposure-compensation factor is the only double here. Arithmetic with it is done in
    /// floating point, while arithmetic between an int and one of the int factors stays integral,
    /// and division by them truncates.
    /// </summary>
    private readonly double _exposureConpensationCorrection = 4.0;
    private readonly int _gainCorrection = 10;
    private readonly int _irisCorrection = 100;
    private readonly int _ndCorrection = 100;
    private readonly int _clearScanCorrection = 100;
    private readonly int _angleCorrection = 100;

    /// <summary>
    /// Nine shooting modes, each mapped to its lowercased name.
    /// </summary>
    private Dictionary<Exposure.ShootingMode, string> _shootingMode = new()
    {
        {Exposure.ShootingMode.FullAuto, "fullauto"},
        {Exposure.ShootingMode.Auto, "auto"},
        {Exposure.ShootingMode.Manual, "manual"},
        {Exposure.ShootingMode.Av, "av"},
        {Exposure.ShootingMode.Tv, "tv"},
        {Exposure.ShootingMode.Portrait, "portrait"},
        {Exposure.ShootingMode.Sports, "sports"},
        {Exposure.ShootingMode.Lowlight, "lowlight"},
        {Exposure.ShootingMode.Spotlight, "spotlight"},
    };
    /// <summary>
    /// The gain, ISO and iris maps hold only auto and manual.
    /// </summary>
    private Dictionary<Exposure.GainMode, string> _gainMode = new()
    {
        {Exposure.GainMode.Auto, "auto"},
        {Exposure.GainMode.Manual, "manual"},
    };
    private Dictionary<Exposure.IsoMode, string> _isoMode = new()
    {
        {Exposure.IsoMode.Auto, "auto"},
        {Exposure.IsoMode.Manual, "manual"},
    };
    private Dictionary<Exposure.IrisMode, string> _irisMode = new()
    {
        {Exposure.IrisMode.Auto, "auto"},
        {Exposure.IrisMode.Manual, "manual"},
    };
    /// <summary>
    /// Here the words differ from the enum names: Auto maps to assist and Off maps to fixed. The
    /// dictionaries only go from enum to word, so turning a word back into an enum means searching
    /// the values.
    /// </summary>
    private Dictionary<Exposure.NdFilterMode, string> _ndFilterMode = new()
    {
        {Exposure.NdFilterMode.Auto, "assist"},
        {Exposure.NdFilterMode.Manual, "manual"},
        {Exposure.NdFilterMode.Off, "fixed"},
    };
    /// <summary>
    /// SpeedAndSlow maps to speedslow and ClearScan to clearscan; the remaining modes map to their
    /// lowercased names.
    /// </summary>
    private Dictionary<Exposure.ShutterSpeedMode, string> _shutterSpeedMode = new()
    {
        {Exposure.ShutterSpeedMode.Auto, "auto"},
        {Exposure.ShutterSpeedMode.ClearScan, "clearscan"},
        {Exposure.ShutterSpeedMode.Slow, "slow"},
        {Exposure.ShutterSpeedMode.Speed, "speed"},
        {Exposure.ShutterSpeedMode.SpeedAndSlow, "speedslow"},
        {Exposure.ShutterSpeedMode.Angle, "angle"},
        {Exposure.ShutterSpeedMode.Off, "off"},
    };
    private Dictionary<InfraredState, string> _infraredMode = new()
    {
        {InfraredState.On, "on"},
        {InfraredState.Off, "off"},
    };

    /// <summary>
    /// c.1.knee is also the prefix of the slope, point, saturation and white-level keys defined
    /// elsewhere in this table.
    /// </summary>
    private readonly string _kneeActiveKey = "c.1.knee";
    private readonly string _kneeActiveListKey = "c.1.knee.list";
    private readonly string _kneeAutomaticKey = "c.1.knee.automatic";
    private readonly string _kneeAutomaticListKey = "c.1.knee.automatic.list";

    private Dictionary<ImageDetail.KneeActive, string> _kneeActive = new()
    {
        {ImageDetail.KneeActive.Off, "off"},
        {ImageDetail.KneeActive.On, "on"},
    };
    private Dictionary<ImageDetail.KneeAutomatic, string> _kneeAutomatic = new()
    {
        {ImageDetail.KneeAutomatic.Off, "off"},
        {ImageDetail.KneeAutomatic.On, "on"},
    };

    /// <summary>
    /// Sharpness level and sharpness limit each expose a value with .min and .max keys under
    /// c.1.ac.
    /// </summary>
    public override string SharpnessLevelKey { get; } = "c.1.ac";

    public override string SharpnessLevelMinKey { get; } = "c.1.ac.min";

    public override string SharpnessLevelMaxKey { get; } = "c.1.ac.max";

    public override string SharpnessLimitKey { get; } = "c.1.ac.limit";


    public override string SharpnessLimitMinKey { get; } = "c.1.ac.limit.min";


    public override string SharpnessLimitMaxKey { get; } = "c.1.ac.limit.max";


    /// <summary>
    /// The pedestal key c.1.blacklevel is the stem for the red and blue keys as well, and each has
    /// its own min and max.
    /// </summary>
    public override string BlackMasterPedestalKey { get; } = "c.1.blacklevel";


    public override string BlackMasterPedestalMinKey { get; } = "c.1.blacklevel.min";


    public override string BlackMasterPedestalMaxKey { get; } = "c.1.blacklevel.max";



    public override string BlackMasterBlackRedKey { get; } = "c.1.blacklevel.red";


    public override string BlackMasterBlackRedMinKey { get; } = "c.1.blacklevel.red.min";


    public override string BlackMasterBlackRedMaxKey { get; } = "c.1.blacklevel.red.max";


    public override string BlackMasterBlackBlueKey { get; } = "c.1.blacklevel.blue";


    public override string BlackMasterBlackBlueMinKey { get; } = "c.1.blacklevel.blue.min";


    public override string BlackMasterBlackBlueMaxKey { get; } = "c.1.blacklevel.blue.max";



    /// <summary>
    /// Black gamma keeps its level on the bare stem, with range and point each carrying their own
    /// min and max.
    /// </summary>
    public override string BlackGammaLebelKey { get; } = "c.1.blackgamma";


    public override string BlackGammaLebelMinKey { get; } = "c.1.blackgamma.min";


    public override string BlackGammaLebelMaxKey { get; } = "c.1.blackgamma.max";


    public override string BlackGammaRangeKey { get; } = "c.1.blackgamma.range";


    public override string BlackGammaRangeMinKey { get; } = "c.1.blackgamma.range.min";


    public override string BlackGammaRangeMaxKey { get; } = "c.1.blackgamma.range.max";



    public override string BlackGammaPointKey { get; } = "c.1.blackgamma.point";


    public override string BlackGammaPointMinKey { get; } = "c.1.blackgamma.point.min";


    public override string BlackGammaPointMaxKey { get; } = "c.1.blackgamma.point.max";



    /// <summary>
    /// Knee slope, point and saturation repeat the value, .min, .max layout under c.1.knee.
    /// </summary>
    public override string KneeSlopeKey { get; } = "c.1.knee.slope";


    public override string KneeSlopeMinKey { get; } = "c.1.knee.slope.min";


    public override string KneeSlopeMaxKey { get; } = "c.1.knee.slope.max";



    public override string KneePointKey { get; } = "c.1.knee.point";


    public override string KneePointMinKey { get; } = "c.1.knee.point.min";


    public override string KneePointMaxKey { get; } = "c.1.knee.point.max";



    public override string KneeSaturationKey { get; } = "c.1.knee.saturation";


    public override string KneeSaturationMinKey { get; } = "c.1.knee.saturation.min";


    public override string KneeSaturationMaxKey { get; } = "c.1.knee.saturation.max";
}
