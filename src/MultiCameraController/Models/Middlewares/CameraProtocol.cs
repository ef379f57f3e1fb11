/*
 * Declares the contract for controlling one networked camera over HTTP. An instance holds the
 * connection settings, each subclass supplies its protocol's info-key strings, and abstract
 * members cover sessions, command execution, image, video and metadata fetching, and reading
 * camera info. Control runs build-then-send: a Create...Query method yields a Query, which
 * ExecuteCommand and its siblings accept. State is read back by Contains, Extract and TryExtract
 * members that take string-keyed info dictionaries. The concrete code is small: the settings-panel
 * key enumeration and mapping, URL and line-splitting helpers built on IsSsl, Host and PortNo, and
 * the Query type.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.Exposure;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// Each instance stands for one camera connection. The settings properties are plain mutable
    /// state that ToUrlString and ToSettingWebAppUrlString read on every call, so changing Host,
    /// PortNo or IsSsl changes every address those helpers build afterwards. Almost every member is
    /// abstract. The base class supplies only the settings-panel key helpers, the URL and
    /// line-splitting helpers, the Query type and a Random instance.
    /// </summary>
    public abstract class CameraProtocol
    {
        /// <summary>
        /// Identifies the wire protocol a subclass speaks, as returned by GetProtocolType. WEBVIEW
        /// is the only named member, so a switch over GetProtocolType has a single named case.
        /// </summary>
        public enum ProtocolType
        {
            WEBVIEW,
        }

        /// <summary>
        /// Info key for pan
        /// </summary>
        public static readonly string InfoKeyPan = "pan";
        /// <summary>
        /// Info key for tilt
        /// </summary>
        public static readonly string InfoKeyTilt = "tilt";
        /// <summary>
        /// Info key for zoom
        /// </summary>
        public static readonly string InfoKeyZoom = "zoom";

        #region for Setting

        /// <summary>
        /// UserName
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// PassWord
        /// </summary>
        public string PassWord { get; set; }
        /// <summary>
        /// Host
        /// </summary>
        public string Host { get; set; }

        /// <summary>
        /// FirmwareVersion
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// Http
        /// </summary>
        public HttpCommunication Http { get; set; }

        /// <summary>
        /// MacAddress
        /// </summary>
        public string MacAddress { get; set; }

        /// <summary>
        /// IsIPv6
        /// </summary>
        public bool IsIPv6 { get; set; }

        /// <summary>
        /// IpAddressV6
        /// </summary>
        public string IpAddressV6 { get; set; }

        /// <summary>
        /// ModelName
        /// </summary>
        public string ModelName { get; set; }

        /// <summary>
        /// SSL 
        /// </summary>
        public bool IsSsl { get; set; }

        /// <summary>
        /// Port
        /// </summary>
        public uint PortNo { get; set; }

        /// <summary>
        /// Is Guest
        /// </summary>
        public bool IsGuest { get; set; }

        #endregion

        #region for Settingパネル
        /// <summary>
        /// AbstractItemの物理KeyのIEnumerableを返す。
        /// </summary>
        /// <returns></returns>
        public IEnumerable<string> GetAbstractItemKeys()
        {
            // Returns a lazy iterator: calling the method reads no key property. Each getter is
            // read only when enumeration reaches its yield, and every new enumeration reads the
            // abstract getters again. The sequence has 26 entries in this fixed order and is not
            // de-duplicated, so if a subclass returns the same string from two properties, that
            // string appears twice. KeyToEnum recognises every yielded key, so mapping the whole
            // sequence through KeyToEnum does not reach its exception, provided the getters return
            // the same values on both reads.
            yield return PanKey;
            yield return MinimumPanKey;
            yield return MaximumPanKey;
            yield return TiltKey;
            yield return MinimumTiltKey;
            yield return MaximumTiltKey;
            yield return ZoomKey;
            yield return MinimumZoomKey;
            yield return MaximumZoomKey;
            // One key stands for red and blue gain together. It lines up with
            // ContainsWhiteBalanceRBGainKey, with the separate ExtractWhiteBalanceRGain and
            // ExtractWhiteBalanceBGain members, and with CreateChangeRBGainQuery, which takes both
            // gains at once.
            yield return WhiteBalanceRBGainKey;
            yield return SharpnessLevelKey;
            yield return SharpnessLimitKey;
            // The Black Master, Black Gamma and Knee entries yield only their value keys. The Min
            // and Max keys declared further down are not part of this sequence, and KeyToEnum
            // rejects them.
            yield return BlackMasterPedestalKey;
            yield return BlackMasterBlackRedKey;
            yield return BlackMasterBlackBlueKey;
            yield return BlackGammaLebelKey;
            yield return BlackGammaRangeKey;
            yield return BlackGammaPointKey;
            yield return KneeSlopeKey;
            yield return KneePointKey;
            yield return KneeSaturationKey;
            // These per-channel gain keys are properties separate from WhiteBalanceRBGainKey and
            // map to their own AbstractItem values, so a subclass can give the combined and
            // per-channel settings different strings.
            yield return WhiteBalanceRGainKey;
            yield return WhiteBalanceGGainKey;
            yield return WhiteBalanceBGainKey;
            // The focus speed bounds close the sequence. FocusKey and the iris, shutter and gain
            // keys are absent here even though KeyToEnum accepts them, so enumerating this method
            // never produces them.
            yield return MinimumFocusSpeedKey;
            yield return MaximumFocusSpeedKey;
        }
        /// <summary>
        /// 渡された論理keyに対応する物理keyのAbstractItem型のenumを返します。
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public AbstractItem KeyToEnum(string key)
        {
            // Compares the argument with each abstract key property in turn using string equality,
            // which is ordinal and case-sensitive, and returns the AbstractItem of the first
            // match. Order decides ties: if a subclass returned "p" from both PanKey and
            // MinimumPanKey, KeyToEnum("p") would give AbstractItem.PanKey because that check runs
            // first. The chain recognises 34 keys, a superset of the 26 from GetAbstractItemKeys.
            // Every call re-reads the getters, so the cost grows with how far down the chain the
            // match sits.
            if (key == PanKey) return AbstractItem.PanKey;
            if (key == MinimumPanKey) return AbstractItem.MinimumPanKey;
            if (key == MaximumPanKey) return AbstractItem.MaximumPanKey;
            if (key == TiltKey) return AbstractItem.TiltKey;
            if (key == MinimumTiltKey) return AbstractItem.MinimumTiltKey;
            if (key == MaximumTiltKey) return AbstractItem.MaximumTiltKey;
            if (key == ZoomKey) return AbstractItem.ZoomKey;
            if (key == MinimumZoomKey) return AbstractItem.MinimumZoomKey;
            if (key == MaximumZoomKey) return AbstractItem.MaximumZoomKey;
            // From here the chain also accepts FocusKey and the iris, shutter-speed and gain keys,
            // including the option-list keys IrisOptionsKey and ShutterSpeedOptionsKey.
            // GetAbstractItemKeys does not yield any of these, though it does yield the focus
            // speed bounds checked on the next two lines.
            if (key ==  FocusKey) return AbstractItem.FocusKey;
            if (key ==  MinimumFocusSpeedKey) return AbstractItem.MinimumFocusSpeedKey;
            if (key == MaximumFocusSpeedKey) return AbstractItem.MaximumFocusSpeedKey;
            if (key == IrisKey) return AbstractItem.IrisKey;
            if (key == IrisOptionsKey) return AbstractItem.IrisOptionsKey;
            if (key == ShutterSpeedKey) return AbstractItem.ShutterSpeedKey;
            if (key == ShutterSpeedOptionsKey) return AbstractItem.ShutterSpeedOptionsKey;
            if (key == GainKey) return AbstractItem.GainKey;
            if (key == MinimumGainKey) return AbstractItem.MinimumGainKey;
            if (key == MaximumGainKey) return AbstractItem.MaximumGainKey;
            // The combined red/blue gain key is checked before the per-channel red, green and blue
            // gain keys at the end of the chain, so a string shared between them resolves to
            // WhiteBalanceRBGainKey.
            if (key ==  WhiteBalanceRBGainKey) return AbstractItem.WhiteBalanceRBGainKey;
            if (key ==  SharpnessLevelKey) return AbstractItem.SharpnessLevelKey;
            if (key ==  SharpnessLimitKey) return AbstractItem.SharpnessLimitKey;
            if (key ==  BlackMasterPedestalKey) return AbstractItem.BlackMasterPedestalKey;
            if (key ==  BlackMasterBlackRedKey) return AbstractItem.BlackMasterBlackRedKey;
            if (key == BlackMasterBlackBlueKey) return AbstractItem.BlackMasterBlackBlueKey;
            if (key == BlackGammaLebelKey) return AbstractItem.BlackGammaLebelKey;
            if (key == BlackGammaRangeKey) return AbstractItem.BlackGammaRangeKey;
            if (key == BlackGammaPointKey) return AbstractItem.BlackGammaPointKey;
            if (key == KneeSlopeKey) return AbstractItem.KneeSlopeKey;
            if (key == KneePointKey) return AbstractItem.KneePointKey;
            if (key == KneeSaturationKey) return AbstractItem.KneeSaturationKey;
            if (key == WhiteBalanceRGainKey) return AbstractItem.WhiteBalanceRGainKey;
            if (key == WhiteBalanceGGainKey) return AbstractItem.WhiteBalanceGGainKey;
            if (key == WhiteBalanceBGainKey) return AbstractItem.WhiteBalanceBGainKey;
            // Any string that matches none of the 34 checks lands here. That includes keys this
            // class declares but does not map, such as MinimumPanSpeedKey, WhiteBalanceModeKey or
            // the Min/Max keys of the image settings. The message carries the offending key so the
            // failing lookup can be identified. A null argument matches only if some key property
            // also returns null; otherwise it throws too.
            throw new ArgumentException("unknown key. : " + key);
        }
        #endregion

        /// <summary>
        /// Key properties are abstract and get-only. Each subclass decides the string under which
        /// its camera reports a setting, and base members such as GetAbstractItemKeys and KeyToEnum
        /// read these properties on every call rather than caching them.
        /// </summary>
        public abstract string PanKey { get; }
        public abstract string MinimumPanKey { get; }
        public abstract string MaximumPanKey { get; }
        public abstract string TiltKey { get; }
        public abstract string MinimumTiltKey { get; }
        public abstract string MaximumTiltKey { get; }
        public abstract string ZoomKey { get; }
        public abstract string MinimumZoomKey { get; }
        public abstract string MaximumZoomKey { get; }
        /// <summary>
        /// These speed keys name info entries, while the int speed properties further down hold
        /// values. The two groups are independent members, so setting MinimumPanSpeed does not
        /// change MinimumPanSpeedKey.
        /// </summary>
        public abstract string MinimumPanSpeedKey { get; }
        public abstract string MaximumPanSpeedKey { get; }
        public abstract string MinimumTiltSpeedKey { get; }
        public abstract string MaximumTiltSpeedKey { get; }
        public abstract string MinimumZoomSpeedKey { get; }
        public abstract string MaximumZoomSpeedKey { get; }
        public abstract string MinimumFocusSpeedKey { get; }
        public abstract string MaximumFocusSpeedKey { get; }
        public abstract string OnScreenListKey { get; }
        public abstract string OnScreenKey { get; }
        public abstract string OnScreenMenuTypeListKey { get; }
        public abstract string OnScreenMenuTypeKey { get; }
        public abstract string OnScreenMenuListKey { get; }
        public abstract string ColorbarModeKey { get; }
        /// <summary>
        /// Unlike the key properties, the speed bounds have setters. They are per-instance state
        /// that a caller can overwrite, for instance with the results of ExtractPanSpeedMin and
        /// ExtractPanSpeedMax. Nothing in this class checks that a minimum stays at or below its
        /// maximum.
        /// </summary>
        public abstract int MinimumPanSpeed { get; set; }
        public abstract int MaximumPanSpeed { get; set; }
        public abstract int MinimumTiltSpeed { get; set; }
        public abstract int MaximumTiltSpeed { get; set; }
        public abstract int MinimumZoomSpeed { get; set; }
        public abstract int MaximumZoomSpeed { get; set; }
        public abstract int MinimumFocusSpeed { get; set; }
        public abstract int MaximumFocusSpeed { get; set; }
        public abstract string TallyLampModeKey { get; }
        public abstract string TallyLampKey { get; }
        /// <summary>
        /// FocusKey is one of the keys that KeyToEnum maps but GetAbstractItemKeys does not yield.
        /// </summary>
        public abstract string FocusKey { get; }
        /// <summary>
        /// Frame position and frame size use separate keys. In the same way,
        /// ExtractFocusFrameCenter returns an (x, y) tuple and ExtractFocusFrameSize returns
        /// (width, height).
        /// </summary>
        public abstract string FocusFrameXKey { get; }
        public abstract string FocusFrameYKey { get; }
        public abstract string FocusFrameWidthKey { get; }
        public abstract string FocusFrameHeightKey { get; }
        public abstract string FocusFrameListKey { get; }
        /// <summary>
        /// Iris and shutter speed each have a value key and an options key, and KeyToEnum maps all
        /// four.
        /// </summary>
        public abstract string IrisKey { get; }
        public abstract string IrisOptionsKey { get; }
        public abstract string ShutterSpeedKey { get; }
        public abstract string ShutterSpeedOptionsKey { get; }
        /// <summary>
        /// Gain has value, minimum and maximum keys, all mapped by KeyToEnum. TryExtractGain's
        /// outputs have the same current/min/max shape, plus a list.
        /// </summary>
        public abstract string GainKey { get; }
        public abstract string MinimumGainKey { get; }
        public abstract string MaximumGainKey { get; }
        public abstract string WhiteBalanceModeKey { get; }
        public abstract string ColorTemperatureValueKey { get; }
        public abstract string ColorTemperatureValueListKey { get; }
        /// <summary>
        /// Kelvin colour correction uses a value key plus Min and Max keys. This is the same
        /// three-part shape as the three nullable outputs of TryExtractKelvinCCValue.
        /// </summary>
        public abstract string KelvinCCValueKey { get; }
        public abstract string KelvinCCMinValueKey { get; }
        public abstract string KelvinCCMaxValueKey { get; }
        public abstract string AWBLockValueKey { get; }
        public abstract string WhiteBalanceRBGainKey { get; }
        public abstract string WhiteBalanceModeListKey { get; }
        /// <summary>
        /// From here to the white balance gains, each image setting is declared as a value key
        /// followed by its Min and Max keys. Only the value keys reach GetAbstractItemKeys and
        /// KeyToEnum. Each key of a triplet has its own Contains and Extract pair further down.
        /// </summary>
        public abstract string SharpnessLevelKey { get; }
        public abstract string SharpnessLevelMinKey { get; }
        public abstract string SharpnessLevelMaxKey { get; }
        public abstract string SharpnessLimitKey { get; }
        public abstract string SharpnessLimitMinKey { get; }
        public abstract string SharpnessLimitMaxKey { get; }
        public abstract string BlackMasterPedestalKey { get; }
        public abstract string BlackMasterPedestalMinKey { get; }
        public abstract string BlackMasterPedestalMaxKey { get; }
        public abstract string BlackMasterBlackRedKey { get; }
        public abstract string BlackMasterBlackRedMinKey { get; }
        public abstract string BlackMasterBlackRedMaxKey { get; }
        public abstract string BlackMasterBlackBlueKey { get; }
        public abstract string BlackMasterBlackBlueMinKey { get; }
        public abstract string BlackMasterBlackBlueMaxKey { get; }
        public abstract string BlackGammaLebelKey { get; }
        public abstract string BlackGammaLebelMinKey { get; }
        public abstract string BlackGammaLebelMaxKey { get; }
        public abstract string BlackGammaRangeKey { get; }
        public abstract string BlackGammaRangeMinKey { get; }
        public abstract string BlackGammaRangeMaxKey { get; }
        public abstract string BlackGammaPointKey { get; }
        public abstract string BlackGammaPointMinKey { get; }
        public abstract string BlackGammaPointMaxKey { get; }
        public abstract string KneeSlopeKey { get; }
        public abstract string KneeSlopeMinKey { get; }
        public abstract string KneeSlopeMaxKey { get; }
        public abstract string KneePointKey { get; }
        public abstract string KneePointMinKey { get; }
        public abstract string KneePointMaxKey { get; }
        public abstract string KneeSaturationKey { get; }
        public abstract string KneeSaturationMinKey { get; }
        public abstract string KneeSaturationMaxKey { get; }
        public abstract string WhiteBalanceRGainKey { get; }
        public abstract string WhiteBalanceRGainMinKey { get; }
        public abstract string WhiteBalanceRGainMaxKey { get; }
        public abstract string WhiteBalanceGGainKey { get; }
        public abstract string WhiteBalanceGGainMinKey { get; }
        public abstract string WhiteBalanceGGainMaxKey { get; }
        public abstract string WhiteBalanceBGainKey { get; }
        public abstract string WhiteBalanceBGainMinKey { get; }
        public abstract string WhiteBalanceBGainMaxKey { get; }
        /// <summary>
        /// Custom picture number, name and protect state have separate keys.
        /// CreateChangeCustomPictureProtectQuery takes a number together with a
        /// CustomPictureProtectMode.
        /// </summary>
        public abstract string CustomPictureKey { get; }
        public abstract string CustomPictureNameKey { get; }
        public abstract string CustomPictureProtectKey { get; }
        public abstract string HardwareIdKey { get; }
        public abstract string PresetRegesteredKey { get; }
        public abstract string PresetMoveStatusKey { get; }
        public abstract string PresetActionListKey { get; }
        public abstract string PresetShotSpeedKey { get; }
        /// <summary>
        /// Preset shot bounds come as a time pair and a speed pair. The call-preset builders
        /// likewise have separate time and speed forms.
        /// </summary>
        public abstract string MinimumPresetShotTimeKey { get; }
        public abstract string MaximumPresetShotTimeKey { get; }
        public abstract string MinimumPresetShotSpeedKey { get; }
        public abstract string MaximumPresetShotSpeedKey { get; }
        public abstract string PresetSavedListKey { get; }
        public abstract string WiperKey { get; }
        public abstract string RecListKey { get; }
        public abstract string RecKey { get; }
        public abstract string RecordingCommandListKey { get; }
        public abstract string RecordingCommandKey { get; }
        public abstract string StandbyKey { get; }
        public abstract string StandbyListKey { get; }
        public abstract string AssignMinKey { get; }
        public abstract string AssignMaxKey { get; }
        public abstract string AssignNameKey { get; }
        public abstract string FocusModeKey { get; }
        public abstract string FocusDetectKey { get; }
        public abstract string FocusDetectListKey { get; }
        public abstract string FocusDetectFaceaeKey { get; }
        public abstract string FocusDetectFaceaeListKey { get; }
        public abstract string FocusDetectEyeKey { get; }
        public abstract string FocusDetectEyeListKey { get; }
        public abstract string FocusTargetActionListKey { get; }
        public abstract string AutoFocusLockKey { get; }
        public abstract string AutoFocusLockListKey { get; }
        /// <summary>
        /// Trace and preset each have a last-controlled number key, and the matching Extract
        /// members return a plain int.
        /// </summary>
        public abstract string LastControledTraceNumberKey { get; }
        public abstract string TraceStateKey { get; }
        public abstract string TraceNameKey { get; }
        public abstract string TraceRecordKey { get; }
        public abstract string TraceTimeKey { get; }
        public abstract string TraceThumbnailIdKey { get; }
        public abstract string FocusTrackingKey { get; }
        public abstract string FocusActionListKey { get; }
        public abstract string LastControledPresetNumberKey { get; }
        public abstract string PresetFreezeKey { get; }
        public abstract string PresetNameKey { get; }
        public abstract string PresetContentKey { get; }
        public abstract string PresetThumbnailIdKey { get; }
        public abstract string PresetPtfzKey { get; }
        public abstract string PresetFocusKey { get; }
        public abstract string PresetExpKey { get; }
        public abstract string PresetWbKey { get; }
        public abstract string PresetIsKey { get; }
        public abstract string PresetCpKey { get; }
        public abstract string PresetPtzSpeedKey { get; }
        public abstract string PresetLensCorrectionKey { get; }
        /// <summary>
        /// Crop frame width has Min and Max keys but height does not. This matches
        /// CreateChangeCropQuery, which takes a width and no height.
        /// </summary>
        public abstract string CropCountKey { get; }
        public abstract string CropFrameXKey { get; }
        public abstract string CropFrameYKey { get; }
        public abstract string CropFrameWidthKey { get; }
        public abstract string CropFrameWidthMinKey { get; }
        public abstract string CropFrameWidthMaxKey { get; }
        public abstract string CropFrameHeightKey { get; }
        /// <summary>
        /// Output source crop results are per output: ExtractOutputSourceCropSelectableItemsList
        /// and ExtractOutputSourceCropList both return dictionaries keyed by an int output number.
        /// </summary>
        public abstract string OutputSourceCropSelectableItemsKey { get; }
        public abstract string OutputSourceCropKey { get; }
        public abstract string SystemActionListKey { get; }
        public abstract string SystemStatusKey { get; }
        #region OpenSession
        /// <summary>
        /// オープンセッションを行う。
        /// このメソッドが呼ばれた時点で映像送出が行われるので、必要な場合は事前にStopVideoTransmissionを実行する。
        /// セッションのオープンには限りがあるため適宜Closeすること。
        /// </summary>
        public abstract Task<HttpCommunication.FetchResult> OpenSession();

        /// <summary>
        /// Returns a string rather than the FetchResult that OpenSession returns. GetSessionId
        /// further down is a separate, synchronous member.
        /// </summary>
        public abstract Task<string> GetOpenSession();

        /// <summary>
        /// オープンビデオレスセッションを行う。
        /// このメソッドが呼ばれた時点で映像送出が行われるので、必要な場合は事前にStopVideoTransmissionを実行する。
        /// </summary>
        public abstract Task<HttpCommunication.FetchResult> OpenVideoLessSession();

        /// <summary>
        /// セッションのクローズを行う。
        /// </summary>
        public abstract Task<HttpCommunication.FetchResult> CloseSession();

        /// <summary>
        /// 指定したセッションのクローズを行う。
        /// </summary>
        /// <param name="session">session ID</param>
        /// <returns></returns>
        public abstract Task<HttpCommunication.FetchResult> IndividualCloseSession(string session);
        #endregion

        /// <summary>
        /// OpenSession/CloseSessionコマンド以外のコマンドを実行する
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public abstract Task<HttpCommunication.FetchResult> ExecuteCommand(Query query);

        /// <summary>
        /// OpenSession/CloseSessionコマンド以外のコマンドを実行する
        /// </summary>
        /// <param name="query"></param>
        /// <param name="content"></param>
        /// <returns></returns>
        public abstract Task<HttpCommunication.FetchResult> ExecuteCommand(Query query, HttpContent content);

        /// <summary>
        /// AddonTrackingコマンドを実行する。
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns></returns>
        public abstract Task<HttpCommunication.FetchResult> ExecuteAddonTrackingCommand(Query query);

        /// <summary>
        /// AddonLoopコマンドを実行する
        /// </summary>
        /// <param name="query">Query</param>
        /// <returns>HttpCommunication.FetchResult</returns>
        public abstract Task<HttpCommunication.FetchResult> ExecuteAddonLoopCommand(Query query);

        /// <summary>
        /// 設定Webアプリに対してトップページのリクエストを送り、httpResponseMessageを作る。
        /// 設定Webアプリが有効で、認証に成功した場合はtrueを返す。
        /// </summary>
        public abstract Task<bool> TrySettingWebApp();

        /// <summary>
        /// Takes the same Query plus HttpContent pair as the second ExecuteCommand overload, but
        /// returns a parsed IConvertResult instead of a raw FetchResult.
        /// </summary>
        public abstract Task<IConvertResult> GetConvertResult(Query query, HttpContent content);

        /// <summary>
        /// Thumbnails are selected by a Webview.ThumbnailType and an int number. The preset and
        /// trace builders pass numbers as strings, so callers convert between the two forms.
        /// </summary>
        public abstract Task<HttpCommunication.FetchResult> GetThumbnail(Webview.ThumbnailType type, int no);

        #region CreateQuery

        /// <summary>
        /// The builders in this region return a Query. Three are typed Task&lt;Query&gt;:
        /// CreateClickCenteringQuery, CreateTouchFocusQuery and
        /// CreateTouchFocusQueryWithStopTracking. They are the only ones whose signature allows
        /// awaited work before the Query exists.
        /// </summary>
        public abstract Query CreatePowerOnQuery();

        public abstract Query CreateStandbyQuery();

        /// <summary>
        /// -----------------WhiteBalance-----------------
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public abstract Query CreateOneshotWhiteBalanceQuery(WhiteBalanceMode mode);

        /// <summary>
        /// The mode change and the one-shot builder both take a WhiteBalanceMode.
        /// ExtractWhiteBalanceModeList returns a list of the same enum type.
        /// </summary>
        public abstract Query CreateChangeWhiteBalanceModeQuery(WhiteBalanceMode mode);

        /// <summary>
        /// Kelvin is an int. ExtractColorTemperatureValueList returns List&lt;int&gt;, so a value
        /// from that list can be passed straight in.
        /// </summary>
        public abstract Query CreateChangeColorTemperatureQuery(int kelvin);

        /// <summary>
        /// Both gains travel in one query, matching the single WhiteBalanceRBGainKey. To change
        /// only one gain, pass the other's current value as read by ExtractWhiteBalanceRGain or
        /// ExtractWhiteBalanceBGain.
        /// </summary>
        public abstract Query CreateChangeRBGainQuery(int rGain, int bGain);

        /// <summary>
        /// The int value lines up with the outputs of TryExtractKelvinCCValue. That method's min
        /// and max are nullable, so the allowed range may be unknown when this is built.
        /// </summary>
        public abstract Query CreateChangeWhiteBalanceCCQuery(int value);

        public abstract Query CreateChangeAWBLockQuery(WhiteBalance.AWBLock value);

        /// <summary>
        /// Sharpness level and sharpness limit each take a single int. Their bounds come from the
        /// Extract...Min and Extract...Max members for the same setting, and nothing here clamps
        /// the argument.
        /// </summary>
        public abstract Query CreateChangeSharpnessLevelQuery(int sharpnessLevel);

        public abstract Query CreateChangeSharpnessLimitQuery(int sharpnessLimit);

        /// <summary>
        /// ----------Black Setting [Black Master]----------
        /// -----------------DetailMaster-----------------
        /// </summary>
        /// <param name="blackMasterPedestal"></param>
        /// <returns></returns>
        public abstract Query CreateChangeBlackMasterPedestalQuery(int blackMasterPedestal);

        /// <summary>
        /// Red and blue black levels have separate builders, unlike the white balance RB gain,
        /// which sets both in one query.
        /// </summary>
        public abstract Query CreateChangeBlackMasterBlackRedQuery(int blackMasterBlackRed);

        public abstract Query CreateChangeBlackMasterBlackBlueQuery(int blackMasterBlackBlue);

        /// <summary>
        /// -----------------BlackGamma-----------------
        /// </summary>
        /// <param name="blackGammaLebel"></param>
        /// <returns></returns>
        public abstract Query CreateChangeBlackGammaLebelQuery(int blackGammaLebel);

        public abstract Query CreateChangeBlackGammaRangeQuery(int blackGammaRange);

        public abstract Query CreateChangeBlackGammaPointQuery(int blackGammaPoint);

        /// <summary>
        /// -----------------KneeSetting-----------------
        /// </summary>
        /// <param name="kneeSlope"></param>
        /// <returns></returns>
        public abstract Query CreateChangeKneeSlopeQuery(int kneeSlope);

        public abstract Query CreateChangeKneePointQuery(int kneePoint);

        public abstract Query CreateChangeKneeSaturationQuery(int kneeSaturation);

        /// <summary>
        /// -----------------WhiteBalSetting-----------------
        /// </summary>
        /// <param name="whiteBalanceRGain"></param>
        /// <returns></returns>
        public abstract Query CreateChangeWhiteBalanceRGainQuery(int whiteBalanceRGain);

        /// <summary>
        /// The per-channel gain builders sit alongside CreateChangeRBGainQuery and take one int
        /// channel value each, rather than a red/blue pair.
        /// </summary>
        public abstract Query CreateChangeWhiteBalanceGGainQuery(int whiteBalanceGGain);

        public abstract Query CreateChangeWhiteBalanceBGainQuery(int whiteBalanceBGain);

        /// <summary>
        /// -----------------AF-----------------
        /// </summary>
        /// <returns></returns>
        public abstract Query CreateOneshotAutoFocueQuery();

        /// <summary>
        /// PtSpeedControlMode defaults to None, so call sites can pass only the parameters and the
        /// slider value. The joystick variant below has no default and requires the mode.
        /// </summary>
        public abstract Query CreateControlPtQuery(PtParameters ptParameters, int ptSliderValue, PtSpeedControlMode mode = PtSpeedControlMode.None);

        /// <summary>
        /// Point and Size are the double-based WPF types. The click position, the image size and
        /// the display area size are passed separately, and the pan, tilt and zoom bases arrive as
        /// strings.
        /// </summary>
        public abstract Task<Query> CreateClickCenteringQuery(Point position, Size imageSize, Size imageAreaSize, string panBase, string tiltBase, string zoomBase);

        /// <summary>
        /// Zoom has this slider-value builder and a joystick builder below, which takes an extra
        /// zoomValue.
        /// </summary>
        public abstract Query CreateControlZoomQuery(ZoomParameter zoomParameter, int zoomSliderValue);

        /// <summary>
        /// 指定された値でのPTコントロールのクエリを作成する。
        /// </summary>
        /// <param name="ptParameters"></param>
        /// <param name="panValue"></param>
        /// <param name="tiltValue"></param>
        /// <param name="sliderValue"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public abstract Query CreateControlPtQueryFromJoystick(PtParameters ptParameters, int panValue, int tiltValue, int sliderValue, PtSpeedControlMode mode);

        /// <summary>
        /// 指定された値でのZoomコントロールのクエリを作成する。
        /// </summary>
        /// <param name="zoomParameter"></param>
        /// <param name="zoomValue"></param>
        /// <param name="sliderValue"></param>
        /// <returns></returns>
        public abstract Query CreateControlZoomQueryFromJoystick(ZoomParameter zoomParameter, int zoomValue, int sliderValue);

        /// <summary>
        /// Focus near and focus far each have a plain form and a WithSpeed form that takes a
        /// FocusSpeedParameter. CreateControlFocusStopQuery takes no arguments.
        /// </summary>
        public abstract Query CreateControlFocusNearQuery();

        public abstract Query CreateControlFocusNearQueryWithSpeed(FocusSpeedParameter parameter);

        public abstract Query CreateControlFocusFarQuery();

        public abstract Query CreateControlFocusFarQueryWithSpeed(FocusSpeedParameter parameter);

        public abstract Query CreateControlFocusStopQuery();

        public abstract Query CreateChangeFocusModeQuery(Focus.Mode mode);

        /// <summary>
        /// The exposure builders take the types the matching extractors produce: double for
        /// compensation, gain, angle and clear scan; int for ISO, ND filter and shutter speed; and
        /// string for base ISO. Extracted values can therefore be sent back without conversion.
        /// </summary>
        public abstract Query CreateChangeShootingModeQuery(Exposure.ShootingMode mode);

        public abstract Query CreateChangeExposureCompensationQuery(double value);

        public abstract Query CreateChangeExposureGainModeQuery(Exposure.GainMode value);

        public abstract Query CreateChangeExposureGainQuery(double value);

        public abstract Query CreateChangeExposureIsoModeQuery(Exposure.IsoMode value);

        public abstract Query CreateChangeExposureIsoQuery(int value);

        public abstract Query CreateChangeExposureBaseIsoQuery(string value);

        public abstract Query CreateChangeExposureIrisModeQuery(Exposure.IrisMode value);

        /// <summary>
        /// Iris is a double paired with an IrisFTMode. TryExtractIris and TryExtractIrisTValue each
        /// return a current value and a List&lt;double&gt;, and TryExtractIrisFTMode reports the
        /// mode.
        /// </summary>
        public abstract Query CreateChangeExposureIrisQuery(double value, Exposure.IrisFTMode mode);

        /// <summary>
        /// The shift builders take ints. In this class, ContainIrisShift and ContainIrisTShift are
        /// the only matching readers, and there is no Extract member, so only presence can be
        /// checked.
        /// </summary>
        public abstract Query CreateChangeExposureIrisShiftQuery(int value);

        public abstract Query CreateChangeExposureIrisTShiftQuery(int value);

        public abstract Query CreateChangeExposureNdFilterModeQuery(Exposure.NdFilterMode mode);

        public abstract Query CreateChangeExposureNdFilterQuery(int value);

        public abstract Query CreateChangeExposureShutterSpeedModeQuery(Exposure.ShutterSpeedMode mode);

        public abstract Query CreateChangeExposureShutterSpeedQuery(int value);

        public abstract Query CreateChangeExposureAngleQuery(double value);

        public abstract Query CreateChangeExposureClearScanQuery(double value);

        /// <summary>
        /// Clear scan shift likewise has only ContainClearScanShift as a reader.
        /// </summary>
        public abstract Query CreateChangeExposureClearScanShiftQuery(int value);

        /// <summary>
        /// Infrared takes an InfraredState, the same type that TryExtractInfraredMode outputs.
        /// </summary>
        public abstract Query CreateChangeExposureInfraredModeQuery(InfraredState mode);

        /// <summary>
        /// Enhanced ND takes an int, the same type as the non-nullable output of
        /// TryExtractEnhancedNdFilter.
        /// </summary>
        public abstract Query CreateChangeExposureEnhancedNdFilterModeQuery(int value);

        public abstract Query CreateChangeWiperExecuteQuery();

        public abstract Query CreateChangeStartRecordQuery();
        public abstract Query CreateChangeStopRecordQuery();

        /// <summary>
        /// 録画のコマンドによって、CreateChangeStartRecordQueryかCreateChangeStopRecordQueryを返す
        /// </summary>
        /// <param name="mode"></param>
        /// <returns></returns>
        public abstract Query CreateChangeRecordingCommandQuery(MediaRecordingCommand mode);

        #region Trace
        /// <summary>
        /// Trace numbers are strings, as are preset numbers below. ExtractTraceLastControledNumber
        /// returns an int, so callers convert when reusing that value.
        /// </summary>
        public abstract Query CreatePrepareTraceQuery(string number);

        public abstract Query CreatePlayTraceQuery(string number);

        /// <summary>
        /// Starting a trace recording takes the number, a name and three bool flags. Two of the
        /// flags come before and after the name, so the argument order has to be kept exactly.
        /// </summary>
        public abstract Query CreateStartTraceRecordQuery(string number,
                                                        bool isRecordCameraSetting,
                                                        string name,
                                                        bool isUpdateThumbnailImage,
                                                        bool canUseTraceThumbnail);

        public abstract Query CreateStopTraceRecordQuery();
        public abstract Query CreateCancelTracePlayQuery();
        public abstract Query CreateCancelTraceRecordQuery();

        public abstract Query CreateDeleteTraceQuery(string number);

        public abstract Query CreateChangeTraceNameQuery(string number, string name);
        #endregion

        #region Preset

        /// <summary>
        /// Preset rename and delete both take the number as a string. Delete also takes
        /// canSetPresetName and isSupportPresetThumbnail as arguments from the caller.
        /// </summary>
        public abstract Query CreateChangePresetNameQuery(string number, string name);

        public abstract Query CreateDeletePresetQuery(string number,
                                                    bool canSetPresetName,
                                                    bool isSupportPresetThumbnail);

        /// <summary>
        /// Saving a preset takes ten arguments: number, name and speed as strings, plus seven
        /// booleans. The booleans are named for what to store (ptzf, camerasetting,
        /// updateThumbnailImage) and for capabilities (the can... flags). Several adjacent
        /// parameters share the bool type, so a swapped argument still compiles.
        /// </summary>
        public abstract Query CreateSetPresetQuery(string number,
                                        string name,
                                        bool ptzf,
                                        string speed,
                                        bool camerasetting,
                                        bool updateThumbnailImage,
                                        bool canSetPresetName,
                                        bool canUseLensCorrect,
                                        bool canUsePTZSpeed,
                                        bool canUsePresetThumbnail);

        public abstract Query CreateConvertQuery();


        /// <summary>
        /// Calling a preset has four forms: plain, with a time string, with a speed string, and
        /// with the saved speed. The last three also take a PresetFreezeStatus.
        /// </summary>
        public abstract Query CreateCallPresetQuery(string number);

        public abstract Query CreateCallPresetQueryWithTime(string number,
                                                            string time,
                                                            PresetFreezeStatus state);


        public abstract Query CreateCallPresetQueryWithSpeed(string number,
                                                            string speed,
                                                            PresetFreezeStatus state);

        public abstract Query CreateCallPresetQueryWithSpeedSaved(string number,
                                                                PresetFreezeStatus state);

        public abstract Query CreateCallPresetStopQuery();
        #endregion

        #region CustomPicture

        #region ImageDetail

        #region Knee

        /// <summary>
        /// Knee active and knee automatic each take their own ImageDetail enum. These are the same
        /// types that TryImageDetailKneeActive and TryImageDetailKneeAutomatic return as the
        /// current value and the list.
        /// </summary>
        public abstract Query CreateChangeImageDetailKneeActiveQuery(ImageDetail.KneeActive value);

        public abstract Query CreateChangeImageDetailKneeAutomaticQuery(ImageDetail.KneeAutomatic value);

        #endregion Knee

        #endregion ImageDetail

        /// <summary>
        /// Custom picture is selected by an int, matching the return type of
        /// ExtractCustomPictureValue.
        /// </summary>
        public abstract Query CreateChangeCustomPictureQuery(int value);

        public abstract Query CreateChangeCustomPictureProtectQuery(int value, CustomPictureProtectMode mode);

        #endregion

        #region Focus

        #region Auto
        /// <summary>
        /// Touch focus is async, like the click-centering builder. The plain and WithStopTracking
        /// variants take the same int coordinates, and CreateStopFocusTrackingQuery is a separate
        /// builder with no position.
        /// </summary>
        public abstract Task<Query> CreateTouchFocusQuery(int xPosition, int yPosition);

        public abstract Query CreateOneShotQuery();
        #endregion

        public abstract Task<Query> CreateTouchFocusQueryWithStopTracking(int xPosition, int yPosition);

        /// <summary>
        /// Focus guide takes int coordinates like touch focus, but returns a Query directly rather
        /// than a Task.
        /// </summary>
        public abstract Query CreateFocusGuideQuery(int xPosition, int yPosition);

        /// <summary>
        /// フォーカストラッキングを解除するクエリを返す
        /// </summary>
        /// <returns></returns>
        public abstract Query CreateStopFocusTrackingQuery();

        /// <summary>
        /// OSD command, menu type and per-output mode have separate builders. The outputNumber for
        /// mode uses the same int as the dictionary keys from TryExtractOnScreenDestination and
        /// TryExtractOutputOnScreenList.
        /// </summary>
        public abstract Query CreateChangeOSDQuery(OSDCommand value);

        public abstract Query CreateChangeOSDMenuTypeQuery(OSD.MenuType type);

        /// <summary>
        /// 指定した出力先のオンスクリーンの表示状態を変更するクエリを返す
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="outputNumber">出力先の番号</param>
        /// <returns></returns>
        public abstract Query CreateChangeOSDModeQuery(OSD.OnScreen mode, int outputNumber);
        #endregion

        #region Focus Tracking
        /// <summary>
        /// 出力フォーカストラッキングを開始するクエリを返す
        /// </summary>
        /// <returns></returns>
        public abstract Query CreateStartFocusTrackingQuery(int xPosition, int yPosition, FocusDetectState focusDetectMode);

        /// <summary>
        /// These three mode builders take no arguments, unlike CreateStartFocusTrackingQuery, which
        /// needs a position and a FocusDetectState.
        /// </summary>
        public abstract Query CreateChangeFocusTrackingModeQuery();

        public abstract Query CreateChangeFocusOffModeQuery();

        public abstract Query CreateChangePeopleCatchModeQuery();

        public abstract Query CreateChangeAnimalsCatchModeQuery();
        #endregion

        /// <summary>
        /// Assign slots are picked by int. ExtractAssignMin and ExtractAssignMax return ints, and
        /// TryExtractAssignNameList maps int slot numbers to names.
        /// </summary>
        public abstract Query CreateAssignQuery(int number);

        public abstract Query CreateChangeFocusDetectFaceaeQuery(FocusDetectFaceaeState mode);

        public abstract Query CreateChangeFocusDetectEyeQuery(FocusDetectEyeState mode);

        public abstract Query CreateFocusTargetActionQuery(FocusTargetAction value);

        public abstract Query CreateChangeAutoFocusLockQuery(AutoFocusLockState mode);

        /// <summary>
        /// Both crop builders take a TargetCrop to choose which crop frame changes. The full form
        /// adds a width, which has CropFrameWidthMinKey and CropFrameWidthMaxKey limits. Neither
        /// builder takes a height.
        /// </summary>
        public abstract Query CreateChangeCropQuery(TargetCrop selectedTargetCrop, int x, int y, int width);

        public abstract Query CreateChangeCropPositionQuery(TargetCrop selectedTargetCrop, int x, int y);

        /// <summary>
        /// Output source crop is set per output number, the same int used as the key in
        /// ExtractOutputSourceCropList.
        /// </summary>
        public abstract Query CreateChangeOutputSorceCropQuery(int outputNumber, OutputSourceCrop selectedOutputSourceCrop);

        /// <summary>
        /// Audio level info is a string in both directions: ExtractAudioLevelInfo returns one, and
        /// this builder takes one.
        /// </summary>
        public abstract Query CreateAudioLevelInfoChangeQuery(string info);

        /// <summary>
        /// システムアクション命令を生成する。
        /// </summary>
        /// <param name="action">システムアクション</param>
        /// <returns>システムアクション命令</returns>
        public abstract Query CreateSystemActionQuery(SystemAction action);

        public abstract Query CreateChangeAutoTrackDisplaySizeOnOffQuery(bool value);

        /// <summary>
        /// Display size takes an int plus a sendRoundType flag, and sensitivity takes an int plus
        /// isLimitVersion. Both flags come from the caller rather than from state held by this
        /// class.
        /// </summary>
        public abstract Query CreateChangeAutoTrackDisplaySizeQuery(int value, bool sendRoundType);

        public abstract Query CreateChangeAutoTrackAutoZoomQuery(bool value);

        public abstract Query CreateChangeAutoTrackSensitivityQuery(int value, bool isLimitVersion);

        public abstract Query CreateChangeAutoTrackingQuery(bool value);

        /// <summary>
        /// The tracking target can be changed by tracked ID or by an int position. The silhouette
        /// builder also takes a position.
        /// </summary>
        public abstract Query CreateAutoTrackTargetChangeIDQuery(int id);

        public abstract Query CreateAutoTrackTargetChangePositionQuery(int x, int y);

        public abstract Query CreateAutoTrackSilhouettetChangePositionQuery(int x, int y);

        public abstract Query CreateAutoTrackStartPositionQuery();

        public abstract Query CreateAutoTrackSettingSetNumberChangeQuery(int num);

        public abstract Query CreateAutoTrackSaveSettingSetQuery();

        public abstract Query CreateAutoTrackSaveConfigQuery();

        /// <summary>
        /// Loop numbers are ints, whereas preset and trace numbers are passed as strings.
        /// </summary>
        public abstract Query CreateAutoLoopStartQuery(int number);

        public abstract Query CreateAutoLoopStopQuery();

        public abstract Query CreateAutoLoopLastUsedLoopNoChangeQuery(int number);
        #endregion

        #region Image
        /// <summary>
        /// 画像を取得して、Bitmapを返します。
        /// </summary>
        /// <returns>FetchResult</returns>
        public abstract Task<HttpCommunication.FetchResult> FetchImage();

        /// <summary>
        /// 指定したセッションから画像を取得して、Bitmapを返します。
        /// </summary>
        /// <param name="session">セッション</param>
        /// <returns>HttpCommunication.FetchResult</returns>
        public abstract Task<HttpCommunication.FetchResult> SpecifySessionFetchImage(string session);
        #endregion

        #region VideoStream
        /// <summary>
        /// 映像ストリームを取得して、指定したコールバックに渡します。
        /// </summary>
        /// <param name="callback">コールバック</param>
        public abstract Task FetchVideoStream(Action<bool, BitmapImage, bool> callback
                                , CancellationToken token);
        #endregion

        #region ModelSpecific
        /// <summary>
        /// カメラの機種固有の情報を取得します
        /// </summary>
        /// <returns>ModelSpecificResult</returns>
        public abstract Task<ModelSpecificResult> FetchModelSpecific();
        #endregion

        #region Information
        /// <summary>
        /// 情報を取得して、Information型のインスタンスを返します。
        /// </summary>
        /// <returns>IInformationResult</returns>
        public abstract Task<IInformationResult> GetInformation();

        /// <summary>
        /// 指定した情報を取得して、Information型のインスタンスを返します。
        /// </summary>
        /// <param name="informationParams">指定情報リスト</param>
        /// <returns>IInformationResult</returns>
        public abstract Task<IInformationResult> GetInformationParams(List<string> informationParams);
        #endregion

        #region MetaData
        /// <summary>
        /// メタデータを取得するのに必要なデータを送信する
        /// 通信が終了したらデータを返す
        /// </summary>
        /// <returns>データ</returns>
        public abstract Task FetchMetaDataStream(CancellationToken token, Action<MetaDataMessagePack> callback);
        /// <summary>
        /// メタデータを1回分だけ返す
        /// </summary>
        /// <returns>MetaData</returns>
        public abstract Task<bool> FetchOnceMetaData(string macaddress, CancellationToken token);
        #endregion

        #region AddonTracking
        /// <summary>
        /// AddonTracking-Configを取得する。
        /// </summary>
        public abstract Task<IAutoTrackConfigResult> GetAutoTrackConfig();

        /// <summary>
        /// AddonTracking-Infoを取得する。
        /// </summary>
        public abstract Task<IAutoTrackInfoResult> GetAutoTrackInfo();

        /// <summary>
        /// AddonTracking-ValidateConfigを取得する。
        /// </summary>
        public abstract Task<IAutoTrackValidateConfigResult> GetAutoTrackValidateConfig();

        /// <summary>
        /// AddonTracking-GetCapabilityを取得する。
        /// </summary>
        public abstract Task<IAutoTrackGetCapabilityResult> GetAutoTrackGetCapability();

        /// <summary>
        /// AddonTracking-SettingSetを取得する。
        /// </summary>
        public abstract Task<IAutoTrackSettingSetResult> GetAutoTrackSettingSet();

        /// <summary>
        /// AddonTracking-Limitationを取得する。
        /// </summary>
        public abstract Task<IAutoTrackLimitationResult> GetAutoTrackLimitation();
        #endregion

        #region AddonLoop
        /// <summary>
        /// AddonLoop-Configを取得する。
        /// </summary>
        public abstract Task<IAutoLoopConfigResult> GetAutoLoopConfig();

        /// <summary>
        /// AddonLoop-Infoを取得する。
        /// </summary>
        public abstract Task<IAutoLoopInfoResult> GetAutoLoopInfo();
        #endregion

        /// <summary>
        /// フォーカストラッキングキーが含まれているかどうかを返す
        /// </summary>
        public abstract bool ContainsFocusTrackingKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// フォーカストラッキング情報を得る
        /// マニュアルより
        /// off:0
        /// スポットトラッキング:1
        /// フィールドトラッキング:2
        /// .key:3
        /// 顔トラッキング:4
        /// .key:5
        /// 目トラッキング:6
        /// .key:7
        /// 人物発見:8
        /// .key:9
        /// 動物発見:10
        /// .key:11
        /// 20240910は、CXシリーズファームウェアVer.2.00以前と同様の値で取得する。
        /// 旧バージョンの値への変換は行わない。
        /// （保存された値には注意する）
        /// </summary>
        public abstract bool ExtractFocusTrackingFromInfo(Dictionary<string, string> infoValues);

        /// <summary>
        /// GetCameraState
        /// </summary>
        public abstract Task<GetCameraStateResult> GetCameraState();

        /// <summary>
        /// The result is a ProtocolType, whose only named member is WEBVIEW.
        /// </summary>
        public abstract ProtocolType GetProtocolType();

        /// <summary>
        /// The Contains... members answer presence only. Paired Extract... members that return a
        /// plain int, bool or enum have no failure signal in their signature, so the Contains check
        /// is how a caller learns an entry exists before extracting. TryExtract... members instead
        /// report presence through their bool result.
        /// </summary>
        public abstract bool ContainsPresetKey(Dictionary<string, string> infoValues);

        public abstract bool ContainsPresetMoveStatusKey(Dictionary<string, string> infoValues);

        public abstract bool ExtractPresetMoveStatusFromInfo(Dictionary<string, string> infoValues);

        public abstract bool ContainsPresetActionListKey(Dictionary<string, string> infoValues);

        public abstract bool ContainsWiperKey(Dictionary<string, string> infoValues);

        public abstract bool ContainsRecKey(Dictionary<string, string> infoValues);

        public abstract bool ContainPresetSavedListKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// Returns the current RecState and the list of states together through out parameters.
        /// </summary>
        public abstract bool TryExtractRec(Dictionary<string, string> infoValues, out RecState current, out List<RecState> values);

        public abstract bool TryExtractRecordingCommand(Dictionary<string, string> infoValues, out MediaRecordingCommand mode);

        /// <summary>
        /// The media recording readers take IReadOnlyDictionary. A Dictionary&lt;string, string&gt;
        /// implements that interface, so one info dictionary can be passed both to these and to the
        /// Dictionary-typed members.
        /// </summary>
        public abstract bool TryExtractMediaRecordingMain(IReadOnlyDictionary<string, string> infoValues, out int main);

        public abstract bool TryExtractMediaRecordingFunctionProxy(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingFunctionProxy proxy);

        public abstract bool TryExtractMediaRecordingFunctionSub(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingFunctionSub sub);

        public abstract bool TryExtractMediaRecordingFunctionAudio(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingFunctionAudio audio);

        public abstract bool TryExtractMediaRecordingFunctionChunk(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingFunctionChunk chunk);

        public abstract bool ExtractPresetShotUseStatusFromInfo(Dictionary<string, string> infoValues);

        public abstract bool ContainsPresetSpeedShotKey(Dictionary<string, string> infoValues);

        public abstract bool ContainsPresetTimeShotKey(Dictionary<string, string> infoValues);

        public abstract bool ContainsPresetShotKey(Dictionary<string, string> infoValues);

        public abstract bool ExtractPresetSavedListFromInfo(Dictionary<string, string> infoValues);

        /// <summary>
        /// Returns a PresetShotMinMax object directly, with no bool result. The presence checks
        /// declared nearby are ContainsPresetShotKey, ContainsPresetSpeedShotKey and
        /// ContainsPresetTimeShotKey.
        /// </summary>
        public abstract PresetShotMinMax ExtractPresetShotMinMaxFromInfo(Dictionary<string, string> infoValues);

        public abstract bool ContainsTraceListKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// Returns a list of TraceActionInfo. ContainsTraceListKey is the presence check named for
        /// it.
        /// </summary>
        public abstract List<TraceActionInfo> ExtractTraceListFromInfo(Dictionary<string, string> infoValues);

        public abstract bool ContainstTraceLastControledNumberKey(Dictionary<string, string> infoValues);

        public abstract int ExtractTraceLastControledNumber(Dictionary<string, string> infoValues);

        public abstract bool ContainsPresetLastControledNumberKey(Dictionary<string, string> infoValues);

        public abstract int ExtractPresetLastControledNumber(Dictionary<string, string> infoValues);

        public abstract bool ContainsTraceStateKey(Dictionary<string, string> infoValues);

        public abstract TraceState ExtractTraceState(Dictionary<string, string> infoValues);

        public abstract List<PresetActionInfo> ExtractPresetListFromInfo(Dictionary<string, string> infoValues);

        public abstract bool ContainsPresetListKey(Dictionary<string, string> infoValues);

        public abstract bool ContainsTallyLampModeKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// Tally has two readers: one returns the mode as a TallyLampState, the other the lamp
        /// itself as a bool.
        /// </summary>
        public abstract TallyLampState ExtractTallyLampModeState(Dictionary<string, string> infoValues);

        public abstract bool ContainsTallyLampKey(Dictionary<string, string> infoValues);

        public abstract bool ExtractTallyLampState(Dictionary<string, string> infoValues);

        public abstract bool ContainsStandbyKey(Dictionary<string, string> infoValues);

        public abstract Standby.Status ExtractStandbyStatus(Dictionary<string, string> infoValues);

        /// <summary>
        /// The current menu type is nullable, so it can be absent while the list of types is still
        /// returned.
        /// </summary>
        public abstract bool TryExtractOSDMenuType(Dictionary<string, string> infoValues, out OSD.MenuType? mode, out List<OSD.MenuType> list);

        /// <summary>
        /// These dictionaries are keyed by output number. The second form gives each output a list
        /// of on-screen states rather than a single state.
        /// </summary>
        public abstract bool TryExtractOnScreenDestination(Dictionary<string, string> infoValues, out Dictionary<int, OSD.OnScreen> onScreenList);

        public abstract bool TryExtractOutputOnScreenList(Dictionary<string, string> infoValues, out Dictionary<int, List<OSD.OnScreen>> onScreenList);

        public abstract bool ContainOSDMenu(Dictionary<string, string> infoValues);

        public abstract bool TryExtractOutputDestinationList(Dictionary<string, string> infoValues, out Dictionary<int, OutputDestination> outputList);

        /// <summary>
        /// 出力情報を抽出する
        /// </summary>
        /// <param name="infoValues">情報キーバリュー</param>
        /// <param name="outputInfos">出力情報</param>
        /// <returns>結果</returns>
        public abstract bool TryExtractOutputInformationList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, OutputInformation> outputInfos);

        /// <summary>
        /// LUTを使用しているかどうかの値を抽出する
        /// </summary>
        /// <param name="infoValues">情報キーバリュー</param>
        /// <param name="outputLut">LUTを使用しているかどうか</param>
        /// <returns>結果</returns>
        public abstract bool TryExtractOutputIsUsingLutList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, bool> outputLut);

        /// <summary>
        /// ViewAssistを使用しているかどうかの値を抽出する
        /// </summary>
        /// <param name="infoValues">情報キーバリュー</param>
        /// <param name="outputViewAssist">ViewAssistを使用しているかどうか</param>
        /// <returns>結果</returns>
        public abstract bool TryExtractOutputIsUsingViewAssistList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, bool> outputViewAssist);
        /// <summary>
        /// media statusを抽出する
        /// </summary>
        /// <param name="infoValues"></param>
        /// <param name="mediaStatusList"></param>
        /// <returns></returns>
        public abstract bool TryExtractMediaStatusList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, MediaStatus> mediaStatusList);
        /// <summary>
        /// media remaining timeを抽出する
        /// </summary>
        /// <param name="infoValues"></param>
        /// <param name="mediaRemainingTimeList"></param>
        /// <returns></returns>
        public abstract bool TryExtractMediaRemainingTimeList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, int> mediaRemainingTimeList);
        /// <summary>
        /// 録画ステータスを抽出する
        /// </summary>
        /// <param name="infoValues"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public abstract bool TryExtractMediaRecordingStatus(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingStatus status);
        /// <summary>
        /// 連続録画ステータスを抽出する
        /// </summary>
        /// <param name="infoValues"></param>
        /// <param name="status"></param>
        /// <returns></returns>
        public abstract bool TryExtractMediaRecordingContinuousStatus(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingContinuousStatus status);
        /// <summary>
        /// 録画モードを抽出する
        /// </summary>
        /// <param name="infoValues"></param>
        /// <param name="mode"></param>
        /// <returns></returns>
        public abstract bool TryExtractMediaRecordingMode(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingMode mode);

        /// <summary>
        /// 録画コマンドを抽出する
        /// </summary>
        /// <param name="infoValues"></param>
        /// <param name="command"></param>
        /// <returns></returns>
        public abstract bool TryExtractMediaRecordingCommand(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingCommand command);

        /// <summary>
        /// 録画情報を抽出する
        /// </summary>
        /// <param name="infoValues"></param>
        /// <param name="recordInfoList"></param>
        /// <returns></returns>
        public abstract bool TryExtractMediaRecordInformationList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, OutputInformation> recordInfoList);
        /// <summary>
        /// StandbyHeaderを含んでいるかどうか
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public abstract bool ContainStandbyHeader(HttpCommunication.FetchResult result);

        /// <summary>
        /// These header checks classify a raw FetchResult, unlike the other readers, which take
        /// info dictionaries.
        /// </summary>
        public abstract bool ContainSwitchStandbyHeader(HttpCommunication.FetchResult result);

        public abstract bool ContainSwitchIdleHeader(HttpCommunication.FetchResult result);

        public abstract bool ContainErrorHeader(HttpCommunication.FetchResult result);

        public abstract bool ContainUnknownConnectionIDHeader(HttpCommunication.FetchResult result);

        /// <summary>
        /// This member and ContainUnknownConnectionIDHeader are separate. Their names differ by the
        /// case of Id and by the Error suffix, so choose by the exact name.
        /// </summary>
        public abstract bool ContainUnknownConnectionIdErrorHeader(HttpCommunication.FetchResult result);

        public abstract bool ContainsStandbyListKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// Checks for a standby entry inside the standby list; ContainsStandbyListKey checks only
        /// the list key itself.
        /// </summary>
        public abstract bool ContainsStandbyInStandbyList(Dictionary<string, string> infoValues);

        public abstract bool ContainsAssignMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractAssignMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsAssignMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractAssignMax(Dictionary<string, string> infoValues);

        public abstract bool TryExtractAssignNameList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, string> assignNameList);

        public abstract bool ContainsWhiteBalanceModeKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// Returns a nullable WhiteBalanceMode, and ExtractColorTemperatureValue returns a nullable
        /// int. A caller must handle null even after the matching Contains check succeeds.
        /// </summary>
        public abstract WhiteBalanceMode? ExtractWhiteBalanceMode(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceModeListKey(Dictionary<string, string> infoValues);

        public abstract List<WhiteBalanceMode> ExtractWhiteBalanceModeList(Dictionary<string, string> infoValues);

        public abstract bool ContainsColorTemperatureValueKey(Dictionary<string, string> infoValues);

        public abstract int? ExtractColorTemperatureValue(Dictionary<string, string> infoValues);

        public abstract bool ContainsColorTemperatureValueListKey(Dictionary<string, string> infoValues);

        public abstract List<int> ExtractColorTemperatureValueList(Dictionary<string, string> infoValue);

        /// <summary>
        /// All three outputs are nullable, so the value may be known while its range is not.
        /// </summary>
        public abstract bool TryExtractKelvinCCValue(Dictionary<string, string> infoValues, out int? kelvinCCValue, out int? kelvinCCMinValue, out int? kelvinCCMaxValue);

        public abstract bool TryExtractAWBLockValue(Dictionary<string, string> infoValues, out WhiteBalance.AWBLock? value);

        public abstract bool ContainsWhiteBalanceRBGainKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// ExtractWhiteBalanceRGain and ExtractWhiteBalanceBGain sit beside
        /// ContainsWhiteBalanceRBGainKey. They are different members from ExtractWhiteBalanceRGAIN,
        /// ExtractWhiteBalanceGGAIN and ExtractWhiteBalanceBGAIN further down, whose names differ
        /// only in capitalisation.
        /// </summary>
        public abstract int ExtractWhiteBalanceRGain(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceBGain(Dictionary<string, string> infoValues);

        /// <summary>
        /// From here, each image setting has six members: Contains and Extract for the value, for
        /// its Min and for its Max. Every Extract returns int, so reading a full range takes three
        /// Contains checks and three extractions.
        /// </summary>
        public abstract bool ContainsSharpnessLevelKey(Dictionary<string, string> infoValues);

        public abstract int ExtractSharpnessLevel(Dictionary<string, string> infoValues);

        public abstract bool ContainsSharpnessLevelMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractSharpnessLevelMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsSharpnessLevelMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractSharpnessLevelMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsSharpnessLimitKey(Dictionary<string, string> infoValues);

        public abstract int ExtractSharpnessLimit(Dictionary<string, string> infoValues);

        public abstract bool ContainsSharpnessLimitMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractSharpnessLimitMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsSharpnessLimitMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractSharpnessLimitMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackMasterPedestalKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterPedestal(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackMasterPedestalMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterPedestalMin(Dictionary<string, string> infoValues);
        public abstract bool ContainsBlackMasterPedestalMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterPedestalMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackMasterBlackRedKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterBlackRed(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackMasterBlackRedMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterBlackRedMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackMasterBlackRedMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterBlackRedMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackMasterBlackBlueKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterBlackBlue(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackMasterBlackBlueMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterBlackBlueMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackMasterBlackBlueMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackMasterBlackBlueMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaLebelKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaLebel(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaLebelMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaLebelMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaLebelMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaLebelMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaRangeKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaRange(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaRangeMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaRangeMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaRangeMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaRangeMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaPointKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaPoint(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaPointMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaPointMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsBlackGammaPointMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractBlackGammaPointMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneeSlopeKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneeSlope(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneeSlopeMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneeSlopeMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneeSlopeMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneeSlopeMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneePointKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneePoint(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneePointMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneePointMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneePointMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneePointMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneeSaturationKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneeSaturation(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneeSaturationMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneeSaturationMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsKneeSaturationMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractKneeSaturationMax(Dictionary<string, string> infoValues);
        /// <summary>
        /// Note the capitalised GAIN: ExtractWhiteBalanceRGAIN belongs to the per-channel red gain
        /// key, not to the combined RB key read alongside ExtractWhiteBalanceRGain.
        /// </summary>
        public abstract bool ContainsWhiteBalanceRGainKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceRGAIN(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceRGainMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceRGainMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceRGainMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceRGainMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceGGainKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceGGAIN(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceGGainMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceGGainMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceGGainMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceGGainMax(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceBGainKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceBGAIN(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceBGainMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceBGainMin(Dictionary<string, string> infoValues);

        public abstract bool ContainsWhiteBalanceBGainMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractWhiteBalanceBGainMax(Dictionary<string, string> infoValues);

        /// <summary>
        /// Exposure readers report through out parameters with nullable current values. The
        /// signature allows a true result with a null current value, so check both.
        /// </summary>
        public abstract bool TryExtractShootingMode(Dictionary<string, string> infoValues, out Exposure.ShootingMode? mode);

        public abstract bool TryExtractShootingModeList(Dictionary<string, string> infoValues, out List<Exposure.ShootingMode> mode);

        public abstract bool TryExtractExposureCompensation(Dictionary<string, string> infoValues, out double? current, out double? min, out double? max);

        public abstract bool TryExtractIrisMode(Dictionary<string, string> infoValues, out Exposure.IrisMode? mode, out List<Exposure.IrisMode> list);

        public abstract bool TryExtractIrisFTMode(Dictionary<string, string> infoValues, out Exposure.IrisFTMode? mode, out List<Exposure.IrisFTMode> list);

        public abstract bool TryExtractIris(Dictionary<string, string> infoValues, out double? current, out List<double> list);

        public abstract bool TryExtractIrisTValue(Dictionary<string, string> infoValues, out double? current, out List<double> list);

        public abstract bool ContainIrisShift(Dictionary<string, string> infoValues);

        public abstract bool ContainIrisTShift(Dictionary<string, string> infoValues);
        public abstract bool TryExtractIsoGainMode(Dictionary<string, string> infoValues, out IsoGainMode? mode, out List<IsoGainMode> list);

        /// <summary>
        /// The gain and ISO mode readers also output canChangeMode, a nullable bool, alongside the
        /// mode and the list.
        /// </summary>
        public abstract bool TryExtractGainMode(Dictionary<string, string> infoValues, out Exposure.GainMode? mode, out List<Exposure.GainMode> list, out bool? canChangeMode);

        /// <summary>
        /// Gain comes both as a min/max range and as a discrete list, so a caller can use whichever
        /// one is filled.
        /// </summary>
        public abstract bool TryExtractGain(Dictionary<string, string> infoValues, out double? current, out double? min, out double? max, out List<double> list);

        public abstract bool TryExtractGainIncrement(Dictionary<string, string>  infoValues, out Exposure.GainIncrement? current, out List<Exposure.GainIncrement> list);

        public abstract bool TryExtractIsoMode(Dictionary<string, string> infoValues, out Exposure.IsoMode? mode, out List<Exposure.IsoMode> list, out bool? canChangeMode);

        public abstract bool TryExtractIso(Dictionary<string, string> infoValues, out int? current, out List<int> list);
        /// <summary>
        /// Base ISO stays a string in both directions: this current value, the list below and
        /// CreateChangeExposureBaseIsoQuery all use string.
        /// </summary>
        public abstract bool TryExtractBaseIsoValue(Dictionary<string, string> infoValues, out string current);

        public abstract bool TryExtractBaseIsoList(Dictionary<string, string> infoValues, out List<string> list);

        public abstract bool TryExtractNdFilterMode(Dictionary<string, string> infoValues, out Exposure.NdFilterMode? mode, out List<Exposure.NdFilterMode> list);

        public abstract bool TryExtractNdFilter(Dictionary<string, string> infoValues, out int? current, out List<int> list);

        /// <summary>
        /// Unlike the other exposure readers, the current value here is a non-nullable int, with no
        /// list.
        /// </summary>
        public abstract bool TryExtractEnhancedNdFilter(Dictionary<string, string> infoValues, out int current);

        public abstract bool TryExtractShutterSpeedMode(Dictionary<string, string> infoValues, out Exposure.ShutterSpeedMode? mode, out List<Exposure.ShutterSpeedMode> list);

        /// <summary>
        /// One call returns three shutter forms: speeds as int with a list, angles as double with a
        /// list, and clear scan as double with min and max. These match the argument types of
        /// CreateChangeExposureShutterSpeedQuery (int), CreateChangeExposureAngleQuery (double) and
        /// CreateChangeExposureClearScanQuery (double).
        /// </summary>
        public abstract bool TryExtractShutterSpeed(Dictionary<string, string> infoValues,
            out int? shutterCurrent, out List<int> shutterList,
            out double? angleCurrent, out List<double> angleList,
            out double? clearScanCurrent, out double? clearScanMin, out double? clearScanMax);

        public abstract bool TryExtractInfraredMode(Dictionary<string, string> infoValues, out InfraredState mode);

        #region ImageDetail

        #region Knee

        public abstract bool TryImageDetailKneeActive(Dictionary<string, string> infoValues, out ImageDetail.KneeActive? mode, out List<ImageDetail.KneeActive> list);

        public abstract bool TryImageDetailKneeAutomatic(Dictionary<string, string> infoValues, out ImageDetail.KneeAutomatic? mode, out List<ImageDetail.KneeAutomatic> list);

        #endregion Knee

        #endregion ImageDetail

        public abstract bool ContainsFocuscModeKey(Dictionary<string, string> infoValues);

        public abstract Focus.Mode ExtractFocusMode(Dictionary<string, string> infoValues);

        public abstract bool ContainsFocusFrameCenterKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// The frame center and frame size readers take IReadOnlyDictionary, while their Contains
        /// checks take Dictionary. A single Dictionary&lt;string, string&gt; serves both.
        /// </summary>
        public abstract (int x, int y) ExtractFocusFrameCenter(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsFocusFrameSizeKey(Dictionary<string, string> infoValues);

        public abstract (int width, int height) ExtractFocusFrameSize(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool TryExtractFocusFrameListKey(IReadOnlyDictionary<string, string> infoValues, out List<FocusFrameType> list);

        /// <summary>
        /// Pan, tilt, zoom and focus speed bounds each have a Contain and Extract pair returning
        /// int. ExtractFocusSpeedMin is declared further down, after TryExtractIsUsingLookFile,
        /// rather than beside ContainFocusSpeedMinKey.
        /// </summary>
        public abstract bool ContainPanSpeedMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractPanSpeedMax(Dictionary<string, string> infoValues);

        public abstract bool ContainPanSpeedMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractPanSpeedMin(Dictionary<string, string> infoValues);

        public abstract bool ContainTiltSpeedMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractTiltSpeedMax(Dictionary<string, string> infoValues);

        public abstract bool ContainTiltSpeedMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractTiltSpeedMin(Dictionary<string, string> infoValues);

        public abstract bool ContainZoomSpeedMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractZoomSpeedMax(Dictionary<string, string> infoValues);

        public abstract bool ContainZoomSpeedMinKey(Dictionary<string, string> infoValues);

        public abstract int ExtractZoomSpeedMin(Dictionary<string, string> infoValues);

        public abstract bool ContainFocusSpeedMaxKey(Dictionary<string, string> infoValues);

        public abstract int ExtractFocusSpeedMax(Dictionary<string, string> infoValues);

        public abstract bool ContainFocusSpeedMinKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// These three checks report presence only. One-shot and clear scan shift have no Extract
        /// counterpart in this class.
        /// </summary>
        public abstract bool ContainOneShotKey(Dictionary<string, string> infoValues);

        public abstract bool ContainClearScanShift(Dictionary<string, string> infoValues);

        public abstract bool ContainWhiteBlanceCC(Dictionary<string, string> infoValues);

        public abstract bool ContainsCustomPictureListKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// Returns the custom picture entries as a list of CustomPictureRowActionInfo.
        /// </summary>
        public abstract List<CustomPictureRowActionInfo> ExtractCustomPictureListFromInfo(Dictionary<string, string> infoValues);

        public abstract bool ContainsCustomPictureKey(Dictionary<string, string> infoValues);

        public abstract int ExtractCustomPictureValue(Dictionary<string, string> infoValues);

        public abstract bool TryExtractCameraSeries(Dictionary<string, string> infoValues, out CameraSeries value);

        /// <summary>
        /// Gamma comes with a nullable ColorSpace, while TryExtractColorSpace below outputs a
        /// non-nullable one. The two readers therefore differ in how an absent colour space can
        /// appear.
        /// </summary>
        public abstract bool TryExtractGamma(IReadOnlyDictionary<string, string> infoValues, out Gamma gamma, out ColorSpace? colorSpace);

        public abstract bool TryExtractColorSpace(IReadOnlyDictionary<string, string> infoValues, out ColorSpace colorSpace);

        public abstract bool TryExtractIsUsingLookFile(IReadOnlyDictionary<string, string> infoValues, out bool isUsingLookFile);

        public abstract int ExtractFocusSpeedMin(Dictionary<string, string> infoValues);

        /// <summary>
        /// The lens readers output the mount status as a bool, the name as a string, and each of
        /// the focus, iris and zoom switches as its own enum type.
        /// </summary>
        public abstract bool TryExtractLensMountStatus(IReadOnlyDictionary<string, string> infoValues, out bool status);

        public abstract bool TryExtractLensName(IReadOnlyDictionary<string, string> infoValues, out string name);

        public abstract bool TryExtractLensFocusSwitchStatus(IReadOnlyDictionary<string, string> infoValues, out LensFocusSwitch status);

        public abstract bool TryExtractLensIrisSwitchStatus(IReadOnlyDictionary<string, string> infoValues, out LensIrisSwitch status);

        public abstract bool TryExtractLensZoomSwitchStatus(IReadOnlyDictionary<string, string> infoValues, out LensZoomSwitch status);

        public abstract bool TryExtractFocusDetect(Dictionary<string, string> infoValues, out FocusDetectState mode);

        public abstract bool TryExtractFocusDetectList(Dictionary<string, string> infoValues, out List<FocusDetectState> list);

        public abstract bool ContainsFocusDetectFaceaeListKey(Dictionary<string, string> infoValues);

        public abstract bool TryExtractFocusDetectFaceae(Dictionary<string, string> infoValues, out FocusDetectFaceaeState mode);

        public abstract bool ContainsFocusDetectEyeListKey(Dictionary<string, string> infoValues);

        public abstract bool TryExtractFocusDetectEye(Dictionary<string, string> infoValues, out FocusDetectEyeState mode);

        public abstract bool ContainsFocusTargetActionListKey(Dictionary<string, string> infoValues);

        public abstract bool TryExtractAutoFocusLock(Dictionary<string, string> infoValues, out AutoFocusLockState mode);

        public abstract bool ContainsAssistFocusGuide(Dictionary<string, string> infoValues);

        public abstract bool ContainsCropCountKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// ExistsCrop and TryExtractContainsCrop both answer whether a crop is present; the latter
        /// answers separately for two crops, as containsCrop1 and containsCrop2.
        /// </summary>
        public abstract bool ExistsCrop(Dictionary<string, string> infoValues);

        public abstract bool TryExtractContainsCrop(Dictionary<string, string> infoValues, out bool containsCrop1, out bool containsCrop2);

        public abstract bool ContainsCropKey(Dictionary<string, string> infoValues);

        public abstract List<CropActionInfo> ExtractCropList(Dictionary<string, string> infoValues);

        public abstract bool ContainsOutputSourceCropSelectableItemsKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// Both crop-output readers return dictionaries keyed by int output number: the selectable
        /// items as a list per output, and the current choice as one value per output.
        /// </summary>
        public abstract Dictionary<int, List<OutputSourceCrop>> ExtractOutputSourceCropSelectableItemsList(Dictionary<string, string> infoValues);

        public abstract bool ContainsOutputSourceCropKey(Dictionary<string, string> infoValues);

        public abstract Dictionary<int, OutputSourceCrop> ExtractOutputSourceCropList(Dictionary<string, string> infoValues);

        public abstract bool ContainsSystemActionListKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// Looks for a save entry inside the system action list, not for the list key itself, which
        /// ContainsSystemActionListKey covers.
        /// </summary>
        public abstract bool ContainsSaveInSystemActionList(Dictionary<string, string> infoValues);

        public abstract bool ContainsSystemStatus(Dictionary<string, string> infoValues);

        public abstract SystemStatus ExtractSystemStatus(Dictionary<string, string> infoValues);

        public abstract bool ContainsColorbarModeKey(Dictionary<string, string> infoValues);

        public abstract bool ExtractColorbarMode(Dictionary<string, string> infoValues);

        public abstract bool TryExtractHardwareName(IReadOnlyDictionary<string, string> infoValues, out string name);

        public abstract bool TryExtractFirmwareVersion(IReadOnlyDictionary<string, string> infoValues, out string version);

        /// <summary>
        /// Synchronous, unlike GetOpenSession; returns the session ID as a string.
        /// </summary>
        public abstract string GetSessionId();

        public abstract bool ContainsPresetThumbnailIdKey(Dictionary<string, string> infoValues);

        public abstract bool ContainsTraceThumbnailIdKey(Dictionary<string, string> infoValues);

        public abstract bool ContainsPresetFreezeKey(Dictionary<string, string> infoValues);

        /// <summary>
        /// The power readers output strings rather than numbers, so callers parse source, volt,
        /// minute and percent themselves. ExtractPowerCondition gives a typed PowerCondition
        /// instead.
        /// </summary>
        public abstract bool TryExtractPowerSource(IReadOnlyDictionary<string, string> infoValues, out string source);

        public abstract bool TryExtractPowerVolt(IReadOnlyDictionary<string, string> infoValues, out string volt);

        public abstract bool TryExtractPowerMinute(IReadOnlyDictionary<string, string> infoValues, out string minute);

        public abstract bool TryExtractPowerPercent(IReadOnlyDictionary<string, string> infoValues, out string percent);

        public abstract bool ContainsPowerCondition(Dictionary<string, string> infoValues);

        public abstract PowerCondition ExtractPowerCondition(Dictionary<string, string> infoValues);

        public abstract bool ContainsAudioLevelInfoKey(Dictionary<string, string> infoValues);

        public abstract string ExtractAudioLevelInfo(IReadOnlyDictionary<string, string> infoValues);

        /// <summary>
        /// Audio levels have a Contains/Extract pair per channel for four channels, plus a peak
        /// pair per channel. Contains takes Dictionary and Extract takes IReadOnlyDictionary, and
        /// both accept the same Dictionary&lt;string, string&gt;.
        /// </summary>
        public abstract bool ContainsAudioLevelCh1Key(Dictionary<string, string> infoValues);

        public abstract int ExtractAudioLevelCh1(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsAudioLevelCh2Key(Dictionary<string, string> infoValues);

        public abstract int ExtractAudioLevelCh2(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsAudioLevelCh3Key(Dictionary<string, string> infoValues);

        public abstract int ExtractAudioLevelCh3(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsAudioLevelCh4Key(Dictionary<string, string> infoValues);

        public abstract int ExtractAudioLevelCh4(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsAudioLevelCh1PeakKey(Dictionary<string, string> infoValues);

        public abstract int ExtractAudioLevelCh1Peak(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsAudioLevelCh2PeakKey(Dictionary<string, string> infoValues);

        public abstract int ExtractAudioLevelCh2Peak(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsAudioLevelCh3PeakKey(Dictionary<string, string> infoValues);

        public abstract int ExtractAudioLevelCh3Peak(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsAudioLevelCh4PeakKey(Dictionary<string, string> infoValues);

        public abstract int ExtractAudioLevelCh4Peak(IReadOnlyDictionary<string, string> infoValues);

        public abstract bool ContainsWhiteLevel100Key(Dictionary<string, string> infoValues);

        /// <summary>
        /// Returns a WhiteLevel100Mode directly, so ContainsWhiteLevel100Key is the presence check
        /// to run before calling it.
        /// </summary>
        public abstract WhiteLevel100Mode ExtractWhiteLevel100(IReadOnlyDictionary<string, string> infoValues);
        #region common
        /// <summary>
        /// Chooses between exactly two scheme prefixes, both ending in "://", so callers append the
        /// host and port directly.
        /// </summary>
        protected static string GetScheme(bool isSSL)
        {
            return isSSL ? "https://" : "http://";
        }

        /// <summary>
        /// Splits on carriage return, line feed or CRLF and drops empty pieces. Whether a CRLF
        /// counts as one separator or two, the empty piece two would leave is removed, so
        /// "a\r\nb\n\nc" gives ["a", "b", "c"]. Lines made only of spaces are kept. A null src
        /// returns null through the null-conditional, so callers check for null before iterating.
        /// </summary>
        protected static string[] SplitLine(string src)
        {
            return src?.Split(new string[] { "\r", "\n", "\r\n" },
                                StringSplitOptions.RemoveEmptyEntries);
        }

        protected virtual string ToUrlString(Query q, string path)
        {
            return $"{GetScheme(IsSsl)}{Host}:{PortNo}/{path}/{q}";
        }
        #endregion

        protected virtual string ToSettingWebAppUrlString()
        {
            return $"{GetScheme(IsSsl)}{Host}:{PortNo}";
        }

        #region Query
        /// <summary>
        /// A plain holder for one command and its parameters. Nothing in it validates or escapes,
        /// and ToString produces the text that ToUrlString places after the path.
        /// </summary>
        public class Query
        {
            public string Command { get; set; }
            /// <summary>
            /// May be null or empty; either way ToString returns Command alone. Pairs are written
            /// in the dictionary's enumeration order.
            /// </summary>
            public IDictionary<string, string> Parameters { get; set; }

            /// <summary>
            /// Joins each pair as key=value and the pairs with &amp;, then attaches them to Command
            /// with ?. For Command "cmd" and pairs a→1, b→2, the result is "cmd?a=1&amp;b=2". Keys
            /// and values are not URL-encoded.
            /// </summary>
            public override string ToString()
            {
                // string.Join treats a null element as empty, so a pair with a null value becomes
                // "key=".
                var parms = Parameters == null ? string.Empty :
                                                string.Join(
                                                    "&",
                                                    Parameters.Select(p => string.Join("=", new[] { p.Key, p.Value })).ToArray());
                // An empty parameter string means no ? is added. With parameters present, a null
                // Command gives "?a=1", because string.Join writes null as empty.
                return parms == string.Empty ? Command :
                                                string.Join("?", Command, parms);
            }
        }
        #endregion
        /// <summary>
        /// Created once, when the instance is constructed, and exposed only to subclasses. Every
        /// use on one instance draws from the same sequence.
        /// </summary>
        protected Random R { get; } = new Random();

    }
}
