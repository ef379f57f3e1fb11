/*
 * Turns the camera's key/value info map into typed values, manages the Webview session id kept in
 * _session, sends requests, and builds command Query objects that carry that id. A session is
 * opened by sending an open request. The code checks that the request succeeded and that every
 * Livescope-Status header is "0". It then parses the body into key/value pairs and keeps the "s"
 * value. The query builders read _session with the null-forgiving operator, so they assume
 * OpenSession or OpenVideoLessSession has run first; after CloseSession they would embed null. The
 * ExecuteCommand and ExecuteAddon methods send built queries through Http.Fetch, each under its
 * own path prefix.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using static MultiCameraController.Models.Middlewares.HttpCommunication;
using ImTools;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.WhiteBalance;

namespace MultiCameraController.Models.Middlewares;

// Webview プロトコル
public partial class Webview : CameraProtocol
{
    #region レスポンスを解析するメソッド

    /// <summary>
    /// Scans every entry and keeps those whose key matches OutputSourceCropSelectableItemsKey. The
    /// value is split on commas and each piece is converted to an OutputSourceCrop, so a value
    /// "a,b" gives a list of two items. An empty value still gives one empty piece to convert.
    /// </summary>
    public override Dictionary<int, List<OutputSourceCrop>> ExtractOutputSourceCropSelectableItemsList(Dictionary<string, string> infoValues)
    {
        var outputSourceCropSelectableItemsList = new Dictionary<int, List<OutputSourceCrop>>();

        foreach (var value in infoValues)
        {
            if (Regex.IsMatch(value.Key, OutputSourceCropSelectableItemsKey))
            {
                // The system number is the first run of digits in the key, so a key "abc12def3"
                // gives 12. A matching key must contain digits, or int.Parse throws
                // FormatException.
                var systemNo = int.Parse(Regex.Match(value.Key, @"\d+").Value);
                var items = new List<OutputSourceCrop>();
                value.Value.Split(',').ToList().ForEach(item =>
                {
                    items.Add(ConvertStringToOutputSourceCrop(item));
                });

                // The indexer assignment means a later key with the same system number replaces
                // the earlier list instead of throwing.
                outputSourceCropSelectableItemsList[systemNo] = items;
            }
        }

        return outputSourceCropSelectableItemsList;
    }

    /// <summary>
    /// Returns true at the first key that matches the pattern. Regex.IsMatch finds a match anywhere
    /// in the key unless the pattern is anchored.
    /// </summary>
    public override bool ContainsOutputSourceCropKey(Dictionary<string, string> infoValues)
    {
        foreach (var value in infoValues)
        {
            if (Regex.IsMatch(value.Key, OutputSourceCropKey))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Uses the same key matching and digit extraction as the selectable-items method, but stores
    /// one converted crop per system number, not a list.
    /// </summary>
    public override Dictionary<int, OutputSourceCrop> ExtractOutputSourceCropList(Dictionary<string, string> infoValues)
    {
        var outputSourceCropList = new Dictionary<int, OutputSourceCrop>();

        foreach (var value in infoValues)
        {
            if (Regex.IsMatch(value.Key, OutputSourceCropKey))
            {
                var systemNo = int.Parse(Regex.Match(value.Key, @"\d+").Value);
                outputSourceCropList[systemNo] = ConvertStringToOutputSourceCrop(value.Value);
            }
        }

        return outputSourceCropList;
    }

    /// <summary>
    /// The raw string is passed back unchanged. current is null when the key is absent.
    /// </summary>
    public override bool TryExtractBaseIsoValue(Dictionary<string, string> infoValues, out string? current)
    {
        return infoValues.TryGetValue(_baseIsoKey, out current);
    }

    /// <summary>
    /// list is null when the key is absent. An empty value gives a one-element list holding an
    /// empty string. The return value only says whether the key was present.
    /// </summary>
    public override bool TryExtractBaseIsoList(Dictionary<string, string> infoValues, out List<string>? list)
    {
        var exits = infoValues.TryGetValue(_baseIsoListKey, out var value);

        list = value?.Split(',').ToList();

        return exits;
    }

    /// <summary>
    /// Uses a linear Any scan over the entries; the result is the same as a key lookup.
    /// </summary>
    public override bool ContainsSystemActionListKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == SystemActionListKey);
    }

    /// <summary>
    /// When the key is absent, SingleOrDefault returns a default pair whose Value is null, and
    /// Split then throws. Callers must check ContainsSystemActionListKey first. Dictionary keys are
    /// unique, so Single never sees two matches. The result is true if any comma-separated entry
    /// converts to SystemAction.Save.
    /// </summary>
    public override bool ContainsSaveInSystemActionList(Dictionary<string, string> infoValues)
    {
        return infoValues.SingleOrDefault(i => i.Key == SystemActionListKey).Value.Split(',').Any(m => ConvertStringToSystemAction(m) == SystemAction.Save);
    }

    public override bool ContainsSystemStatus(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == SystemStatusKey);
    }

    /// <summary>
    /// Same precondition: call ContainsSystemStatus first, otherwise the converter receives null.
    /// </summary>
    public override SystemStatus ExtractSystemStatus(Dictionary<string, string> infoValues)
    {
        return ConvertStringToSystemStatus(infoValues.SingleOrDefault(i => i.Key == SystemStatusKey).Value);
    }

    public override bool ContainsColorbarModeKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == ColorbarModeKey);
    }

    /// <summary>
    /// Needs ContainsColorbarModeKey to be true first. The string-to-bool mapping is left to
    /// ConvertStringToColorbarMode.
    /// </summary>
    public override bool ExtractColorbarMode(Dictionary<string, string> infoValues)
    {
        return ConvertStringToColorbarMode(infoValues.SingleOrDefault(i => i.Key == ColorbarModeKey).Value);
    }

    public override bool ContainsAudioLevelInfoKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelInfoKey);
    }

    /// <summary>
    /// Returns the raw string, or null when AudioLevelInfoKey is absent, because the default pair's
    /// Value is null.
    /// </summary>
    public override string ExtractAudioLevelInfo(IReadOnlyDictionary<string, string> infoValues)
    {
        return infoValues.SingleOrDefault(i => i.Key == AudioLevelInfoKey).Value;
    }

    public override bool ContainsAudioLevelCh1Key(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelCh1Key);
    }

    /// <summary>
    /// Returns -1 both when the key is absent and when the value is not an integer, because
    /// int.TryParse fails on null. So "12" gives 12 and "abc" gives -1.
    /// </summary>
    public override int ExtractAudioLevelCh1(IReadOnlyDictionary<string, string> infoValues)
    {
        var value = infoValues.SingleOrDefault(i => i.Key == AudioLevelCh1Key).Value;

        if (!int.TryParse(value, out var audioLevelCh1))
        {
            return -1;
        }

        return audioLevelCh1;
    }

    public override bool ContainsAudioLevelCh2Key(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelCh2Key);
    }

    /// <summary>
    /// Same parse-or-minus-one rule as channel 1, for the channel 2 key.
    /// </summary>
    public override int ExtractAudioLevelCh2(IReadOnlyDictionary<string, string> infoValues)
    {
        var value = infoValues.SingleOrDefault(i => i.Key == AudioLevelCh2Key).Value;

        if (!int.TryParse(value, out var audioLevelCh2))
        {
            return -1;
        }

        return audioLevelCh2;
    }

    public override bool ContainsAudioLevelCh3Key(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelCh3Key);
    }

    /// <summary>
    /// Same parse-or-minus-one rule, for the channel 3 key.
    /// </summary>
    public override int ExtractAudioLevelCh3(IReadOnlyDictionary<string, string> infoValues)
    {
        var value = infoValues.SingleOrDefault(i => i.Key == AudioLevelCh3Key).Value;

        if (!int.TryParse(value, out var audioLevelCh3))
        {
            return -1;
        }

        return audioLevelCh3;
    }

    public override bool ContainsAudioLevelCh4Key(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelCh4Key);
    }

    /// <summary>
    /// Same parse-or-minus-one rule, for the channel 4 key.
    /// </summary>
    public override int ExtractAudioLevelCh4(IReadOnlyDictionary<string, string> infoValues)
    {
        var value = infoValues.SingleOrDefault(i => i.Key == AudioLevelCh4Key).Value;

        if (!int.TryParse(value, out var audioLevelCh4))
        {
            return -1;
        }

        return audioLevelCh4;
    }

    public override bool ContainsAudioLevelCh1PeakKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelCh1PeakKey);
    }

    /// <summary>
    /// Reads the channel 1 peak value with the same rule: -1 when the key is absent or the value is
    /// not an integer.
    /// </summary>
    public override int ExtractAudioLevelCh1Peak(IReadOnlyDictionary<string, string> infoValues)
    {
        var value = infoValues.SingleOrDefault(i => i.Key == AudioLevelCh1PeakKey).Value;

        if (!int.TryParse(value, out var audioLevelCh1Peak))
        {
            return -1;
        }

        return audioLevelCh1Peak;
    }

    public override bool ContainsAudioLevelCh2PeakKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelCh2PeakKey);
    }

    /// <summary>
    /// Peak value for channel 2, same -1 fallback.
    /// </summary>
    public override int ExtractAudioLevelCh2Peak(IReadOnlyDictionary<string, string> infoValues)
    {
        var value = infoValues.SingleOrDefault(i => i.Key == AudioLevelCh2PeakKey).Value;

        if (!int.TryParse(value, out var audioLevelCh2Peak))
        {
            return -1;
        }

        return audioLevelCh2Peak;
    }

    public override bool ContainsAudioLevelCh3PeakKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelCh3PeakKey);
    }

    /// <summary>
    /// Peak value for channel 3, same -1 fallback.
    /// </summary>
    public override int ExtractAudioLevelCh3Peak(IReadOnlyDictionary<string, string> infoValues)
    {
        var value = infoValues.SingleOrDefault(i => i.Key == AudioLevelCh3PeakKey).Value;

        if (!int.TryParse(value, out var audioLevelCh3Peak))
        {
            return -1;
        }

        return audioLevelCh3Peak;
    }

    public override bool ContainsAudioLevelCh4PeakKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AudioLevelCh4PeakKey);
    }

    /// <summary>
    /// Peak value for channel 4, same -1 fallback.
    /// </summary>
    public override int ExtractAudioLevelCh4Peak(IReadOnlyDictionary<string, string> infoValues)
    {
        var value = infoValues.SingleOrDefault(i => i.Key == AudioLevelCh4PeakKey).Value;

        if (!int.TryParse(value, out var audioLevelCh4Peak))
        {
            return -1;
        }

        return audioLevelCh4Peak;
    }

    /// <summary>
    /// Presence is tested against KneeWhiteLevel100Key, the same key that ExtractWhiteLevel100
    /// reads.
    /// </summary>
    public override bool ContainsWhiteLevel100Key(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == KneeWhiteLevel100Key);
    }

    /// <summary>
    /// Call ContainsWhiteLevel100Key first. Otherwise ConvertWhiteLevel100 receives null.
    /// </summary>
    public override WhiteLevel100Mode ExtractWhiteLevel100(IReadOnlyDictionary<string, string> infoValues)
    {
        return ConvertWhiteLevel100(infoValues.SingleOrDefault(i => i.Key == KneeWhiteLevel100Key).Value);
    }

    /// <summary>
    /// name is set to null explicitly on a miss, so callers can rely on the bool alone.
    /// </summary>
    public override bool TryExtractHardwareName(IReadOnlyDictionary<string, string> infoValues, out string? name)
    {
        if (infoValues.TryGetValue(HardwareNameKey, out var n))
        {
            name = n;
            return true;
        }
        
        name = null;
        return false;
    }

    /// <summary>
    /// Same pattern as the hardware name: version is null and the result is false when
    /// FirmwareVersionKey is absent.
    /// </summary>
    public override bool TryExtractFirmwareVersion(IReadOnlyDictionary<string, string> infoValues, out string? version)
    {
        if (infoValues.TryGetValue(FirmwareVersionKey, out var v))
        {
            version = v;
            return true;
        }

        version = null;
        return false;
    }

    #endregion

    #region セッションを操作するメソッド

    /// <summary>
    /// Null before any successful open and after CloseSession.
    /// </summary>
    public override string? GetSessionId()
    {
        return _session;
    }

    /// <summary>
    /// Sends the open request with guest status. On a failed request, or on any Livescope-Status
    /// header other than "0", it returns the result without changing _session, so callers must
    /// inspect the returned FetchResult. Only a fully successful reply replaces the stored session
    /// id.
    /// </summary>
    public override async Task<FetchResult?> OpenSession()
    {
        var fetchResult = await SendOpenCgi(IsGuest);

        if (!fetchResult.IsSuccess)
        {
            return fetchResult;
        }

        var livescopeStatuses = fetchResult.GetHeaders("Livescope-Status");

        if (!livescopeStatuses.All(s => s == "0"))
        {
            return fetchResult;
        }

        var response = await fetchResult.GetString();

        var contentLines = SplitLine(response).Select(l =>
        {
            // Each body line is split on ":=" or "==", so "s:=abc" gives ["s","abc"]. Every line
            // must contain one of these separators, or kv[1] is out of range.
            var kv = l.Split([":=", "=="], StringSplitOptions.None);
            return new KeyValuePair<string, string>(kv[0], kv[1]);
        });
        // ToDictionary throws if the body repeats a key.
        var contents = contentLines.ToDictionary(kv => kv.Key, kv => kv.Value);

        // Throws KeyNotFoundException if the reply has no "s" line. In that case the previous
        // _session is left in place.
        _session = contents["s"];

        return fetchResult;
    }

    /// <summary>
    /// Runs the same open and parse steps as OpenSession but does not store the id. It returns the
    /// new id, or an empty string on failure, so the caller owns that session and can end it with
    /// IndividualCloseSession.
    /// </summary>
    public override async Task<string> GetOpenSession()
    {
        var fetchResult = await SendOpenCgi(IsGuest);

        if (!fetchResult.IsSuccess)
        {
            return string.Empty;
        }

        var livescopeStatuses = fetchResult.GetHeaders("Livescope-Status");

        if (!livescopeStatuses.All(s => s == "0"))
        {
            return string.Empty;
        }

        var response = await fetchResult.GetString();
        // Same line format rule as in OpenSession: each line needs ":=" or "==".
        var contentLines = SplitLine(response).Select(l =>
        {
            var kv = l.Split([":=", "=="], StringSplitOptions.None);
            return new KeyValuePair<string, string>(kv[0], kv[1]);
        });
        var contents = contentLines.ToDictionary(kv => kv.Key, kv => kv.Value);

        // Throws KeyNotFoundException if the reply has no "s" key.
        return contents["s"];
    }
    
    /// <summary>
    /// Builds the open query directly instead of using SendOpenCgi, with v set to "null" and
    /// s.priority set to "0" for a guest or "40" otherwise. The rest follows OpenSession.
    /// </summary>
    public override async Task<FetchResult?> OpenVideoLessSession()
    {
        var query = new Query
        {
            Command = "open",
            Parameters = new Dictionary<string, string>
            {
                ["v"] = "null",
                ["s.priority"] = IsGuest ? "0" : "40",
            },
        };
        var fetchResult = await Http.Fetch(ToUrlString(query, WvHttpProtocol));

        if (!fetchResult.IsSuccess)
        {
            return fetchResult;
        }

        var livescopeStatuses = fetchResult.GetHeaders("Livescope-Status");

        if (!livescopeStatuses.All(s => s == "0"))
        {
            return fetchResult;
        }

        var response = await fetchResult.GetString();

        var contentLines = SplitLine(response).Select(l =>
        {
            // Same separator split as in OpenSession.
            var kv = l.Split([":=", "=="], StringSplitOptions.None);
            return new KeyValuePair<string, string>(kv[0], kv[1]);
        });
        var contents = contentLines.ToDictionary(kv => kv.Key, kv => kv.Value);

        // Overwrites any session id already held, without closing it first.
        _session = contents["s"];

        return fetchResult;
    }

    /// <summary>
    /// Returns null without a request when no session is held. The field is cleared before the
    /// close request is awaited, so GetSessionId and the query builders stop seeing the old id even
    /// if the close fails.
    /// </summary>
    public override async Task<FetchResult?> CloseSession()
    {
        if (_session is null)
        {
            return null;
        }

        var oldSession = _session;
        _session = null;

        return await SendCloseCgi(oldSession);
    }
    
    /// <summary>
    /// Closes the given id only and leaves _session untouched. This suits ids obtained from
    /// GetOpenSession.
    /// </summary>
    public override async Task<FetchResult?> IndividualCloseSession(string session)
    {
        return await SendCloseCgi(session);
    }

    /// <summary>
    /// Plain commands go under the WvHttpProtocol path.
    /// </summary>
    public override async Task<FetchResult> ExecuteCommand(Query query)
    {
        return await Http.Fetch(ToUrlString(query, WvHttpProtocol));
    }

    /// <summary>
    /// With a request body, the query is sent under "cgi-bin" instead of WvHttpProtocol.
    /// </summary>
    public override async Task<FetchResult> ExecuteCommand(Query query, HttpContent content)
    {
        return await Http.Fetch(ToUrlString(query, "cgi-bin"), content);
    }

    /// <summary>
    /// Tracking add-on commands use the AutoTrackProtocol path.
    /// </summary>
    public override async Task<FetchResult> ExecuteAddonTrackingCommand(Query query)
    {
        return await Http.Fetch(ToUrlString(query, AutoTrackProtocol));
    }

    /// <summary>
    /// Loop add-on commands use the AutoLoopProtocol path.
    /// </summary>
    public override async Task<FetchResult> ExecuteAddonLoopCommand(Query query)
    {
        return await Http.Fetch(ToUrlString(query, AutoLoopProtocol));
    }
    #endregion
    
    #region クエリを作成するメソッド

    /// <summary>
    /// Power-on uses the "standby" command with cmd "idle", not a separate command. It differs from
    /// CreateStandbyQuery only in that value.
    /// </summary>
    public override Query CreatePowerOnQuery()
    {
        return new Query
        {
            Command = "standby",
            Parameters = new Dictionary<string, string>
            {
                ["cmd"] = "idle",
                ["s"] = _session!,
            },
        };
    }

    public override Query CreateStandbyQuery()
    {
        return new Query
        {
            Command = "standby",
            Parameters = new Dictionary<string, string>
            {
                ["cmd"] = "standby",
                ["s"] = _session!,
            },
        };
    }

    
    /// <summary>
    /// SetA and SetB use the "wb.action" key with "one_shot_a" or "one_shot_b". Every other mode
    /// falls to the default branch and sends "wb" with "one_shot".
    /// </summary>
    public override Query CreateOneshotWhiteBalanceQuery(WhiteBalanceMode mode)
    {
        string key;
        string value;
        switch (mode)
        {
            case WhiteBalanceMode.SetA:
                key = "wb.action";
                value = "one_shot_a";
                break;
            case WhiteBalanceMode.SetB:
                key = "wb.action";
                value = "one_shot_b";
                break;
            default:
                key = "wb";
                value = "one_shot";
                break;
        }

        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                [key] = value,
                ["s"] = _session!,
            },
        };
    }

    /// <summary>
    /// The _whiteBalanceMode lookup must hold an entry for mode. The mapped string becomes the "wb"
    /// value.
    /// </summary>
    public override Query CreateChangeWhiteBalanceModeQuery(WhiteBalanceMode mode)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["wb"] = _whiteBalanceMode[mode],
                ["s"] = _session!,
            },
        };
    }

    public override Query CreateChangeColorTemperatureQuery(int kelvin)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["wb.kelvin"] = kelvin.ToString(),
                ["s"] = _session!,
            },
        };
    }

    /// <summary>
    /// Both gains are joined with a hyphen. rGain 10 and bGain -5 give "10--5", and 3 and 7 give
    /// "3-7".
    /// </summary>
    public override Query CreateChangeRBGainQuery(int rGain, int bGain)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["wb.value"] = $"{rGain}-{bGain}",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// The value goes into "c.1.wb.kelvin.cc" as a plain decimal string.
    /// </summary>
    public override Query CreateChangeWhiteBalanceCCQuery(int value)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["c.1.wb.kelvin.cc"] = $"{value}",
                ["s"] = _session!,
            }
        };
    }
    
    /// <summary>
    /// The key comes from AWBLockValueKey, and ConvertAWBLockToString turns the enum into its
    /// string form.
    /// </summary>
    public override Query CreateChangeAWBLockQuery(AWBLock value)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                [AWBLockValueKey] = ConvertAWBLockToString(value),
                ["s"] = _session!,
            }
        };
    }
    
    /// <summary>
    /// Sharpness level is sent under the "ac" key, and its limit under "ac.limit" in the next
    /// builder.
    /// </summary>
    public override Query CreateChangeSharpnessLevelQuery(int sharpnessLevel)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["ac"] = $"{sharpnessLevel}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeSharpnessLimitQuery(int sharpnessLimit)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["ac.limit"] = $"{sharpnessLimit}",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// The pedestal uses "blacklevel", and the red and blue builders below add ".red" and ".blue".
    /// </summary>
    public override Query CreateChangeBlackMasterPedestalQuery(int blackMasterPedestal)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["blacklevel"] = $"{blackMasterPedestal}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeBlackMasterBlackRedQuery(int blackMasterBlackRed)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["blacklevel.red"] = $"{blackMasterBlackRed}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeBlackMasterBlackBlueQuery(int blackMasterBlackBlue)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["blacklevel.blue"] = $"{blackMasterBlackBlue}",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// Black gamma level goes under "blackgamma", with range and point under sub-keys in the
    /// following builders.
    /// </summary>
    public override Query CreateChangeBlackGammaLebelQuery(int blackGammaLebel)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["blackgamma"] = $"{blackGammaLebel}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeBlackGammaRangeQuery(int blackGammaRange)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["blackgamma.range"] = $"{blackGammaRange}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeBlackGammaPointQuery(int blackGammaPoint)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["blackgamma.point"] = $"{blackGammaPoint}",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// Knee slope, point and saturation each use their own "knee." sub-key with the integer as
    /// text.
    /// </summary>
    public override Query CreateChangeKneeSlopeQuery(int kneeSlope)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["knee.slope"] = $"{kneeSlope}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeKneePointQuery(int kneePoint)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["knee.point"] = $"{kneePoint}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeKneeSaturationQuery(int kneeSaturation)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["knee.saturation"] = $"{kneeSaturation}",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// R, G and B shift gains use "wb.shift.rgain", "wb.shift.ggain" and "wb.shift.bgain"
    /// respectively.
    /// </summary>
    public override Query CreateChangeWhiteBalanceRGainQuery(int whiteBalanceRGain)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["wb.shift.rgain"] = $"{whiteBalanceRGain}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeWhiteBalanceGGainQuery(int whiteBalanceGGain)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["wb.shift.ggain"] = $"{whiteBalanceGGain}",
                ["s"] = _session!,
            }
        };
    }

    public override Query CreateChangeWhiteBalanceBGainQuery(int whiteBalanceBGain)
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["wb.shift.bgain"] = $"{whiteBalanceBGain}",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// Sends fixed frame coordinates of "5000" for both x and y together with the one_shot focus
    /// action.
    /// </summary>
    public override Query CreateOneshotAutoFocueQuery()
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["focus.frame.1.x"] = "5000",
                ["focus.frame.1.y"] = "5000",
                ["focus.action"] = "one_shot",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// Pan and tilt are encoded on their own. A moving direction adds its speed and speed-mode
    /// keys, while Stop adds only the direction. For example, Left with tilt Stop gives pan=left,
    /// pan.speed.dir, pan.speed.mode.dir, tilt=stop and s. An enum value that no case handles adds
    /// nothing for that axis.
    /// </summary>
    public override Query CreateControlPtQuery(PtParameters ptParameters, int ptSliderValue, PtSpeedControlMode mode)
    {
        var parameters = new Dictionary<string, string>();

        // Speed and mode strings are computed once and shared by both axes.
        var ptSpeedValue = GetPtSpeedValue(ptSliderValue);
        var ptControlSpeedValue = ConvertPtSpeedControlModeToString(mode);
        
        switch (ptParameters.PanParameter)
        {
            case PanParameter.Left:
                parameters.Add("pan", "left");
                parameters.Add("pan.speed.dir", ptSpeedValue);
                parameters.Add("pan.speed.mode.dir", ptControlSpeedValue);
                break;
            case PanParameter.Right:
                parameters.Add("pan", "right");
                parameters.Add("pan.speed.dir", ptSpeedValue);
                parameters.Add("pan.speed.mode.dir", ptControlSpeedValue);
                break;
            case PanParameter.Stop:
                parameters.Add("pan", "stop");
                break;
        }

        switch (ptParameters.TiltParameter)
        {
            case TiltParameter.Up:
                parameters.Add("tilt", "up");
                parameters.Add("tilt.speed.dir", ptSpeedValue);
                parameters.Add("tilt.speed.mode.dir", ptControlSpeedValue);
                break;
            case TiltParameter.Down:
                parameters.Add("tilt", "down");
                parameters.Add("tilt.speed.dir", ptSpeedValue);
                parameters.Add("tilt.speed.mode.dir", ptControlSpeedValue);
                break;
            case TiltParameter.Stop:
                parameters.Add("tilt", "stop");
                break;
        }

        // The session key is added last. All keys are distinct, so Add never throws here.
        parameters.Add("s", _session!);

        return new Query
        {
            Command = "control",
            Parameters = parameters
        };
    }

    /// <summary>
    /// The wiper only takes "on" here; no query in this set sends "off".
    /// </summary>
    public override Query CreateChangeWiperExecuteQuery()
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["f.wiper"] = "on",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// Start and stop recording share the "f.rec" key and differ only in "on" versus "off".
    /// </summary>
    public override Query CreateChangeStartRecordQuery()
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["f.rec"] = "on",
                ["s"] = _session!,
            }
        };
    }

    /// <summary>
    /// Counterpart of the start query, sending "off" for the same "f.rec" key.
    /// </summary>
    public override Query CreateChangeStopRecordQuery()
    {
        return new Query
        {
            Command = "control",
            Parameters = new Dictionary<string, string>
            {
                ["f.rec"] = "off",
                ["s"] = _session!,
            }
        };
    }
    #endregion
}
