/*
 * Turns a camera's flat string-to-string info dictionary into typed settings: assign names, white
 * balance mode and mode list, color temperature, kelvin CC value and range, AWB lock, R/G/B gains
 * with their bounds, focus mode and frame, and pan/tilt speed limits. Most settings come as a pair
 * of methods: a Contains…Key check and an Extract… reader. Callers are expected to call the check
 * first, because many readers use Single or int.Parse and throw when the key is missing or the
 * text is not numeric. The Try… methods combine both steps, return whether the data was present
 * and give the parsed value through out parameters.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using ImTools;
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.WhiteBalance;
using static System.Text.RegularExpressions.Regex;
using Point = System.Windows.Point;
using Size = System.Windows.Size;

namespace MultiCameraController.Models.Middlewares;

public partial class Webview : CameraProtocol
{
    /// 命名設定のキーと値を取ってくる
    public override bool TryExtractAssignNameList(IReadOnlyDictionary<string, string> infoValues, out Dictionary<int, string>? assignNameList)
    {
        // IsMatch is Regex.IsMatch, reached through the static using, so AssignNameKey is treated
        // as a regex pattern, not a literal key, and many numbered keys can match at once.
        var assignToName = infoValues.Where(i => IsMatch(i.Key, AssignNameKey)).ToDictionary(i => i.Key, i => i.Value);
        if (assignToName.Count > 0)
        {
            assignNameList = new();
            foreach (var (key, value) in assignToName)
            {
                // Match with \d takes only the first single digit in the key, so a key containing
                // 12 gives slot 1. A key with no digit gives an empty match, TryParse fails and
                // the entry is skipped. Two keys sharing that first digit overwrite each other,
                // and the one enumerated last wins.
                if (!int.TryParse(Match(key, @"\d").Value, out var assignNum)) continue;
               
                assignNameList[assignNum] = value;
            }
            // Returns true whenever a key matched the pattern, even if every matched key was
            // skipped and the list is empty.
            return true;
        }

        assignNameList = null;
        return false;
    }

    #region WhiteBalanceState

    /// Webviewのホワイトバランスモードのキーがあるかどうか
    public override bool ContainsWhiteBalanceModeKey(Dictionary<string, string> infoValues)
    { 
        // A linear scan over the entries, which gives the same answer as infoValues.ContainsKey.
        foreach ((string key, string _) in infoValues)
        {
            if (key == WhiteBalanceModeKey)
                return true;
        }
        return false;
    }


    /// Webviewに紐づいたホワイトバランスモードの値を取ってくる
    public override WhiteBalanceMode? ExtractWhiteBalanceMode(Dictionary<string, string> infoValues)
    {
        // Dictionary keys are unique, so SingleOrDefault cannot throw here. When the key is absent
        // it yields a default pair whose Value is null, and that null is what reaches the
        // converter.
        return ConvertStringToWhiteBalanceMode(infoValues.SingleOrDefault(i => i.Key == WhiteBalanceModeKey).Value);
    }

    /// Webviewのホワイトバランスモードリストのキーがあるかどうか
    public override bool ContainsWhiteBalanceModeListKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceModeListKey);
    }


    /// Webviewに紐づいたホワイトバランスモードリストの値を取ってくる
    public override List<WhiteBalanceMode> ExtractWhiteBalanceModeList(Dictionary<string, string> infoValues)
    {
        var modeList = new List<WhiteBalanceMode>();
        // Requires the key to be present: an absent key gives a null Value, and Split then throws.
        // Call ContainsWhiteBalanceModeListKey first. The value is a comma-separated list of mode
        // names.
        infoValues.SingleOrDefault(i => i.Key == WhiteBalanceModeListKey).Value.Split(',').ForEach(m =>
        {
            // Items the converter maps to null are dropped, so the result can be shorter than the
            // number of comma-separated items.
            if (ConvertStringToWhiteBalanceMode(m) != null)  
                modeList.Add((WhiteBalanceMode)ConvertStringToWhiteBalanceMode(m)!);
        });
        return modeList;
    }


    /// Webviewの色温度の値のキーがあるかどうか
    public override bool ContainsColorTemperatureValueKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == ColorTemperatureValueKey);
    }


    /// Webviewに紐づいた色温度の値を取ってくる
    public override int? ExtractColorTemperatureValue(Dictionary<string, string> infoValues)
    {
        // A missing key (null Value) or non-numeric text makes TryParse fail, so both cases return
        // null rather than throwing.
        if (int.TryParse(infoValues.SingleOrDefault(i => i.Key == ColorTemperatureValueKey).Value, out var value))
            return value;

        return null;
    }

    /// WebviewのkelvinCCの値と最小値・最大値を取ってくる
    public override bool TryExtractKelvinCCValue(Dictionary<string, string> infoValues, out int? kelvinCCValue, out int? kelvinCCMinValue, out int? kelvinCCMaxValue)
    {
        // The three parts are parsed independently. The method returns true if any one of them
        // parsed, so callers must null-check each out value. For example, if only the min key
        // holds "2000", it returns true with kelvinCCMinValue 2000 and the other two null.
        bool isContains = false;
        kelvinCCValue = null;
        kelvinCCMinValue = null;
        kelvinCCMaxValue = null;
        if (int.TryParse(infoValues.SingleOrDefault(i => i.Key == KelvinCCValueKey).Value, out int tempKelvinCCValue))
        {
            kelvinCCValue = tempKelvinCCValue;
            isContains = true;
        }

        if (int.TryParse(infoValues.SingleOrDefault(i => i.Key == KelvinCCMinValueKey).Value, out var tempKelvinCCMinValue))
        {
            kelvinCCMinValue = tempKelvinCCMinValue;
            isContains = true;
        }

        if (int.TryParse(infoValues.SingleOrDefault(i => i.Key == KelvinCCMaxValueKey).Value, out var tempKelvinCCMaxValue))
        {
            kelvinCCMaxValue = tempKelvinCCMaxValue;
            isContains = true;
        }
            
        return isContains;
    }

    /// <summary>
    /// Two gates must pass for a true result: the key must exist, and ConvertStringToOSD must
    /// return non-null for its text. Only then is the text converted with ConvertStringToAWBLock.
    /// In every other case value stays null and false is returned.
    /// </summary>
    public override bool TryExtractAWBLockValue(Dictionary<string, string> infoValues, out AWBLock? value)
    {
        var containsKey = false;
        value = null;
        if (infoValues.TryGetValue(AWBLockValueKey, out var tValue))
        {
            if (ConvertStringToOSD(tValue) != null)
            {
                value = ConvertStringToAWBLock(tValue);
                containsKey = true;
            }
                
        }
            
            
        return containsKey;
    }

    /// Webviewの色温度の値リストのキーがあるかどうか
    public override bool ContainsColorTemperatureValueListKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == ColorTemperatureValueListKey);
    }


    /// Webviewに紐づいた色温度の値リストを取ってくる
    public override List<int> ExtractColorTemperatureValueList(Dictionary<string, string> infoValues)
    {
        var valueList = new List<int>();
        // Same precondition as the mode list: the key must exist or Split throws. Items that are
        // not integers are skipped, so "3200,abc,5600" yields [3200, 5600].
        infoValues.SingleOrDefault(i => i.Key == ColorTemperatureValueListKey).Value.Split(',').ForEach(m =>
        {
            if (int.TryParse(m, out var value))
                valueList.Add(value);
        });
        return valueList;
    }
    #endregion

    #region WhiteBalanceRBGains

    /// WebviewのホワイトバランスのR/Bゲインのキーがあるかどうか
    public override bool ContainsWhiteBalanceRBGainKey(Dictionary<string, string> infoValues)
    {
        // Checks the combined R/B gain key, which is a different key from the separate R, G and B
        // gain keys below.
        foreach ((string key, string _) in infoValues)
        {
            if (key == WhiteBalanceRBGainKey)
                return true;
        }
        return false;
    }

    /// Webviewのホワイトバランスのrゲインの値を取ってくる
    public override int ExtractWhiteBalanceRGain(Dictionary<string, string> infoValues)
    {
        // The combined value holds R and B joined by a hyphen, so "120-80" gives 120 here. Single
        // throws if the key is missing, and int.Parse throws on non-numeric text.
        return int.Parse(infoValues.Single(i => i.Key == WhiteBalanceRBGainKey).Value.Split('-')[0]);
    }

    /// Webviewのホワイトバランスのbゲインの値を取ってくる
    public override int ExtractWhiteBalanceBGain(Dictionary<string, string> infoValues)
    {
        // Takes the part after the hyphen, giving 80 for "120-80". A value with no hyphen has no
        // index 1 and throws.
        return int.Parse(infoValues.Single(i => i.Key == WhiteBalanceRBGainKey).Value.Split('-')[1]);
    }

    /// WebviewのホワイトバランスのR/Gainのキーがあるかどうか
    public override bool ContainsWhiteBalanceRGainKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceRGainKey);
    }

    /// Webviewのホワイトバランスのrゲインの値を取ってくる
    public override int ExtractWhiteBalanceRGAIN(Dictionary<string, string> infoValues)
    {
        // Reads the standalone R gain key, not the combined R/B value. It throws if the key is
        // absent or the text is not an integer.
        return int.Parse(infoValues.Single(i => i.Key == WhiteBalanceRGainKey).Value);
    }

    /// WebviewのホワイトバランスのR/G Gain最大値あるかどうか
    public override bool ContainsWhiteBalanceRGainMaxKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceRGainMaxKey);
    }

    public override int ExtractWhiteBalanceRGainMax(Dictionary<string, string> infoValues)
    {
        // SingleOrDefault gives a null Value for a missing key, and int.Parse(null) throws, so
        // ContainsWhiteBalanceRGainMaxKey must be checked first. The same holds for every min/max
        // reader below.
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == WhiteBalanceRGainMaxKey).Value);
    }

    /// WebviewのホワイトバランスのR/G Gain最小値のキーがあるかどうか
    public override bool ContainsWhiteBalanceRGainMinKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceRGainMinKey);
    }

    public override int ExtractWhiteBalanceRGainMin(Dictionary<string, string> infoValues)
    {
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == WhiteBalanceRGainMinKey).Value);
    }

    /// WebviewのホワイトバランスのG Gainのキーがあるかどうか
    public override bool ContainsWhiteBalanceGGainKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceGGainKey);
    }

    /// Webviewのホワイトバランスのgゲインの値を取ってくる
    public override int ExtractWhiteBalanceGGAIN(Dictionary<string, string> infoValues)
    {
        // Single throws when the G gain key is absent, so ContainsWhiteBalanceGGainKey guards this
        // call.
        return int.Parse(infoValues.Single(i => i.Key == WhiteBalanceGGainKey).Value);
    }

    /// WebviewのホワイトバランスのG Gain最大値あるかどうか
    public override bool ContainsWhiteBalanceGGainMaxKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceGGainMaxKey);
    }

    public override int ExtractWhiteBalanceGGainMax(Dictionary<string, string> infoValues)
    {
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == WhiteBalanceGGainMaxKey).Value);
    }

    /// WebviewのホワイトバランスのG Gain最小値のキーがあるかどうか
    public override bool ContainsWhiteBalanceGGainMinKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceGGainMinKey);
    }

    public override int ExtractWhiteBalanceGGainMin(Dictionary<string, string> infoValues)
    {
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == WhiteBalanceGGainMinKey).Value);
    }

    /// WebviewのホワイトバランスのB Gainのキーがあるかどうか
    public override bool ContainsWhiteBalanceBGainKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceBGainKey);
    }

    /// Webviewのホワイトバランスのbゲインの値を取ってくる
    public override int ExtractWhiteBalanceBGAIN(Dictionary<string, string> infoValues)
    {
        // Same shape as the R and G readers: the whole value must be a plain integer.
        return int.Parse(infoValues.Single(i => i.Key == WhiteBalanceBGainKey).Value);
    }

    /// WebviewのホワイトバランスのR/B Gain最大値あるかどうか
    public override bool ContainsWhiteBalanceBGainMaxKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceBGainMaxKey);
    }

    public override int ExtractWhiteBalanceBGainMax(Dictionary<string, string> infoValues)
    {
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == WhiteBalanceBGainMaxKey).Value);
    }

    /// WebviewのホワイトバランスのR/B Gain最小値のキーがあるかどうか
    public override bool ContainsWhiteBalanceBGainMinKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == WhiteBalanceBGainMinKey);
    }

    public override int ExtractWhiteBalanceBGainMin(Dictionary<string, string> infoValues)
    {
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == WhiteBalanceBGainMinKey).Value);
    }
    #endregion

    #region Focus

    /// keyが存在するか
    public override bool ContainsFocuscModeKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == FocusModeKey);
    }


    /// 値を取り出す
    public override Focus.Mode ExtractFocusMode(Dictionary<string, string> infoValues)
    {
        // Single throws InvalidOperationException when the focus mode key is absent.
        return ConvertStringToFocusMode(infoValues.Single(i => i.Key == FocusModeKey).Value);
    }

    /// keyが存在するか
    public override bool ContainsFocusFrameCenterKey(Dictionary<string, string> infoValues)
    {
        // True if either coordinate key exists, so the extractor must cope with only one of the
        // two being present.
        return infoValues.Any(i => i.Key == FocusFrameXKey || i.Key == FocusFrameYKey);
    }


    /// 値を取り出す
    public override (int x, int y) ExtractFocusFrameCenter(IReadOnlyDictionary<string, string> infoValues)
    {
        // A missing or unparsable coordinate becomes -1. For example, X "100" with no Y key gives
        // (100, -1).
        var x = int.TryParse(infoValues.SingleOrDefault(i => i.Key == FocusFrameXKey).Value, out var tempX) ? tempX : -1;
        var y = int.TryParse(infoValues.SingleOrDefault(i => i.Key == FocusFrameYKey).Value, out var tempY) ? tempY : -1;
        return (x, y);
    }

    /// keyが存在するか
    public override bool ContainsFocusFrameSizeKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == FocusFrameWidthKey || i.Key == FocusFrameHeightKey);
    }


    /// 値を取り出す
    public override (int width, int height) ExtractFocusFrameSize(IReadOnlyDictionary<string, string> infoValues)
    {
        // Follows the same -1 rule as the center: a width of "64" with no height key gives (64,
        // -1).
        var width = int.TryParse(infoValues.SingleOrDefault(i => i.Key == FocusFrameWidthKey).Value, out var tempWidth) ? tempWidth : -1;
        var height = int.TryParse(infoValues.SingleOrDefault(i => i.Key == FocusFrameHeightKey).Value, out var tempHeight) ? tempHeight : -1;
        return (width, height);
    }


    /// フォーカスフレームリストを抽出する
    public override bool TryExtractFocusFrameListKey(IReadOnlyDictionary<string, string> infoValues, out List<FocusFrameType> list)
    {
        // The return value reports only whether the key exists. A missing key leaves value null,
        // the null-conditional call skips the split, and the list stays empty.
        var containsKey = infoValues.TryGetValue(FocusFrameListKey, out var value);
        var typelist = new List<FocusFrameType>();
        value?.Split(',').ForEach(s =>
        {
            // Unrecognised tokens map to Auto instead of being dropped, so the list length always
            // equals the token count. For example, "small,foo" gives [Small, Auto].
            typelist.Add(
                s switch
                {
                    "auto" => FocusFrameType.Auto,
                    "large" => FocusFrameType.Large,
                    "small" => FocusFrameType.Small,
                    "spot" => FocusFrameType.Spot,
                    "zone" => FocusFrameType.Zone,
                    "large_zone_vertical" => FocusFrameType.LargeZoneVertical,
                    "large_zone_horizontal" => FocusFrameType.LargeZoneHorizontal,
                    _ => FocusFrameType.Auto,
                }
            );
        });
        // The out list is a new copy built from the parsed items.
        list = new(typelist);
        return containsKey;
    }

    /// keyが存在するか
    public override bool ContainPanSpeedMaxKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == MaximumPanSpeedKey);
    }

    /// pan最大値値を取り出す
    public override int ExtractPanSpeedMax(Dictionary<string, string> infoValues)
    {
        // Throws if the key is absent or the text is not an integer, so ContainPanSpeedMaxKey must
        // be checked first. The pan minimum and tilt maximum readers work the same way.
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == MaximumPanSpeedKey).Value);
    }


    /// keyが存在するか
    public override bool ContainPanSpeedMinKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == MinimumPanSpeedKey);
    }

    /// pan最小値値を取り出す
    public override int ExtractPanSpeedMin(Dictionary<string, string> infoValues)
    {
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == MinimumPanSpeedKey).Value);
    }


    /// keyが存在するか
    public override bool ContainTiltSpeedMaxKey(Dictionary<string, string> infoValues)
    {
        return infoValues.Any(i => i.Key == MaximumTiltSpeedKey);
    }

    /// tilt最大値値を取り出す
    public override int ExtractTiltSpeedMax(Dictionary<string, string> infoValues)
    {
        // Like the pan readers, this uses SingleOrDefault with int.Parse and depends on
        // ContainTiltSpeedMaxKey having returned true.
        return int.Parse(infoValues.SingleOrDefault(i => i.Key == MaximumTiltSpeedKey).Value);
    }
    #endregion
}
