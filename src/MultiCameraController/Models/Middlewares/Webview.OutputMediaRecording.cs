/*
 * Turns a camera's parsed key/value status data into typed state: tally lamp, standby, on-screen
 * display menus and destinations, output destinations and details, LUT and view-assist flags,
 * media slots, recording settings and assign limits. It also reads the "livescope-status" response
 * header to classify a fetch result. Single-key values come in pairs: a Contains* check and then
 * an Extract* read, so callers must check before extracting. Per-output or per-slot keys are
 * matched by treating the key constant as a regex pattern. Each matching entry is stored under the
 * first run of digits in its key.
 */
using static MultiCameraController.Models.Middlewares.HttpCommunication;
using ImTools;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.OSD;
using static MultiCameraController.Models.States.Standby;
using System.Text.RegularExpressions;

namespace MultiCameraController.Models.Middlewares;

public partial class Webview : CameraProtocol
{
    /// <summary>
    /// Call this before ExtractTallyLampModeState, because that method does not check whether the
    /// key is present.
    /// </summary>
    public override bool ContainsTallyLampModeKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == TallyLampModeKey);
    }

    public override TallyLampState ExtractTallyLampModeState(Dictionary<string, string> infoValues)
    {
        // When the key is missing, SingleOrDefault returns a default KeyValuePair whose Value is
        // null, and that null goes to the converter. Dictionary keys are unique, so
        // SingleOrDefault never throws on duplicates here.
        return ConvertStringToTallyLampModeState(infoValues.SingleOrDefault(i => i.Key == TallyLampModeKey).Value);
    }

    public override bool ContainsTallyLampKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == TallyLampKey);
    }

    public override bool ExtractTallyLampState(Dictionary<string, string> infoValues)
    {
        // As with the mode key, a missing TallyLampKey passes null to the converter, so check
        // ContainsTallyLampKey first.
        return ConvertStringToTallyLampState(infoValues.SingleOrDefault(i => i.Key == TallyLampKey).Value);
    }

    public override bool ContainsStandbyKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == StandbyKey);
    }

    public override Status ExtractStandbyStatus(Dictionary<string, string> infoValues)
    {
        // A missing StandbyKey passes null to ConvertStringToStandbyStatus; check
        // ContainsStandbyKey first.
        return ConvertStringToStandbyStatus(infoValues.SingleOrDefault(i => i.Key == StandbyKey).Value);
    }

    public override bool TryExtractOSDMenuType(Dictionary<string, string> infoValues , out MenuType? mode, out List<MenuType>? list)
    {
        // Returns true if either the current menu type parsed or the menu-type list key was
        // present. The two out values are set independently.
        var result = false;
        mode = default;

        if (infoValues.TryGetValue(OnScreenMenuTypeKey, out var modeValue))
        {
            // The converter returns a nullable value, so an unrecognised mode leaves mode null and
            // does not set result.
            if (ConvertStringToOSDMenuType(modeValue) != null)
            {
                mode = ConvertStringToOSDMenuType(modeValue);
                result = true;
            }
        }

        list = default;

        if (infoValues.TryGetValue(OnScreenMenuTypeListKey, out var modeList))
        {
            List<MenuType> modes = new();
            // Unrecognised entries are dropped. For example, "A,B" where only A converts gives a
            // one-item list. If no entry converts, the list is empty, but result is still true
            // because the key existed.
            ArrayTools.ForEach(modeList.Split(','), m =>
            {
                if (ConvertStringToOSDMenuType(m) != null)
                {
                    modes.Add(ConvertStringToOSDMenuType(m)!.Value);
                }
            });
            result = true;
            list = modes;
        }

        return result;
    }

    public override bool TryExtractOnScreenDestination(Dictionary<string, string> infoValues, out Dictionary<int, OnScreen>? onScreenList)
    {
        // OnScreenDestinationKey is used as a regex pattern, so every key it matches anywhere in
        // the string is collected.
        var onScreens = infoValues.Where(i => Regex.IsMatch(i.Key, OnScreenDestinationKey));
        if (onScreens.Any())
        {
            onScreenList = new Dictionary<int, OnScreen>();
            foreach (var onScreen in onScreens)
            {
                // The index is the first run of digits in the key, so a key containing 12 is
                // stored under 12. A matching key with no digits makes int.Parse throw
                // FormatException. A later key with the same number overwrites an earlier one.
                onScreenList[int.Parse(Regex.Match(onScreen.Key, @"\d+").Value)]
                    = ConvertStringToOSD(onScreen.Value).GetValueOrDefault();
            }
            return true;
        }
        else
        {
            onScreenList = null;
            return false;
        }
    }

    public override bool TryExtractOutputOnScreenList(Dictionary<string, string> infoValues, out Dictionary<int, List<OnScreen>>? onScreenList)
    {
        // Each matching key holds a comma-separated list. Its items are converted in order, and
        // unrecognised items become the default OnScreen value, so the list length always equals
        // the item count.
        var onScreens = infoValues.Where(i => Regex.IsMatch(i.Key, OutputOnScreenListKey));
        if (onScreens.Any())
        {
            onScreenList = new Dictionary<int, List<OnScreen>>();
            foreach (var onScreen in onScreens)
            {
                var onScreenStrs = onScreen.Value.Split(",");
                var oss = new List<OnScreen>();
                foreach (var onScreenStr in onScreenStrs)
                {
                    oss.Add(ConvertStringToOSD(onScreenStr).GetValueOrDefault());
                }
                onScreenList[int.Parse(Regex.Match(onScreen.Key, @"\d+").Value)] = oss;
            }
            return true;
        }
        else
        {
            onScreenList = null;
            return false;
        }
    }

    public override bool ContainOSDMenu(Dictionary<string, string> infoValues)
    {
        // This checks only OnScreenMenuListKey, not the menu-type keys read by
        // TryExtractOSDMenuType.
        return infoValues.Any(i => i.Key == OnScreenMenuListKey);
    }

    public override bool TryExtractOutputDestinationList(Dictionary<string, string> infoValues, out Dictionary<int, OutputDestination>? outputList)
    {
        Dictionary<int, OutputDestination> list;
        // All outputs come in one comma-separated value rather than in one key per output.
        if (infoValues.TryGetValue(OutputDestinationKey, out var output))
        {
            // Each item has every "output" substring removed and is then split at its first ":".
            // For example, "output1:A,output2:B" maps 1 to the converted A and 2 to the converted
            // B. Items whose prefix is not numeric are skipped, so true can come back with an
            // empty dictionary.
            list = new(); output.Split(",")
                .Select(o => o.Replace("output", string.Empty)).ToList().ForEach(n =>
                {
                    var nsp = SplitStringFirstSeparator(n, ":");
                    if (int.TryParse(nsp.Key, out var nn))
                    {
                        list[nn] = ConvertStringToOutputDestination(nsp.Value);
                    }
                });
            outputList = list;
            return true;
        }
        outputList = null;
        return false;
    }

    public override bool TryExtractOutputInformationList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, OutputInformation>? outputInfos)
    {
        var outputInfoValues = infoValues.Where(i => Regex.IsMatch(i.Key, OutputInformationKey)).ToDictionary(i => i.Key, i => i.Value);
        if (outputInfoValues.Any())
        {
            outputInfos = new();
            foreach (var outputInfo in outputInfoValues)
            {
                // Keys without digits make int.Parse throw. If the loop finishes, at least one
                // entry was added, so Any() is true.
                outputInfos[int.Parse(Regex.Match(outputInfo.Key, @"\d+").Value)] = ConvertStringToOutputInformation(outputInfo.Value);
            }
            return outputInfos.Any();
        }
        outputInfos = null;
        return false;
    }

    public override bool TryExtractOutputIsUsingLutList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, bool>? outputLut)
    {
        var processedList = infoValues.Where(i => Regex.IsMatch(i.Key, OutputIsUsingLutKey)).ToDictionary(i => i.Key, i => i.Value);

        if (processedList.Any())
        {
            outputLut = new();
            foreach (var isLut in processedList)
            {
                // Unlike the information list, keys without digits are skipped here. The out
                // dictionary can therefore be empty but non-null while the method returns false.
                if (int.TryParse(Regex.Match(isLut.Key, @"\d+").Value, out var num))
                {
                    // Only "on", in any letter case, counts as true; every other value is stored
                    // as false.
                    outputLut[num] = isLut.Value.ToLower() == "on";
                }
            }
            return outputLut.Any();
        }
        outputLut = null;
        return false;
    }

    public override bool TryExtractOutputIsUsingViewAssistList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, bool>? outputViewAssist)
    {
        var processedList = infoValues.Where(i => Regex.IsMatch(i.Key, OutputIsUsingViewAsisstKey)).ToDictionary(i => i.Key, i => i.Value);

        if (processedList.Any())
        {
            outputViewAssist = new();
            foreach (var viewAssist in processedList)
            {
                if (int.TryParse(Regex.Match(viewAssist.Key, @"\d+").Value, out var num))
                {
                    // This uses the same rule as the LUT flags: keys without digits are skipped,
                    // and only a case-insensitive "on" is true.
                    outputViewAssist[num] = viewAssist.Value.ToLower() == "on";
                }
            }
            return outputViewAssist.Any();
        }
        outputViewAssist = null;
        return false;
    }

    public override bool TryExtractMediaStatusList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, MediaStatus>? mediaStatusList)
    {
        var processedList = infoValues.Where(i => Regex.IsMatch(i.Key, MediaStatusKey)).ToDictionary(i => i.Key, i => i.Value);

        if (processedList.Any())
        {
            mediaStatusList = new();
            foreach (var status in processedList)
            {
                // Keys without a digit index are skipped instead of throwing.
                if (int.TryParse(Regex.Match(status.Key, @"\d+").Value, out var num))
                {
                    mediaStatusList[num] = ConvertStringToMediaStatus(status.Value);
                }
            }
            return mediaStatusList.Any();
        }
        mediaStatusList = null;
        return false;
    }

    public override bool TryExtractMediaRemainingTimeList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, int>? mediaRemainingTimeList)
    {
        var processedList = infoValues.Where(i => Regex.IsMatch(i.Key, MediaRemainingTimeKey)).ToDictionary(i => i.Key, i => i.Value);

        if (processedList.Any())
        {
            mediaRemainingTimeList = new();
            foreach (var remainingTime in processedList)
            {
                // An entry is kept only if both the key's index and the value parse as integers,
                // so non-numeric remaining times are silently left out.
                if (int.TryParse(Regex.Match(remainingTime.Key, @"\d+").Value, out var num) && int.TryParse(remainingTime.Value, out var remains))
                {
                    mediaRemainingTimeList[num] = remains;
                }
            }
            return mediaRemainingTimeList.Any();
        }
        mediaRemainingTimeList = null;
        return false;
    }

    public override bool TryExtractMediaRecordingStatus(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingStatus status)
    {
        // A missing key leaves status at Idle and returns false, so the return value, not the
        // status, tells absence from a real Idle.
        if (infoValues.TryGetValue(MediaRecordingStatusKey, out var statusStr))
        {
            status = ConvertStringToMediaRedordingStatus(statusStr);
            return true;
        }
        status = MediaRecordingStatus.Idle;
        return false;
    }

    public override bool TryExtractMediaRecordingContinuousStatus(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingContinuousStatus status)
    {
        // Absence is reported as Idle with false, as for the recording status.
        if (infoValues.TryGetValue(MediaRecordingContinuousStatusKey, out var statusStr))
        {
            status = ConvertStringToMediaRedordingContinuousStatus(statusStr);
            return true;
        }
        status = MediaRecordingContinuousStatus.Idle;
        return false;
    }

    public override bool TryExtractMediaRecordingMode(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingMode mode)
    {
        // A missing key yields Normal and false.
        if (infoValues.TryGetValue(MediaRecordingModeKey, out var modeStr))
        {
            mode = ConvertStringToMediaRedordingMode(modeStr);
            return true;
        }
        mode = MediaRecordingMode.Normal;
        return false;
    }

    public override bool TryExtractMediaRecordingCommand(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingCommand command)
    {
        // A missing key yields Off and false.
        if (infoValues.TryGetValue(MediaRecordingCommandKey, out var commadStr))
        {
            command = ConvertStringToMediaRedordingCommand(commadStr);
            return true;
        }
        command = MediaRecordingCommand.Off;
        return false;
    }

    public override bool TryExtractMediaRecordingMain(IReadOnlyDictionary<string, string> infoValues, out int main)
    {
        // A missing key gives a null Value, which TryParse rejects. So absence and a non-numeric
        // value both return false.
        var result = int.TryParse(infoValues.FirstOrDefault(i => i.Key == MediaRecordingMainKey).Value, out var mainNum);

        // Converts the one-based number to zero-based, so "1" becomes 0. On failure main is also
        // 0, so only the return value tells the cases apart.
        main = result ? mainNum - 1 : 0;

        return result;
    }

    public override bool TryExtractMediaRecordingFunctionProxy(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingFunctionProxy proxy)
    {
        var result = infoValues.TryGetValue(MediaRecordingFunctionProxyKey, out var proxyStr);

        // On a missing key the enum default is returned, which callers must not treat as a parsed
        // value.
        proxy = result ? ConvertStringToMediaRecordingFunctionProxy(proxyStr!) : default;

        return result;
    }

    public override bool TryExtractMediaRecordingFunctionSub(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingFunctionSub sub)
    {
        var result = infoValues.TryGetValue(MediaRecordingFunctionSubKey, out var subStr);

        sub = result ? ConvertStringToMediaRecordingFunctionSub(subStr!) : default;

        return result;
    }

    public override bool TryExtractMediaRecordingFunctionAudio(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingFunctionAudio audio)
    {
        var result = infoValues.TryGetValue(MediaRecordingFunctionAudioKey, out var audioStr);

        audio = result ? ConvertStringToMediaRecordingFunctionAudio(audioStr!) : default;

        return result;
    }

    public override bool TryExtractMediaRecordingFunctionChunk(IReadOnlyDictionary<string, string> infoValues, out MediaRecordingFunctionChunk chunk)
    {
        var result = infoValues.TryGetValue(MediaRecordingFunctionChunkKey, out var chunkStr);

        chunk = result ? ConvertStringToMediaRecordingFunctionChunk(chunkStr!) : default;
        
        return result;
    }

    public override bool TryExtractMediaRecordInformationList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, OutputInformation>? recordInfoList)
    {
        // Record details use the same converter and index rule as output information. Keys without
        // digits make int.Parse throw, so a finished loop always returns true.
        var infoList = infoValues.Where(i => Regex.IsMatch(i.Key, MediaInformationKey)).ToDictionary(i => i.Key, i => i.Value);

        if (infoList.Any())
        {
            recordInfoList = new();
            foreach (var info in infoList)
            {
                recordInfoList[int.Parse(Regex.Match(info.Key, @"\d+").Value)]
                    = ConvertStringToOutputInformation(info.Value);
            }
            return recordInfoList.Any();
        }
        recordInfoList = null;
        return false;
    }

    public override bool ContainStandbyHeader(FetchResult result)
    {
        // The match is a substring test on every header value. If GetHeaders yields no values, All
        // returns true, so an absent header also counts as standby.
        return result.GetHeaders("livescope-status").All(s => s.Contains("509"));
    }

    public override bool ContainSwitchStandbyHeader(FetchResult result)
    {
        // The rule is the same as the standby check but for code 510; an empty header list also
        // yields true.
        return result.GetHeaders("livescope-status").All(s => s.Contains("510"));
    }

    public override bool ContainSwitchIdleHeader(FetchResult result)
    {
        // The rule is the same but for code 511; an empty header list also yields true.
        return result.GetHeaders("livescope-status").All(s => s.Contains("511"));
    }

    public override bool ContainErrorHeader(FetchResult result)
    {
        // Any header value other than exactly "0" counts as an error. With no header values, All
        // is true, so this returns false.
        return !result.GetHeaders("livescope-status").All(s => s == "0");
    }

    public override bool ContainUnknownConnectionIDHeader(FetchResult result)
    {
        // Code 501 is tested by substring, and an empty header list yields true.
        return result.GetHeaders("livescope-status").All(s => s.Contains("501"));
    }

    public override bool ContainUnknownConnectionIdErrorHeader(FetchResult result)
    {
        // This performs the same 501 test as ContainUnknownConnectionIDHeader, so the two always
        // agree.
        return result.GetHeaders("livescope-status").All(s => s.Contains("501"));
    }

    public override bool ContainsStandbyListKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == StandbyListKey);
    }

    public override bool ContainsStandbyInStandbyList(Dictionary<string, string> infoValues)
    {
        // The key must be present: otherwise Value is null and Split throws
        // NullReferenceException, so call ContainsStandbyListKey first. The result is true if any
        // listed item converts to Standby.
        return infoValues.SingleOrDefault(i => i.Key == StandbyListKey)
            .Value.Split(',')
            .Any(m => ConvertStringToStandbyStatus(m) == Status.Standby);
    }

    public override bool ContainsAssignMinKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AssignMinKey);
    }

    public override int ExtractAssignMin(Dictionary<string, string> infoValues)
    {
        // int.Parse throws if the value is missing or not numeric, so check ContainsAssignMinKey
        // first.
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == AssignMinKey).Value);
    }

    public override bool ContainsAssignMaxKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == AssignMaxKey);
    }

    public override int ExtractAssignMax(Dictionary<string, string> infoValues)
    {
        // This throws the same way as ExtractAssignMin on a missing or non-numeric value; check
        // ContainsAssignMaxKey first.
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == AssignMaxKey).Value);
    }
}
