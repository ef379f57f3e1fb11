/*
 * Translates between the text values of the camera's web API and the controller's enum, bool and
 * number state, in both directions. Private converters lowercase the incoming text and map it to
 * enum members, falling back to a default such as Off, None or IpStreaming for unknown text, and
 * map enum members back to request strings. The public overrides each take one key/value
 * dictionary and pull out one piece of exposure data: shooting mode, compensation, iris, ISO/gain
 * or gain increment. Each override returns true when it found at least one usable value.
 * TryExtractShootingMode keeps the last shooting, scene and exposure values in fields, so its
 * result depends on earlier calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ImTools;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.Exposure;
using System.Text.Json;
using System.Text.Json.Serialization;
using Redux;

namespace MultiCameraController.Models.Middlewares
{
	/// <summary>
	/// WebApi反映の基幹クラス
	/// </summary>
	public partial class Webview : CameraProtocol
    {
		#region プライベート関数

		/// <summary>
		/// カメラシリーズ（機種）を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のカメラシリーズ（機種）</param>
		/// <returns>変換後のカメラシリーズ（機種）</returns>
		private CameraSeries ConvertStringToCameraSeries(string input)
        {
            // Matching is exact and case-sensitive on the series code, and any code not listed,
            // including null, falls back to IpStreaming, so an unknown model is handled as an IP
            // streaming camera rather than rejected.
            return input switch
            {
                //IPストリーミングカメラ
                "110" => CameraSeries.IpStreaming,
                "111" => CameraSeries.IpStreaming,
                "112" => CameraSeries.IpStreaming,
                //フルサイズシネマカメラ
                "501" => CameraSeries.CinemaEOS,
                "502" => CameraSeries.CinemaEOS,
                //X-Series
                "503" => CameraSeries.XSeries,

                _ => CameraSeries.IpStreaming
            };
        }

		/// <summary>
		/// Lens/Focus/Iris/Zoom/方式：AF/MF を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のLens/Focus/Iris/Zoom/方式：AF/MF</param>
		/// <returns>変換後のLens/Focus/Iris/Zoom/方式：AF/MF</returns>
		private LensFocusSwitch ConvertStringToLensFocusSwitch(string input)
        {
            // ToLower is called directly, so callers must pass a non-null string; matching is
            // case-insensitive, so "AF" and "af" both give AF, and anything else gives None.
            return input.ToLower() switch
            {
                "af" => LensFocusSwitch.AF,
                "mf" => LensFocusSwitch.MF,
                _ => LensFocusSwitch.None,
            };
        }

		/// <summary>
		/// Lens/Focus/Iris/Zoom/方式：Auto/Manual を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のLens/Focus/Iris/Zoom/方式：Auto/Manual</param>
		/// <returns>変換後のLens/Focus/Iris/Zoom/方式：Auto/Manual</returns>
		private LensIrisSwitch ConvertStringToLensIrisSwitch(string input)
        {
            // Same case-insensitive pattern as the focus switch; the input must be non-null, and
            // text other than auto or manual yields None rather than a default mode.
            return input.ToLower() switch
            {
                "auto" => LensIrisSwitch.Auto,
                "manual" => LensIrisSwitch.Manual,
                _ => LensIrisSwitch.None
            };
        }

		/// <summary>
		/// Lens/Focus/Iris/Zoom/方式：Servo/Manual を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のLens/Focus/Iris/Zoom/方式：Servo/Manual</param>
		/// <returns>変換後のLens/Focus/Iris/Zoom/方式：Servo/Manual</returns>
		private LensZoomSwitch ConvertStringToLensZoomSwitch(string input)
        {
            // "manual" appears here and in the iris switch but maps to a different enum in each,
            // so which converter is called decides the meaning; unknown text yields None.
            return input.ToLower() switch
            {
                "servo" => LensZoomSwitch.Servo,
                "manual" => LensZoomSwitch.Manual,
                _ => LensZoomSwitch.None
            };
        }

		/// <summary>
		/// 各種検知(サブ機能で設定した)情報を変換するメソッド
		/// </summary>
		/// <param name="input">変換前の各種検知(サブ機能で設定した)情報</param>
		/// <returns>変換後の各種検知(サブ機能で設定した)情報</returns>
		private FocusDetectState ConvertStringToFocusDetect(string input)
        {
            // Unrecognized text maps to Off, the same value as an explicit "off", so a caller
            // cannot tell an unknown detection value from detection being switched off.
            return input.ToLower() switch
            {
                "off" => FocusDetectState.Off,
                "faceonly" => FocusDetectState.FaceOnly,
                "facecatch" => FocusDetectState.FaceCatch,
                "ppl_only" => FocusDetectState.PeopleOnly,
                "ppl_catch" => FocusDetectState.PeopleCatch,
                "anml_only" => FocusDetectState.AnimalsOnly,
                "anml_catch" => FocusDetectState.AnimalsCatch,
                _ => FocusDetectState.Off
            };
        }

		/// <summary>
		/// FaceAE State を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のFaceAE State</param>
		/// <returns>変換後のFaceAE State</returns>
		private FocusDetectFaceaeState ConvertStringToFocusDetectFaceae(string input)
        {
            // Unknown text collapses to Off; together with ConvertFocusDetectFaceaeToString this
            // normalizes the value, e.g. "ON" becomes On and then "on", while "x" becomes Off and
            // then "off".
            return input.ToLower() switch
            {
                "off" => FocusDetectFaceaeState.Off,
                "on" => FocusDetectFaceaeState.On,
                _ => FocusDetectFaceaeState.Off
            };
        }

		/// <summary>
		/// FaceAE State を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のFaceAE State</param>
		/// <returns>変換後のFaceAE State</returns>
		private string ConvertFocusDetectFaceaeToString(FocusDetectFaceaeState input)
        {
            // Reverse of ConvertStringToFocusDetectFaceae; any enum value other than On or Off
            // produces an empty string instead of a default.
            return input switch
            {
                FocusDetectFaceaeState.On => "on",
                FocusDetectFaceaeState.Off => "off",
                _ => string.Empty
            };
        }

		/// <summary>
		/// Eye State を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のEye State</param>
		/// <returns>変換後のEye State</returns>
		private FocusDetectEyeState ConvertStringToFocusDetectEye(string input)
        {
            // Case-insensitive on/off parse; the input must be non-null, and any other text is
            // treated as Off.
            return input.ToLower() switch
            {
                "off" => FocusDetectEyeState.Off,
                "on" => FocusDetectEyeState.On,
                _ => FocusDetectEyeState.Off
            };
        }

		/// <summary>
		/// Eye State を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のEye State</param>
		/// <returns>変換後のEye State</returns>
		private string ConvertFocusDetectEyeToString(FocusDetectEyeState input)
        {
            // Only On and Off have request strings; any other member yields string.Empty.
            return input switch
            {
                FocusDetectEyeState.On => "on",
                FocusDetectEyeState.Off => "off",
                _ => string.Empty
            };
        }

		/// <summary>
		/// AF Lock State を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のAF Lock State</param>
		/// <returns>変換後のAF Lock State</returns>
		private AutoFocusLockState ConvertStringToAutoFocusLock(string input)
        {
            // Same on/off rule as the other lock and detect flags: the input must be non-null, and
            // unknown text reads as Off.
            return input.ToLower() switch
            {
                "off" => AutoFocusLockState.Off,
                "on" => AutoFocusLockState.On,
                _ => AutoFocusLockState.Off
            };
        }

		/// <summary>
		/// AF Lock State を変換するメソッド
		/// </summary>
		/// <param name="input">変換前のAF Lock State</param>
		/// <returns>変換後のAF Lock State</returns>
		private string ConvertAutoFocusLockToString(AutoFocusLockState input)
        {
            // Reverse of ConvertStringToAutoFocusLock; members other than On and Off give an empty
            // string.
            return input switch
            {
                AutoFocusLockState.On => "on",
                AutoFocusLockState.Off => "off",
                _ => string.Empty
            };
        }

		/// <summary>
		/// 対象キーがプリセットに関連するかどうかを判別する関数
		/// </summary>
		/// <param name="key">キー名</param>
		/// <returns>プリセットに関連する値なら真偽を返却する</returns>
		private bool IsPresetRelatedKey(string key)
        {
            // Each pattern comes from a key field and is tested with Regex.IsMatch, which matches
            // anywhere in the key unless the pattern is anchored. The || chain stops at the first
            // pattern that matches, so the order only affects how many patterns are tried.
            return Regex.IsMatch(key, PresetNameKey) ||
                Regex.IsMatch(key, PresetContentKey) ||
                Regex.IsMatch(key, PresetPtfzKey) ||
                Regex.IsMatch(key, PresetFocusKey) ||
                Regex.IsMatch(key, PresetExpKey) ||
                Regex.IsMatch(key, PresetWbKey) ||
                Regex.IsMatch(key, PresetIsKey) ||
                Regex.IsMatch(key, PresetCpKey) ||
                Regex.IsMatch(key, PresetLensCorrectionKey) ||
                Regex.IsMatch(key, PresetPtzSpeedKey);
        }

		/// <summary>
		/// 対象キーがカスタムピクチャーに関連するかどうかを判別する関数
		/// </summary>
		/// <param name="key">キー名</param>
		/// <returns>真偽値</returns>
		private bool IsCustomPictureRelatedKey(string key)
        {
            // True when the key matches either the custom picture name pattern or the protect
            // pattern.
            return Regex.IsMatch(key, CustomPictureNameKey) || Regex.IsMatch(key, CustomPictureProtectKey);
        }

		/// <summary>
		/// FcoceSpped Parameter を変換するメソッド
		/// </summary>
		/// <param name="parameter">FocusSpeedParameter</param>
		private int ConvertParameterToFocusSpeedValue(FocusSpeedParameter parameter, int maxFocusSpeed, int minFocusSpeed)
        {
            // Maps the three speed levels onto the camera's numeric range. Medium uses integer
            // division: with max 8 and min 1 it gives (7 / 2) + 1 = 3 + 1 = 4. Any level not
            // listed gets the slowest speed, min.
            return parameter switch
            {
                FocusSpeedParameter.High => maxFocusSpeed,
                FocusSpeedParameter.Medium => ((maxFocusSpeed - minFocusSpeed) / 2) + minFocusSpeed,
                FocusSpeedParameter.Low => minFocusSpeed,
                _ => minFocusSpeed
            };
        }

		/// <summary>
		/// データを変換するメソッド
		/// </summary>
		/// <param name="input">変換前のデータ</param>
		/// <returns>変換後のデータ</returns>
		private OutputDestination ConvertStringToOutputDestination(string input)
        {
            // The null-conditional call makes a null input yield null, which only the discard arm
            // matches, so null returns None; the combined HDMI/SDI strings must match in full,
            // e.g. "HDMI_3G-SDI" gives SDI3G_HDMI.
            return input?.ToLower() switch
            {
                "12g-sdi" => OutputDestination.SDI12G,
                "3g-sdi" => OutputDestination.SDI3G,
                "hdmi" => OutputDestination.HDMI,
                "hdmi_3g-sdi" => OutputDestination.SDI3G_HDMI,
                "hdmi_6g-sdi" => OutputDestination.SDI6G_HDMI,
                _ => OutputDestination.None,
            };
        }

		/// <summary>
		/// データを変換するメソッド
		/// </summary>
		/// <param name="input">データ</param>
		/// <returns>変換されたデータ</returns>
		private OutputSourceCrop ConvertStringToOutputSourceCrop(string input)
        {
            // Null or unrecognized text gives None; matching is case-insensitive.
            return input?.ToLower() switch
            {
                "overview" => OutputSourceCrop.Overview,
                "crop1" => OutputSourceCrop.Crop1,
                "crop2" => OutputSourceCrop.Crop2,
                _ => OutputSourceCrop.None,
            };
        }

		/// <summary>
		/// データを変換するメソッド
		/// </summary>
		/// <param name="input">変換前のデータ</param>
		/// <returns>変換後のデータ</returns>
		private string ConvertOutputSourceCropToString(OutputSourceCrop input)
        {
            // Reverse of ConvertStringToOutputSourceCrop; None and any unlisted member give an
            // empty string, so the round trip of "crop1" is "crop1".
            return input switch
            {
                OutputSourceCrop.Overview => "overview",
                OutputSourceCrop.Crop1 => "crop1",
                OutputSourceCrop.Crop2 => "crop2",
                _ => string.Empty,
            };
        }

		/// <summary>
		/// ターゲットデータ（対象クロップ）を、クロップ番号も含めて変換するメソッド
		/// </summary>
		/// <param name="crop">ターゲットデータ（対象クロップ）</param>
		/// <returns>クロップ番号</returns>
		private int? ConvertTargetCropToCropNumber(TargetCrop crop)
        {
            // Turns the target crop into the crop number used by the API, and returns null when
            // the target is not one of the two numbered crops.
            switch (crop)
            {
                // Crop1 is number 1.
                case TargetCrop.Crop1: return 1;
                // Crop2 is number 2.
                case TargetCrop.Crop2: return 2;
                // Any other target has no crop number, so callers must handle null.
                default: return null;
            }
        }


		/// <summary>
		/// システムのアクションを変換するメソッド
		/// </summary>
		/// <param name="input">変換前のシステムのアクション</param>
		/// <returns>変換後のシステムのアクション</returns>
		private SystemAction ConvertStringToSystemAction(string input)
        {
            // Only "save" is recognized, in any letter case; null or other text gives None.
            return input?.ToLower() switch
            {
                "save" => SystemAction.Save,
                _ => SystemAction.None,
            };
        }

		/// <summary>
		/// システムのアクションを変換するメソッド
		/// </summary>
		/// <param name="input">変換前のシステムのアクション</param>
		/// <returns>変換後のシステムのアクション</returns>
		private string ConvertSystemActionToString(SystemAction input)
        {
            // Only Save has a request string; None and any other member give an empty string.
            return input switch
            {
                SystemAction.Save => "save",
                _ => string.Empty
            };
        }

		/// <summary>
		/// システムデータを変換するメソッド
		/// </summary>
		/// <param name="input">変換前のシステムの状態</param>
		/// <returns>変換後のシステムの状態</returns>
		private SystemStatus ConvertStringToSystemStatus(string input)
        {
            // Idle and busy are matched case-insensitively; null or other text gives None, which
            // lets callers tell a missing status apart from a real state.
            return input?.ToLower() switch
            {
                "idle" => SystemStatus.Idle,
                "busy" => SystemStatus.Busy,
                _ => SystemStatus.None,
            };
        }

		/// <summary>
		/// PTスピード・コントロールモードを変換するメソッド
		/// </summary>
		/// <param name="input">変換前のPTスピード・コントロールモードの状態</param>
		/// <returns>変換後のPTスピード・コントロールモードの状態</returns>
		private string ConvertPtSpeedControlModeToString(PtSpeedControlMode input)
        {
            // Unlike the other enum-to-string converters, unknown members do not give an empty
            // string; they fall back to "auto2", the same string as PtSpeedAuto2.
            return input switch
            {
                PtSpeedControlMode.PtSpeedAuto2 => "auto2",
                PtSpeedControlMode.PtSpeedManual => "manual",
                _ => "auto2",
            };
        }

		/// <summary>
		/// カラーバー・モードを変換するメソッド
		/// </summary>
		/// <param name="input">変換前の端末のデータ</param>
		/// <returns>変換後の端末のデータ</returns>
		private bool ConvertStringToColorbarMode(string input)
        {
            // Null works here through ?., because null?.ToLower() is null and only the discard arm
            // matches it, so null, "off" and unknown text all mean the colour bar is off.
            return input?.ToLower() switch
            {
                "off" => false,
                "on" => true,
                _ => false,
            };
        }

		/// <summary>
		/// プリセット・フリーズ・ステータスを変換するメソッド
		/// </summary>
		/// <param name="input">変換前のプリセット・フリーズ・ステータスのデータ</param>
		/// <returns>変換後のプリセット・フリーズ・ステータスのデータ</returns>
		private string ConvertPresetFreezeStatusToString(PresetFreezeStatus input)
        {
            // Members other than On and Off become "unSupport" rather than an empty string.
            return input switch
            {
                PresetFreezeStatus.On => "on",
                PresetFreezeStatus.Off => "off",
                _ => "unSupport"
            };
        }

		/// <summary>
		/// ホワイトレベル, 100%モードを変換するメソッド
		/// </summary>
		/// <param name="input">変換前のホワイトレベル, 100%モードのデータ</param>
		/// <returns>変換後のホワイトレベル, 100%モードのデータ</returns>
		private WhiteLevel100Mode ConvertWhiteLevel100(string input)
        {
            // Case-insensitive on/off parse; the input must be non-null, and unknown text maps to
            // Off.
            return input.ToLower() switch
            {
                "off" => WhiteLevel100Mode.Off,
                "on" => WhiteLevel100Mode.On,
                _ => WhiteLevel100Mode.Off
            };
        }
        #endregion

        #region オーバーライド関数

        /// <summary>
        /// ShootingModeを取得を判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        /// <param name="mode">ShootingMode</param>
        public override bool TryExtractShootingMode(Dictionary<string, string> infoValues, out ShootingMode? mode)
        {
            // Each of the three keys is found by lowercasing the dictionary key and comparing it
            // with the key field. A missing key leaves the value null, because FirstOrDefault
            // returns a default pair.
            var expValue = infoValues.FirstOrDefault(i => i.Key.ToLower() == _exposureModeKey).Value;
            var shootingValue = infoValues.FirstOrDefault(i => i.Key.ToLower() == _shootingModeKey).Value;
            var sceneValue = infoValues.FirstOrDefault(i => i.Key.ToLower() == _sceneModeKey).Value;
            // Fails only when all three values are missing or empty; a single present value is
            // enough to go on.
            if(string.IsNullOrEmpty(expValue) && string.IsNullOrEmpty(shootingValue) && string.IsNullOrEmpty(sceneValue))
            {
                mode = null;
                return false;
            }
            else
            {

                // Each cached field is overwritten only when the new text converts to a non-null
                // value. An update carrying just the scene value therefore combines with the
                // shooting and exposure values kept from earlier calls.
                _lastShooting = ConvertStringToShooting(shootingValue) is not null ? ConvertStringToShooting(shootingValue) : _lastShooting;
                _lastScene = ConvertStringToScene(sceneValue) is not null ? ConvertStringToScene(sceneValue) : _lastScene;
                _lastExp = ConvertStringToExp(expValue) is not null ? ConvertStringToExp(expValue) : _lastExp;
                // The mode is derived from the three cached values, not only from this dictionary,
                // so the call order of earlier updates affects the result.
                mode = ConvertInfoToShootingMode(_lastShooting, _lastExp, _lastScene);
                // True only when the derived mode is non-null; otherwise mode is null.
                return mode is not null;
            }
        }

        /// <summary>
        /// Builds the list of selectable shooting modes from three comma-separated list values.
        /// Keys are matched exactly and case-sensitively here, unlike in TryExtractShootingMode.
        /// Entries are added in order: shooting list first, then exposure list, then scene list.
        /// Duplicates are kept.
        /// </summary>
        public override bool TryExtractShootingModeList(Dictionary<string, string> infoValues, out List<ShootingMode> mode)
        {
            List<ShootingMode> modeList = new List<ShootingMode>();

            var shootingItems = infoValues.SingleOrDefault(i => i.Key == _shootingModeListKey).Value;
            if (shootingItems is not null)
            {
                // Items are split on commas without trimming, and each one goes to the converter
                // as it stands.
                shootingItems.Split(',').ForEach(m =>
                {
                    if (ConvertStringToShootingMode(m) is not null)
                    {
                        // From the shooting-mode list only FullAuto is taken; other recognized
                        // shooting modes are skipped, and the remaining modes come from the
                        // exposure and scene lists below.
                        if (ConvertStringToShootingMode(m).Value == ShootingMode.FullAuto)
                        {
                            modeList.Add(ShootingMode.FullAuto);
                        }
                    }
                });
            }
            
            var expItems = infoValues.SingleOrDefault(i => i.Key == _exposureModeListKey).Value;
            if (expItems is not null)
            {
                // Every item of the exposure list that converts to a mode is added.
                expItems.Split(',').ForEach(m =>
                {
                    if (ConvertStringToShootingMode(m) is not null)
                    {
                        modeList.Add(ConvertStringToShootingMode(m).Value);
                    }
                });
            }
            
            var sceneItems = infoValues.SingleOrDefault(i => i.Key == _sceneModeListKey).Value;
            if (sceneItems is not null)
            {
                // Every item of the scene list that converts to a mode is added, after the
                // exposure modes.
                sceneItems.Split(',').ForEach(m =>
                {
                    if (ConvertStringToShootingMode(m) is not null)
                    {
                        modeList.Add(ConvertStringToShootingMode(m).Value);
                    }
                });
            }

            // A list is returned only when at least one mode was found; otherwise mode is null and
            // the result is false, even when the keys were present.
            if (modeList.Any())
            {
                mode = modeList;
                return true;
            }
            mode = null;
            return false;
        }

        /// <summary>
        /// Exposure CompensationのValueを判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool TryExtractExposureCompensation(Dictionary<string, string> infoValues, out double? current, out double? min, out double? max)
        {
            // Current, min and max are read independently, and each is set only when its key
            // exists and its text parses as an integer. A non-numeric value leaves that output
            // null and does not count as found.
            bool isCatch = false;
            max = current = min = null;
            if (infoValues.TryGetValue(_brightnessKey, out string brightness) && int.TryParse(brightness, out int valBrightness))
            {
                isCatch = true;
                // The raw integer from the camera is divided by the correction field to get the
                // compensation value shown to the user; min and max below are scaled the same way.
                current = valBrightness / _exposureConpensationCorrection;
            }
            
            if (infoValues.TryGetValue(_brightnessMinKey, out string minVal) && int.TryParse(minVal, out int ntVal))
            {
                isCatch = true;
                min = ntVal / _exposureConpensationCorrection;
            }
            if (infoValues.TryGetValue(_brightnessMaxKey, out string maxVal) && int.TryParse(maxVal, out int potVal))
            {
                isCatch = true;
                max = potVal / _exposureConpensationCorrection;
            }
            // True when at least one of the three values parsed.
            return isCatch;
        }

        /// <summary>
        /// Iris Modeを取得し、判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        /// <param name="mode">IrisMode</param>
        public override bool TryExtractIrisMode(Dictionary<string, string> infoValues, out IrisMode? mode, out List<IrisMode> list)
        {
            bool isCatch = false;
            mode = null;
            list = null;

            // The current mode is set only when the text converts; text the converter does not
            // know leaves mode null and does not count as found.
            if (infoValues.TryGetValue(_irisModeKey, out string modeStr))
            {
                if (ConvertStringToIris(modeStr) is not null)
                {
                    mode = ConvertStringToIris(modeStr);
                    isCatch = true;
                }
            }

            // Once the list key exists, the result counts as found and list is a non-null list,
            // even if every item was unrecognized and the list is empty.
            if (infoValues.TryGetValue(_irisModeListKey, out string modeList))
            {
                List<IrisMode> modes = new List<IrisMode>();
                modeList.Split(',').ForEach(m =>
                {
                    if (ConvertStringToIris(m) is not null)
                    {
                        modes.Add(ConvertStringToIris(m).Value);
                    }
                });
                isCatch = true;
                list = modes;
            }
            return isCatch;
        }

        /// <summary>
        /// Iris Modeを取得し、判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        /// <param name="mode">IrisFTMode</param>
        public override bool TryExtractIrisFTMode(Dictionary<string, string> infoValues, out IrisFTMode? mode, out List<IrisFTMode>? list)
        {
            // A missing key or text that does not convert both leave mode null.
            mode = infoValues.TryGetValue(_irisFTModeKey, out string modeStr) is false ? null : ConvertStringToIrisFT(modeStr);

            if (infoValues.TryGetValue(_irisFTModeListKey, out string modeList))
            {
                List<IrisFTMode> modes = new List<IrisFTMode>();
                modeList.Split(",").ForEach(l =>
                {
                    if (ConvertStringToIrisFT(l) is not null)
                    {
                        modes.Add(ConvertStringToIrisFT(l).Value);
                    }
                });

                // Unlike TryExtractIrisMode, an empty result list is turned into null, so a list
                // key with only unknown items counts as nothing found.
                list = modes.Any() ? modes : null;
            }
            else
            {
                list = null;
            }
            // The result follows the outputs: true when either the mode or a non-empty list was
            // obtained.
            return mode is not null || list is not null;
        }

        /// <summary>
        /// F-Valueを取得、判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool TryExtractIris(Dictionary<string, string> infoValues, out double? current, out List<double> list)
        {
            // Differs from TryExtractIrisTValue only in passing IrisFTMode.FValue to the shared
            // TryExtractInfoValuesToIris.
            return TryExtractInfoValuesToIris(infoValues, IrisFTMode.FValue, out current, out list);
        }

        /// <summary>
        /// T-Valueを取得、判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool TryExtractIrisTValue(Dictionary<string, string> infoValues, out double? current, out List<double> list)
        {
            // Same shared helper as TryExtractIris, with IrisFTMode.TValue selecting the T-value
            // variant.
            return TryExtractInfoValuesToIris(infoValues, IrisFTMode.TValue, out current, out list);
        }

        /// <summary>
        /// Exposure ControlのシフトがあるかどうかF‐Valueを判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool ContainIrisShift(Dictionary<string, string> infoValues)
        {
            // A shift range counts as present only when both the min and the max key exist; their
            // values are not checked or parsed, and keys are compared exactly.
            if(infoValues.Any(i => i.Key == _irisShiftMinKey) && infoValues.Any(i => i.Key == _irisShiftMaxKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Exposure ControlのシフトがあるかどうかT‐Valueを判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool ContainIrisTShift(Dictionary<string, string> infoValues)
        {
            // Same rule for the T-value shift: both the min and the max key must be present,
            // whatever their values.
            if (infoValues.Any(i => i.Key == _irisTShiftMinKey) && infoValues.Any(i => i.Key == _irisTShiftMaxKey))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ISO/Gainのモードを取得し、判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool TryExtractIsoGainMode(Dictionary<string, string> infoValues, out IsoGainMode? mode, out List<IsoGainMode> list)
        {
            bool isCatch = false;
            mode = null;
            list = null;

            // The current mode is set only when the text converts; unknown text leaves mode null.
            if (infoValues.TryGetValue(_isoGainModeKey, out string modeStr))
            {
                if (ConvertStringToIsoGain(modeStr) is not null)
                {
                    mode = ConvertStringToIsoGain(modeStr);
                    isCatch = true;
                }
            }

            // A present list key always counts as found and gives a non-null list, which may be
            // empty when no item was recognized.
            if (infoValues.TryGetValue(_isoGainModeListKey, out string modeList))
            {
                List<IsoGainMode> values = new List<IsoGainMode>();
                modeList.Split(',').ForEach(m =>
                {
                    if (ConvertStringToIsoGain(m) is not null)
                    {
                        values.Add(ConvertStringToIsoGain(m).Value);
                    }
                });
                list = values;
                isCatch = true;
            }
            return isCatch;
        }

        /// <summary>
        /// Gain/AtoIsoGainの状態を取得し、判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool TryExtractGainMode(Dictionary<string, string> infoValues, out GainMode? mode, out List<GainMode> list, out bool? canChangeMode)
        {
            bool isCatch = false;
            mode = null;
            list = null;
            canChangeMode = null;

            // The current gain mode is read the same way as the other modes: missing or unknown
            // text leaves it null.
            if (infoValues.TryGetValue(_gainModeKey, out string modeStr))
            {
                if (ConvertStringToGain(modeStr) is not null)
                {
                    mode = ConvertStringToGain(modeStr);
                    isCatch = true;
                }
            }

            // The list key also decides canChangeMode; without this key, canChangeMode stays null
            // rather than false.
            if (infoValues.TryGetValue(_gainModeListKey, out string modeList))
            {
                List<GainMode> values = new List<GainMode>();
                modeList.Split(',').ForEach(m =>
                {
                    if (ConvertStringToGain(m) is not null)
                    {
                        values.Add(ConvertStringToGain(m).Value);
                    }
                });
                list = values;
                isCatch = true;

                // Switching is allowed only when the camera lists both Manual and Auto. A list of,
                // for example, Auto alone gives false.
                if (list.Contains(GainMode.Manual) && list.Contains(GainMode.Auto))
                {
                    canChangeMode = true;
                }
                else
                {
                    canChangeMode = false;
                }
            }
            return isCatch;
        }

        /// <summary>
        /// Exposure ControlのValue（Gainの値）を取得判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool TryExtractGain(Dictionary<string, string> infoValues, out double? current, out double? min, out double? max, out List<double> list)
        {
            // Gain values are parsed as doubles and divided by the gain correction field, so each
            // output is in the unit the controller uses rather than the camera's raw unit.
            bool isCatch = false;

            max = current = min = null;
            list = null;

            // Current, min and max are independent: each one is set only if its key is present and
            // its text parses.
            if (infoValues.TryGetValue(_gainKey, out string valueStr) && double.TryParse(valueStr, out double valueStrValue))
            {
                current = valueStrValue / _gainCorrection;
                isCatch = true;
            }

            if (infoValues.TryGetValue(_gainMinKey, out string minStr) && double.TryParse(minStr, out double minStrValue))
            {
                min = minStrValue / _gainCorrection;
                isCatch = true;
            }

            if (infoValues.TryGetValue(_gainMaxKey, out string maxStr) && double.TryParse(maxStr, out double maxStrValue))
            {
                max = maxStrValue / _gainCorrection;
                isCatch = true;
            }

            // Items that do not parse as numbers are silently dropped. A present list key still
            // counts as found, even when the resulting list is empty.
            if (infoValues.TryGetValue(_gainListKey, out string listStr))
            {
                List<double> values = new List<double>();
                listStr.Split(',').ForEach(m =>
                {
                    if (double.TryParse(m, out double val))
                    {
                        values.Add(val / _gainCorrection);
                    }
                });
                list = values;
                isCatch = true;
            }
            return isCatch;
        }

        /// <summary>
        /// Exposure ControlのIncrementを取得、判定する関数
        /// </summary>
        /// <param name="infoValues">AutoIris key pair</param>
        public override bool TryExtractGainIncrement(Dictionary<string, string> infoValues, out GainIncrement? current, out List<GainIncrement> list)
        {
            bool isCatch = false;
            current = null;
            list = null;

            // The current increment is set only when the text converts; missing or unknown text
            // leaves it null.
            if (infoValues.TryGetValue(_gainIncrementKey, out string modeStr))
            {
                if (ConvertStringToGainIncrement(modeStr) is not null)
                {
                    current = ConvertStringToGainIncrement(modeStr);
                    isCatch = true;
                }
            }

            // As with the other list keys, a present key counts as found and gives a non-null
            // list, possibly empty.
            if (infoValues.TryGetValue(_gainIncrementListKey, out string modeList))
            {
                List<GainIncrement> values = new List<GainIncrement>();
                modeList.Split(',').ForEach(m =>
                {
                    if (ConvertStringToGainIncrement(m) is not null)
                    {
                        values.Add(ConvertStringToGainIncrement(m).Value);
                    }
                });
                list = values;
                isCatch = true;
            }
            // True when the current increment converted or when the list key was present.
            return isCatch;
        }

		#endregion

	}
}
