/*
 * Reads image-detail settings for the Webview protocol from a camera's string key/value info map.
 * Most numeric settings come as three keys: a current value, a maximum and a minimum. Each key has
 * a Contains method that reports whether the key is present and an Extract method that parses its
 * value as an int. Callers must call Contains before Extract, because Extract throws when the key
 * is absent. The two knee mode settings use Try methods instead: each fills an optional current
 * mode and an optional list of choices, and maps "on"/"off" text through small converter methods.
 */
using ImTools;
using static MultiCameraController.Models.States.ImageDetail;

namespace MultiCameraController.Models.Middlewares;

public partial class Webview : CameraProtocol
{
    /// <summary>
    /// True exactly when some entry's key equals the sharpness level key under string ==, which is
    /// ordinal. The Any scan ignores whatever comparer the dictionary was built with.
    /// </summary>
    public override bool ContainsSharpnessLevelKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == SharpnessLevelKey);

    /// <summary>
    /// A dictionary cannot hold the key twice, so Single fails only when the key is missing, and
    /// then throws InvalidOperationException. int.Parse turns "12" into 12 and "-3" into -3. It
    /// throws FormatException on non-numeric text and OverflowException outside the int range.
    /// </summary>
    public override int ExtractSharpnessLevel(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == SharpnessLevelKey).Value);

    public override bool ContainsSharpnessLevelMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == SharpnessLevelMaxKey);

    /// <summary>
    /// The bound extractors use SingleOrDefault. A missing key yields a default KeyValuePair whose
    /// Value is null, so int.Parse throws ArgumentNullException instead of
    /// InvalidOperationException. Either way the call fails, so the Contains check must come first.
    /// </summary>
    public override int ExtractSharpnessLevelMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == SharpnessLevelMaxKey).Value);

    public override bool ContainsSharpnessLevelMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == SharpnessLevelMinKey);

    public override int ExtractSharpnessLevelMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == SharpnessLevelMinKey).Value);

    public override bool ContainsSharpnessLimitKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == SharpnessLimitKey);

    /// <summary>
    /// Sharpness limit follows the same triple: Single for the current value, SingleOrDefault for
    /// its bounds.
    /// </summary>
    public override int ExtractSharpnessLimit(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == SharpnessLimitKey).Value);

    public override bool ContainsSharpnessLimitMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == SharpnessLimitMaxKey);

    public override int ExtractSharpnessLimitMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == SharpnessLimitMaxKey).Value);

    public override bool ContainsSharpnessLimitMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == SharpnessLimitMinKey);

    public override int ExtractSharpnessLimitMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == SharpnessLimitMinKey).Value);

    /// <summary>
    /// Black master pedestal, red and blue repeat the triple. Between the current value and its
    /// bounds, only the exception type on a missing key differs.
    /// </summary>
    public override bool ContainsBlackMasterPedestalKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterPedestalKey);

    public override int ExtractBlackMasterPedestal(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == BlackMasterPedestalKey).Value);

    public override bool ContainsBlackMasterPedestalMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterPedestalMaxKey);

    public override int ExtractBlackMasterPedestalMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackMasterPedestalMaxKey).Value);

    public override bool ContainsBlackMasterPedestalMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterPedestalMinKey);

    public override int ExtractBlackMasterPedestalMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackMasterPedestalMinKey).Value);

    public override bool ContainsBlackMasterBlackRedKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterBlackRedKey);

    public override int ExtractBlackMasterBlackRed(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == BlackMasterBlackRedKey).Value);

    public override bool ContainsBlackMasterBlackRedMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterBlackRedMaxKey);

    public override int ExtractBlackMasterBlackRedMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackMasterBlackRedMaxKey).Value);

    public override bool ContainsBlackMasterBlackRedMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterBlackRedMinKey);

    public override int ExtractBlackMasterBlackRedMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackMasterBlackRedMinKey).Value);

    public override bool ContainsBlackMasterBlackBlueKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterBlackBlueKey);

    public override int ExtractBlackMasterBlackBlue(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == BlackMasterBlackBlueKey).Value);

    public override bool ContainsBlackMasterBlackBlueMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterBlackBlueMaxKey);

    public override int ExtractBlackMasterBlackBlueMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackMasterBlackBlueMaxKey).Value);

    public override bool ContainsBlackMasterBlackBlueMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackMasterBlackBlueMinKey);

    public override int ExtractBlackMasterBlackBlueMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackMasterBlackBlueMinKey).Value);

    /// <summary>
    /// Black gamma level, range and point, then knee slope, point and saturation, repeat the
    /// triple. Values are returned as parsed, with no check that min &lt;= value &lt;= max, so a
    /// caller wanting that must compare the three results itself.
    /// </summary>
    public override bool ContainsBlackGammaLebelKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaLebelKey);

    public override int ExtractBlackGammaLebel(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == BlackGammaLebelKey).Value);

    public override bool ContainsBlackGammaLebelMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaLebelMaxKey);

    public override int ExtractBlackGammaLebelMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackGammaLebelMaxKey).Value);

    public override bool ContainsBlackGammaLebelMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaLebelMinKey);

    public override int ExtractBlackGammaLebelMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackGammaLebelMinKey).Value);

    public override bool ContainsBlackGammaRangeKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaRangeKey);

    public override int ExtractBlackGammaRange(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == BlackGammaRangeKey).Value);

    public override bool ContainsBlackGammaRangeMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaRangeMaxKey);

    public override int ExtractBlackGammaRangeMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackGammaRangeMaxKey).Value);

    public override bool ContainsBlackGammaRangeMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaRangeMinKey);

    public override int ExtractBlackGammaRangeMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackGammaRangeMinKey).Value);

    public override bool ContainsBlackGammaPointKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaPointKey);

    public override int ExtractBlackGammaPoint(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == BlackGammaPointKey).Value);

    public override bool ContainsBlackGammaPointMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaPointMaxKey);

    public override int ExtractBlackGammaPointMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackGammaPointMaxKey).Value);

    public override bool ContainsBlackGammaPointMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == BlackGammaPointMinKey);

    public override int ExtractBlackGammaPointMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == BlackGammaPointMinKey).Value);

    public override bool ContainsKneeSlopeKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneeSlopeKey);

    public override int ExtractKneeSlope(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == KneeSlopeKey).Value);

    public override bool ContainsKneeSlopeMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneeSlopeMaxKey);

    public override int ExtractKneeSlopeMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == KneeSlopeMaxKey).Value);

    public override bool ContainsKneeSlopeMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneeSlopeMinKey);

    public override int ExtractKneeSlopeMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == KneeSlopeMinKey).Value);

    public override bool ContainsKneePointKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneePointKey);

    public override int ExtractKneePoint(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == KneePointKey).Value);

    public override bool ContainsKneePointMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneePointMaxKey);

    public override int ExtractKneePointMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == KneePointMaxKey).Value);

    public override bool ContainsKneePointMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneePointMinKey);

    public override int ExtractKneePointMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == KneePointMinKey).Value);

    public override bool ContainsKneeSaturationKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneeSaturationKey);
    /// <summary>
    /// Reach this only after ContainsKneeSaturationKey has returned true; otherwise Single throws.
    /// </summary>
    public override int ExtractKneeSaturation(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == KneeSaturationKey).Value);

    public override bool ContainsKneeSaturationMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneeSaturationMaxKey);

    public override int ExtractKneeSaturationMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == KneeSaturationMaxKey).Value);

    public override bool ContainsKneeSaturationMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneeSaturationMinKey);

    public override int ExtractKneeSaturationMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == KneeSaturationMinKey).Value);
    /// <summary>
    /// Returns true if the current mode converts or the list key exists. The two lookups are
    /// independent, so one can succeed while the other leaves its out value null. Example: a map
    /// holding only the active key with "ON" gives mode On, list null, true. The same key holding
    /// "auto" gives mode null, list null, false.
    /// </summary>
    public override bool TryImageDetailKneeActive(Dictionary<string, string> infoValues, out KneeActive? mode, out List<KneeActive>? list)
    {
        // Both out parameters start as null so that a setting the camera did not report reads as
        // null to the caller.
        bool result = false;
        mode = null;
        list = null;

        // TryGetValue is a hashed lookup that uses the dictionary's own comparer, unlike the Any
        // scans of the Contains methods above.
        if (infoValues.TryGetValue(_kneeActiveKey, out string? value))
        {
            // An unrecognised value leaves mode null and does not set result here; nothing is
            // thrown.
            if (ConvertStringToKneeActive(value) != null)
            {
                mode = ConvertStringToKneeActive(value);
                result = true;
            }
        }

        // The list key being present is enough to make the result true. If none of its entries
        // convert, list is an empty list, not null.
        if (infoValues.TryGetValue(_kneeActiveListKey, out string? value2))
        {
            List<KneeActive> kneeActives = new();
            // Split keeps spaces and empty pieces. For example, "on, off" gives "on" and " off";
            // the second piece does not match after ToLower and is dropped, leaving [On]. Valid
            // entries keep their order, and duplicates are kept.
            value2.Split(',').ForEach(m =>
            {
                if (ConvertStringToKneeActive(m)!=null)
                {
                    // The null-forgiving operator holds because the same input converted to a
                    // non-null value on the check just above.
                    kneeActives.Add(ConvertStringToKneeActive(m)!.Value);
                }
            });
            list = kneeActives;
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Mirrors the knee active method for the automatic setting, with its own pair of keys and its
    /// own converter. It follows the same rules for the result and the out values.
    /// </summary>
    public override bool TryImageDetailKneeAutomatic(Dictionary<string, string> infoValues, out KneeAutomatic? mode, out List<KneeAutomatic>? list)
    {
        bool result = false;
        mode = null;
        list = null;

        // A present key with text other than on/off leaves mode null, and result stays false
        // unless the list key is found.
        if (infoValues.TryGetValue(_kneeAutomaticKey, out string? value))
        {
            if (ConvertStringToKneeAutomatic(value) != null)
            {
                mode = ConvertStringToKneeAutomatic(value);
                result = true;
            }
        }

        if (infoValues.TryGetValue(_kneeAutomaticListKey, out string? value2))
        {
            List<KneeAutomatic> kneeAutomatics = new();
            // Example: "off,on,Off" yields [Off, On, Off]. An entry such as "" or "auto" is
            // skipped without error.
            value2.Split(',').ForEach(m =>
            {
                if (ConvertStringToKneeAutomatic(m) != null)
                {
                    kneeAutomatics.Add(ConvertStringToKneeAutomatic(m)!.Value);
                }
            });
            // Assigned even when empty, so a non-null list tells the caller that the camera
            // reported the choices.
            list = kneeAutomatics;
            result = true;
        }
        return result;
    }

    /// <summary>
    /// Lowercases with the current culture, so "On", "ON" and "on" all map to On. A null input, or
    /// any other text, including on/off with surrounding whitespace, maps to null, which the Try
    /// methods treat as unrecognised.
    /// </summary>
    private KneeActive? ConvertStringToKneeActive(string? input)
    {
        return input?.ToLower() switch
        {
            "off" => KneeActive.Off,
            "on" => KneeActive.On,
            _ => null
        };
    }
    /// <summary>
    /// Same mapping as the knee active converter, but it returns KneeAutomatic. The two enums are
    /// separate types, so each Try method needs its own converter.
    /// </summary>
    private KneeAutomatic? ConvertStringToKneeAutomatic(string? input)
    {
        return input?.ToLower() switch
        {
            "off" => KneeAutomatic.Off,
            "on" => KneeAutomatic.On,
            _ => null
        };
    }
}
