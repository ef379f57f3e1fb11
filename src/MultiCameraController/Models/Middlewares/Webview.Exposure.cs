/*
 * Translates between the camera's web-interface info, a flat dictionary of string keys and string
 * values, and the app's exposure state, and builds the control queries that change that state.
 * Each TryExtract method looks up a current-value key and a list key independently, splits lists
 * on commas, drops entries that fail to parse, and returns true if at least one of its outputs was
 * filled. Numeric values travel scaled: extraction divides the raw camera number by a correction
 * factor, and the matching Create...Query method multiplies by the same factor (rounding doubles)
 * before sending. Every query uses Command "control" and carries the session under "s". The
 * private converters map lowercased camera strings to enums, returning null for anything
 * unrecognised (infrared falls back to Off instead).
 */
using ImTools;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.Exposure;

using System.Collections.Generic;
using System.Linq;

namespace MultiCameraController.Models.Middlewares
{
    public partial class Webview : CameraProtocol
    {
        /// <summary>
        /// Reads the ISO mode and the list of selectable ISO modes. A mode string that no converter
        /// case matches leaves mode null and does not by itself count as success. canChangeMode
        /// stays null when the list key is absent and is set only alongside the list.
        /// </summary>
        public override bool TryExtractIsoMode(Dictionary<string, string> infoValues, out IsoMode? mode, out List<IsoMode>? list, out bool? canChangeMode)
        {
            bool isSuccess = false;

            mode = null;
            list = null;
            canChangeMode = null;

            if (infoValues.TryGetValue(_isoModeKey, out var stringMode))
            {
                if (ConvertStringToIso(stringMode) is not null)
                {
                    mode = ConvertStringToIso(stringMode);
                    isSuccess = true;
                }
            }

            if (infoValues.TryGetValue(_isoModeListKey, out var stringModeList))
            {
                // An empty list value splits into a single empty string, which matches no mode, so
                // list becomes an empty list while isSuccess is still set to true.
                string[] modeStringArray = stringModeList.Split(',');
                List<IsoMode> values = new List<IsoMode>();

                modeStringArray.ForEach(m =>
                {
                    if (ConvertStringToIso(m) is not null)
                    {
                        values.Add(ConvertStringToIso(m)!.Value);
                    }
                });

                list = values;
                isSuccess = true;
                // Switching is only offered when both Manual and Auto are selectable; a list
                // holding just one of them, or neither, reports false. Duplicates in the camera
                // list are kept and do not affect this check.
                if (list.Contains(IsoMode.Manual) && list.Contains(IsoMode.Auto))
                {
                    canChangeMode = true;
                }
                else
                {
                    canChangeMode = false;
                }
            }
            return isSuccess;
        }

        /// <summary>
        /// Reads the current ISO and the ISO list as whole numbers, unscaled. For example
        /// "100,200,x,400" yields [100, 200, 400]; the "x" entry is skipped silently.
        /// </summary>
        public override bool TryExtractIso(Dictionary<string, string> infoValues, out int? current, out List<int>? list)
        {
            bool isSuccess = false;
            current = null;
            list = null;

            // A key that is present but not an integer leaves current null, yet the method can
            // still return true if the list key parses.
            if (infoValues.TryGetValue(_isoKey, out var stringCurrent) && int.TryParse(stringCurrent, out var intCurrent))
            {
                isSuccess = true;
                current = intCurrent;
            }

            if (infoValues.TryGetValue(_isoListKey, out var stringList))
            {
                string[] intStringArray = stringList.Split(',');
                List<int> values = new List<int>();

                intStringArray.ForEach(m =>
                {
                    if (int.TryParse(m, out var isoValue))
                    {
                        values.Add(isoValue);
                    }
                });

                list = values;
                isSuccess = true;
            }
            return isSuccess;
        }

        /// <summary>
        /// Reads the ND filter mode and its list; the same rules as the ISO mode apply, except no
        /// switchability flag is produced.
        /// </summary>
        public override bool TryExtractNdFilterMode(Dictionary<string, string> infoValues, out NdFilterMode? mode, out List<NdFilterMode>? list)
        {
            bool isSuccess = false;
            mode = null;
            list = null;

            if (infoValues.TryGetValue(_ndFilterModeKey, out var stringMode))
            {
                if (ConvertStringToNdFilter(stringMode) is not null)
                {
                    mode = ConvertStringToNdFilter(stringMode);
                    isSuccess = true;
                }
            }

            if (infoValues.TryGetValue(_ndFilterModeListKey, out var stringModeList))
            {
                string[] modeStringArray = stringModeList.Split(',');
                List<NdFilterMode> values = new List<NdFilterMode>();

                modeStringArray.ForEach(m =>
                {
                    if (ConvertStringToNdFilter(m) is not null)
                    {
                        values.Add(ConvertStringToNdFilter(m)!.Value);
                    }
                });

                list = values;
                isSuccess = true;
            }
            return isSuccess;
        }

        /// <summary>
        /// Reads the ND filter position and its list, both divided by _ndCorrection so callers see
        /// the app's scale rather than the camera's raw number.
        /// </summary>
        public override bool TryExtractNdFilter(Dictionary<string, string> infoValues, out int? current, out List<int>? list)
        {
            bool isSuccess = false;

            current = null;
            list = null;

            if (infoValues.TryGetValue(_ndFilterKey, out var stringCurrent) && int.TryParse(stringCurrent, out var intCurrent))
            {
                isSuccess = true;
                // current is an int, so this is integer division and any remainder is discarded;
                // with a factor of 10, a raw 35 becomes 3.
                current = intCurrent / _ndCorrection;
            }

            if (infoValues.TryGetValue(_ndFilterListKey, out var stringList))
            {
                string[] intStringArray = stringList.Split(',');
                List<int> values = new List<int>();

                intStringArray.ForEach(m =>
                {
                    if (int.TryParse(m, out var shutterValue))
                    {
                        // List entries are scaled the same way as current, so values in the list
                        // compare directly with current.
                        values.Add(shutterValue / _ndCorrection);
                    }
                });

                list = values;
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Reads the enhanced ND filter setting. Unlike the other extractors, current is a plain
        /// int and defaults to 0 when the key is missing or not an integer, so callers must use the
        /// return value to tell 0 from absent.
        /// </summary>
        public override bool TryExtractEnhancedNdFilter(Dictionary<string, string> infoValues, out int current)
        {
            bool isSuccess = false;

            current = 0;

            if (infoValues.TryGetValue(_extendNdFilterKey, out var stringCurrent) && int.TryParse(stringCurrent, out var intCurrent))
            {
                isSuccess = true;
                current = intCurrent;
            }

            return isSuccess;
        }

        public override bool TryExtractShutterSpeedMode(Dictionary<string, string> infoValues, out ShutterSpeedMode? mode, out List<ShutterSpeedMode>? list)
        {
            bool isSuccess = false;
            mode = null;
            list = null;

            if (infoValues.TryGetValue(_shutterSpeedModeKey, out var stringMode))
            {
                if (ConvertStringToShutterSpeed(stringMode) is not null)
                {
                    mode = ConvertStringToShutterSpeed(stringMode);
                    isSuccess = true;
                }
            }

            if (infoValues.TryGetValue(_shutterSpeedModeListKey, out var stringModeList))
            {
                string[] modeStringArray = stringModeList.Split(',');
                List<ShutterSpeedMode> values = new List<ShutterSpeedMode>();

                modeStringArray.ForEach(m =>
                {
                    if (ConvertStringToShutterSpeed(m) is not null)
                    {
                        values.Add(ConvertStringToShutterSpeed(m)!.Value);
                    }
                });

                list = values;
                isSuccess = true;
            }
            return isSuccess;
        }


        /// <summary>
        /// Extracts seven independent shutter outputs: speed and speed list as raw integers, angle
        /// and angle list divided by _angleCorrection, and the clear-scan current, maximum and
        /// minimum divided by _clearScanCorrection. Any one parsed value is enough for a true
        /// result, so callers must check each output for null rather than rely on the return value.
        /// </summary>
        public override bool TryExtractShutterSpeed(Dictionary<string, string> infoValues,
            out int? shutterCurrent, out List<int>? shutterList,
            out double? angleCurrent, out List<double>? angleList,
            out double? clearScanCurrent, out double? clearScanMin, out double? clearScanMax)
        {
            bool isSuccess = false;

            shutterCurrent = null;
            angleCurrent = null;
            clearScanMin = clearScanMax = clearScanCurrent = null;

            shutterList = null;
            angleList = null;

            if (infoValues.TryGetValue(_shutterSpeedKey, out var shutterSpeedString) && int.TryParse(shutterSpeedString, out var shuterSpeedInt))
            {
                isSuccess = true;
                shutterCurrent = shuterSpeedInt;
            }

            if (infoValues.TryGetValue(_shutterSpeedListKey, out var shutterSpeedListString))
            {
                string[] shutterStringArray = shutterSpeedListString.Split(',');
                List<int> values = new List<int>();

                shutterStringArray.ForEach(m =>
                {
                    if (int.TryParse(m, out var shutterValue))
                    {
                        values.Add(shutterValue);
                    }
                });

                shutterList = values;
                isSuccess = true;
            }

            // Angles are parsed as doubles, so division by the correction keeps fractions;
            // CreateChangeExposureAngleQuery multiplies back and rounds to an integer.
            if (infoValues.TryGetValue(_angleKey, out var angleString) && double.TryParse(angleString, out var angleDouble))
            {
                isSuccess = true;
                angleCurrent = angleDouble / _angleCorrection;
            }

            if (infoValues.TryGetValue(_angleListKey, out var angleListString))
            {
                string[] pulseStringArray = angleListString.Split(',');
                List<double> values = new List<double>();

                pulseStringArray.ForEach(m =>
                {
                    if (double.TryParse(m, out var angleValue))
                    {
                        values.Add(angleValue / _angleCorrection);
                    }
                });

                angleList = values;
                isSuccess = true;
            }

            // The clear-scan current, max and min are read separately; a camera reporting only
            // some of them leaves the others null.
            if (infoValues.TryGetValue(_clearScanKey, out var clearScanDouble) && double.TryParse(clearScanDouble, out var clearScanValue))
            {
                isSuccess = true;
                clearScanCurrent = clearScanValue / _clearScanCorrection;
            }
            if (infoValues.TryGetValue(_clearScanMaxKey, out var clearScanMaxDouble) && double.TryParse(clearScanMaxDouble, out var clearScanMaxValue))
            {
                isSuccess = true;
                clearScanMax = clearScanMaxValue / _clearScanCorrection;
            }
            if (infoValues.TryGetValue(_clearScanMinKey, out var clearScanMinDouble) && double.TryParse(clearScanMinDouble, out var clearScanMinValue))
            {
                isSuccess = true;
                clearScanMin = clearScanMinValue / _clearScanCorrection;
            }

            return isSuccess;
        }

        /// <summary>
        /// A present key always counts as success, even if its value is unrecognised, because
        /// ConvertStringToInfrared maps unknown text to Off. A missing key also yields Off but
        /// returns false.
        /// </summary>
        public override bool TryExtractInfraredMode(Dictionary<string, string> infoValues, out InfraredState mode)
        {
            bool isSuccess = false;
            mode = InfraredState.Off;

            if (infoValues.TryGetValue(_infraredModeKey, out var modeString))
            {
                mode = ConvertStringToInfrared(modeString);
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Clear-scan shift is reported as supported only when both the minimum and maximum keys
        /// exist; their values are not parsed or checked. Presence is tested by scanning entries
        /// with plain string equality.
        /// </summary>
        public override bool ContainClearScanShift(Dictionary<string, string> infoValues)
        {
            if (infoValues.Any(i => i.Key == _clearScanShiftMinKey) && infoValues.Any(i => i.Key == _clearScanShiftMaxKey))
            {
                return true;
            }
            return false;
        }

        #region Create Export Command Query

        /// <summary>
        /// The parameter set depends on the mode; ConvertShootingModeToParameters decides which
        /// keys are sent and adds the session.
        /// </summary>
        public override Query CreateChangeShootingModeQuery(ShootingMode mode)
        {
            var result = new Query()
            {
                Command = "control",
                Parameters = ConvertShootingModeToParameters(mode)
            };
            return result;
        }

        public override Query CreateChangeExposureCompensationQuery(double value)
        {
            // Math.Round uses banker's rounding by default, so a scaled value of exactly 2.5 is
            // sent as 2 and 3.5 as 4 before the cast to int.
            int correctionValue = (int)System.Math.Round(value * _exposureConpensationCorrection);

            var result = new Query()
            {
                Command = "control",
                Parameters = new Dictionary<string, string>()
                {
                    {"me.brightness",correctionValue.ToString() },
                    {"s", _session }
                }
            };
            return result;
        }
        /// <summary>
        /// The gain mode is sent as its camera string looked up in _gainMode.
        /// </summary>
        public override Query CreateChangeExposureGainModeQuery(GainMode value)
        {
            Dictionary<string, string> parameters = new()
            {
                { "me.gain.mode", _gainMode[value] },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        public override Query CreateChangeExposureGainQuery(double value)
        {
            // Gain is scaled up by _gainCorrection and rounded, so it reaches the camera as an
            // integer.
            int correctionValue = (int)System.Math.Round(value * _gainCorrection);

            Dictionary<string, string> parameters = new()
            {
                { "me.gain", correctionValue.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        public override Query CreateChangeExposureIsoModeQuery(IsoMode value)
        {
            Dictionary<string, string> parameters = new()
            {
                { "me.iso.mode", _isoMode[value] },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// ISO is sent unscaled, matching TryExtractIso, which reads it unscaled.
        /// </summary>
        public override Query CreateChangeExposureIsoQuery(int value)
        {
            Dictionary<string, string> parameters = new()
            {
                { "me.iso", value.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// The base ISO value is lowercased before sending; the casing of the argument does not
        /// matter.
        /// </summary>
        public override Query CreateChangeExposureBaseIsoQuery(string value)
        {
            Dictionary<string, string> parameters = new()
            {
                { "me.baseiso", value.ToLower() },
                { "s", _session },
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        public override Query CreateChangeExposureIrisModeQuery(IrisMode value)
        {
            Dictionary<string, string> parameters = new()
            {
                { _irisModeKey, _irisMode[value] },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };
            return query;
        }

        /// <summary>
        /// The iris value is scaled and rounded, then sent under the F-number key when mode is
        /// FValue and under the T-number key otherwise. TryExtractInfoValuesToIris picks keys by
        /// the same rule, so a value written in one mode is read back from the same key.
        /// </summary>
        public override Query CreateChangeExposureIrisQuery(double value, IrisFTMode mode)
        {
            int correctionValue = (int)System.Math.Round(value * _irisCorrection);

            Dictionary<string, string> parameters = new()
            {
                { mode == IrisFTMode.FValue ? _irisKey : _irisTKey, correctionValue.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// Both iris shift queries send the integer unscaled; the F and T variants differ only in
        /// key.
        /// </summary>
        public override Query CreateChangeExposureIrisShiftQuery(int value)
        {
            Dictionary<string, string> parameters = new()
            {
                { _irisShiftKey, value.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        public override Query CreateChangeExposureIrisTShiftQuery(int value)
        {
            Dictionary<string, string> parameters = new()
            {
                { _irisTShiftKey, value.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        public override Query CreateChangeExposureNdFilterModeQuery(NdFilterMode mode)
        {
            Dictionary<string, string> parameters = new()
            {
                { _ndFilterModeKey, _ndFilterMode[mode] },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };
            return query;
        }

        /// <summary>
        /// Multiplying by _ndCorrection reverses the integer division in TryExtractNdFilter, so a
        /// value read as 3 is sent back as three times the factor.
        /// </summary>
        public override Query CreateChangeExposureNdFilterQuery(int value)
        {
            Dictionary<string, string> parameters = new()
            {
                { _ndFilterKey, (value * _ndCorrection).ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// The shutter mode is sent as its camera string looked up in _shutterSpeedMode.
        /// </summary>
        public override Query CreateChangeExposureShutterSpeedModeQuery(ShutterSpeedMode mode)
        {
            Dictionary<string, string> parameters = new()
            {
                { _shutterSpeedModeKey, _shutterSpeedMode[mode] },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// Shutter speed is sent unscaled, like TryExtractShutterSpeed reads it.
        /// </summary>
        public override Query CreateChangeExposureShutterSpeedQuery(int value)
        {
            Dictionary<string, string> parameters = new()
            {
                { _shutterSpeedKey, value.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// Angle is scaled by _angleCorrection and rounded to an integer, the inverse of the
        /// division used when extracting angles.
        /// </summary>
        public override Query CreateChangeExposureAngleQuery(double value)
        {
            int correctionValue = (int)System.Math.Round(value * _angleCorrection);
            Dictionary<string, string> parameters = new()
            {
                { _angleKey, correctionValue.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// Clear scan uses _clearScanCorrection, the factor TryExtractShutterSpeed divides by for
        /// current, min and max.
        /// </summary>
        public override Query CreateChangeExposureClearScanQuery(double value)
        {
            int correctionValue = (int)System.Math.Round(value * _clearScanCorrection);

            Dictionary<string, string> parameters = new()
            {
                { _clearScanKey, correctionValue.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// The clear-scan shift is sent as an unscaled integer under its own key.
        /// </summary>
        public override Query CreateChangeExposureClearScanShiftQuery(int value)
        {
            Dictionary<string, string> parameters = new()
            {
                { _clearScanShiftKey, value.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// Infrared is sent under the "dn" key, with its value looked up in _infraredMode.
        /// </summary>
        public override Query CreateChangeExposureInfraredModeQuery(InfraredState mode)
        {
            Dictionary<string, string> parameters = new()
            {
                { "dn", _infraredMode[mode] },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }

        /// <summary>
        /// The enhanced ND filter is sent raw, matching TryExtractEnhancedNdFilter, which reads it
        /// without scaling.
        /// </summary>
        public override Query CreateChangeExposureEnhancedNdFilterModeQuery(int value)
        {
            Dictionary<string, string> parameters = new()
            {
                { "extnd.filter", value.ToString() },
                { "s", _session }
            };

            var query = new Query()
            {
                Command = "control",
                Parameters = parameters
            };

            return query;
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Reads the iris current value and list for the F or T scale chosen by mode, dividing both
        /// by _irisCorrection. The same success rule as the public extractors applies: either key
        /// is enough.
        /// </summary>
        private bool TryExtractInfoValuesToIris(Dictionary<string, string> infoValues, IrisFTMode mode, out double? current, out List<double>? list)
        {
            bool isSuccess = false;

            // The current key and the list key are chosen together so both outputs describe the
            // same scale; any mode other than FValue falls to the T keys.
            string currentKey = mode == IrisFTMode.FValue ? _irisKey : _irisTKey;
            string listKey = mode == IrisFTMode.FValue ? _irisListKey : _irisTListKey;

            current = null;
            list = null;

            if (infoValues.TryGetValue(currentKey, out var stringCurrent) && double.TryParse(stringCurrent, out var intCurrent))
            {
                isSuccess = true;
                current = intCurrent / _irisCorrection;
            }

            if (infoValues.TryGetValue(listKey, out var stringList))
            {
                string[] intStringArray = stringList.Split(',');
                List<double> values = new List<double>();

                intStringArray.ForEach(m =>
                {
                    if (double.TryParse(m, out var shutterValue))
                    {
                        values.Add(shutterValue / _irisCorrection);
                    }
                });

                list = values;
                isSuccess = true;
            }

            return isSuccess;
        }

        /// <summary>
        /// Builds the query parameters for a shooting mode. The camera uses up to two levels, a
        /// "shooting" key and either an "exp" or a "scene" key under it, and each mode maps to a
        /// different combination.
        /// </summary>
        private Dictionary<string, string> ConvertShootingModeToParameters(ShootingMode mode)
        {
            var result = new Dictionary<string, string>();

            if (mode == ShootingMode.FullAuto)
            {
                result.Add("shooting", this._shootingMode[mode]);
            }
            else if (mode == ShootingMode.Auto)
            {
                // Auto is expressed as the manual shooting level with the auto exposure program.
                // For example Auto gives shooting = _shootingMode[Manual] and exp =
                // _shootingMode[Auto].
                result.Add("shooting", this._shootingMode[ShootingMode.Manual]);
                result.Add("exp", this._shootingMode[ShootingMode.Auto]);
            }
            else if (mode == ShootingMode.Portrait || mode == ShootingMode.Sports || mode == ShootingMode.Lowlight || mode == ShootingMode.Spotlight)
            {
                // Scene modes send the literal "scene" as the shooting level and name the chosen
                // scene under "scene".
                result.Add("shooting", "scene");
                result.Add("scene", this._shootingMode[mode]);
            }
            else
            {
                // Every remaining mode, such as Manual, Av or Tv, is sent as the manual shooting
                // level plus that mode's exp string; Manual therefore sends the manual string
                // under both keys.
                result.Add("shooting", this._shootingMode[ShootingMode.Manual]);
                result.Add("exp", this._shootingMode[mode]);
            }

            // The session is appended after the mode keys so every branch carries it.
            result.Add("s", _session);

            return result;
        }

        /// <summary>
        /// Reverses ConvertShootingModeToParameters from the three parsed levels. Null is returned
        /// only when all three are missing. When shooting is missing or Manual, exp alone decides
        /// and anything unmatched becomes Auto; otherwise the scene decides.
        /// </summary>
        private ShootingMode? ConvertInfoToShootingMode(ShootingList? shooting, ExpList? exp, SceneList? scene)
        {
            if (shooting is null && exp is null && scene is null)
            {
                return null;
            }
            else if (shooting is not null && shooting == ShootingList.FullAuto)
            {
                return ShootingMode.FullAuto;
            }
            else if (shooting is null || shooting == ShootingList.Manual)
            {
                // Reached for a null shooting level as well, so shooting null, exp null and scene
                // Sports returns Auto, not Sports, because the scene is never consulted on this
                // path.
                if (exp is not null && exp == ExpList.Manual)
                {
                    return ShootingMode.Manual;
                }
                else if (exp is not null && exp == ExpList.Av)
                {
                    return ShootingMode.Av;
                }
                else if (exp is not null && exp == ExpList.Tv)
                {
                    return ShootingMode.Tv;
                }
                else
                {
                    // Covers ExpList.Auto, a null exp and any other exp value.
                    return ShootingMode.Auto;
                }
            }
            else if (scene is null || scene == SceneList.Portrait)
            {
                // A Scene shooting level with no scene reported falls back to Portrait.
                return ShootingMode.Portrait;
            }
            else if (scene == SceneList.Sports)
            {
                return ShootingMode.Sports;
            }
            else if (scene == SceneList.LowLight)
            {
                return ShootingMode.Lowlight;
            }
            else
            {
                // Any remaining scene, including SpotLight, ends here as Spotlight.
                return ShootingMode.Spotlight;
            }
        }

        /// <summary>
        /// Matching is case-insensitive through ToLower. A null input skips ToLower through the
        /// null-conditional and falls to the discard arm, so it yields null like unknown text.
        /// </summary>
        private ShootingList? ConvertStringToShooting(string? input)
        {
            return input?.ToLower() switch
            {
                "fullauto" => ShootingList.FullAuto,
                "manual" => ShootingList.Manual,
                "scene" => ShootingList.Scene,
                _ => null,
            };
        }
        private SceneList? ConvertStringToScene(string? input)
        {
            return input?.ToLower() switch
            {
                "portrait" => SceneList.Portrait,
                "lowlight" => SceneList.LowLight,
                "sports" => SceneList.Sports,
                "spotlight" => SceneList.SpotLight,
                _ => null,
            };
        }

        /// <summary>
        /// Exposure program strings map to ExpList; null or unknown text yields null, which
        /// ConvertInfoToShootingMode treats as Auto.
        /// </summary>
        private ExpList? ConvertStringToExp(string? input)
        {
            return input?.ToLower() switch
            {
                "auto" => ExpList.Auto,
                "manual" => ExpList.Manual,
                "av" => ExpList.Av,
                "tv" => ExpList.Tv,
                _ => null,
            };
        }

        /// <summary>
        /// Maps a single shooting-mode string directly to ShootingMode, covering all nine modes in
        /// one switch, unlike the three-level mapping above.
        /// </summary>
        private ShootingMode? ConvertStringToShootingMode(string? input)
        {
            return input?.ToLower() switch
            {
                "fullauto" => ShootingMode.FullAuto,
                "auto" => ShootingMode.Auto,
                "manual" => ShootingMode.Manual,
                "tv" => ShootingMode.Tv,
                "av" => ShootingMode.Av,
                "portrait" => ShootingMode.Portrait,
                "sports" => ShootingMode.Sports,
                "lowlight" => ShootingMode.Lowlight,
                "spotlight" => ShootingMode.Spotlight,
                _ => null,
            };
        }

        private IrisMode? ConvertStringToIris(string? input)
        {
            return input?.ToLower() switch
            {
                "auto" => IrisMode.Auto,
                "manual" => IrisMode.Manual,
                _ => null,
            };
        }

        /// <summary>
        /// The iris scale is given by a single letter, "f" or "t".
        /// </summary>
        private IrisFTMode? ConvertStringToIrisFT(string? input)
        {
            return input?.ToLower() switch
            {
                "f" => IrisFTMode.FValue,
                "t" => IrisFTMode.TValue,
                _ => null,
            };
        }

        /// <summary>
        /// Parses the camera's ISO-or-gain selector; only those two words are recognised.
        /// </summary>
        private IsoGainMode? ConvertStringToIsoGain(string? input)
        {
            return input?.ToLower() switch
            {
                "iso" => IsoGainMode.Iso,
                "gain" => IsoGainMode.Gain,
                _ => null,
            };
        }

        private GainMode? ConvertStringToGain(string? input)
        {
            return input?.ToLower() switch
            {
                "auto" => GainMode.Auto,
                "manual" => GainMode.Manual,
                _ => null,
            };
        }

        /// <summary>
        /// Parses the gain step size; anything other than "fine" or "normal" yields null.
        /// </summary>
        private GainIncrement? ConvertStringToGainIncrement(string? input)
        {
            return input?.ToLower() switch
            {
                "fine" => GainIncrement.Fine,
                "normal" => GainIncrement.Normal,
                _ => null,
            };
        }

        private IsoMode? ConvertStringToIso(string? input)
        {
            return input?.ToLower() switch
            {
                "auto" => IsoMode.Auto,
                "manual" => IsoMode.Manual,
                _ => null,
            };
        }

        /// <summary>
        /// The camera words differ from the enum names: "assist" means Auto and "fixed" means Off.
        /// </summary>
        private NdFilterMode? ConvertStringToNdFilter(string? input)
        {
            return input?.ToLower() switch
            {
                "assist" => NdFilterMode.Auto,
                "manual" => NdFilterMode.Manual,
                "fixed" => NdFilterMode.Off,
                _ => null,
            };
        }

        /// <summary>
        /// Seven camera words are recognised; "speedslow" is the combined SpeedAndSlow mode.
        /// </summary>
        private ShutterSpeedMode? ConvertStringToShutterSpeed(string? input)
        {
            return input?.ToLower() switch
            {
                "auto" => ShutterSpeedMode.Auto,
                "speed" => ShutterSpeedMode.Speed,
                "slow" => ShutterSpeedMode.Slow,
                "speedslow" => ShutterSpeedMode.SpeedAndSlow,
                "clearscan" => ShutterSpeedMode.ClearScan,
                "angle" => ShutterSpeedMode.Angle,
                "off" => ShutterSpeedMode.Off,
                _ => null,
            };
        }

        /// <summary>
        /// Unlike the other converters this never returns null: null input and unknown text both
        /// map to Off.
        /// </summary>
        private InfraredState ConvertStringToInfrared(string? input)
        {
            return input?.ToLower() switch
            {
                "on" => InfraredState.On,
                "off" => InfraredState.Off,
                _ => InfraredState.Off,
            };
        }
        #endregion
    }
}
