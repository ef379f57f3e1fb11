using ImTools;
using MultiCameraController.Models.States.ImageDetail;

namespace MultiCameraController.Models.Middlewares;

public partial class Webview : CameraProtocol
{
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
    public override int ExtractKneeSaturation(Dictionary<string, string> infoValues) => int.Parse(infoValues.Single(i => i.Key == KneeSaturationKey).Value);

    public override bool ContainsKneeSaturationMaxKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneeSaturationMaxKey);

    public override int ExtractKneeSaturationMax(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == KneeSaturationMaxKey).Value);

    public override bool ContainsKneeSaturationMinKey(Dictionary<string, string> infoValues) => infoValues.Any(i => i.Key == KneeSaturationMinKey);

    public override int ExtractKneeSaturationMin(Dictionary<string, string> infoValues) => int.Parse(infoValues.SingleOrDefault(i => i.Key == KneeSaturationMinKey).Value);
    public override bool TryImageDetailKneeActive(Dictionary<string, string> infoValues, out KneeActive? mode, out List<KneeActive>? list)
    {
        bool result = false;
        mode = null;
        list = null;

        if (infoValues.TryGetValue(_kneeActiveKey, out string? value))
        {
            if (ConvertStringToKneeActive(value) != null)
            {
                mode = ConvertStringToKneeActive(value);
                result = true;
            }
        }

        if (infoValues.TryGetValue(_kneeActiveListKey, out string? value2))
        {
            List<KneeActive> kneeActives = new();
            value2.Split(',').ForEach(m =>
            {
                if (ConvertStringToKneeActive(m)!=null)
                {
                    kneeActives.Add(ConvertStringToKneeActive(m)!.Value);
                }
            });
            list = kneeActives;
            result = true;
        }
        return result;
    }

    public override bool TryImageDetailKneeAutomatic(Dictionary<string, string> infoValues, out KneeAutomatic? mode, out List<KneeAutomatic>? list)
    {
        bool result = false;
        mode = null;
        list = null;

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
            value2.Split(',').ForEach(m =>
            {
                if (ConvertStringToKneeAutomatic(m) != null)
                {
                    kneeAutomatics.Add(ConvertStringToKneeAutomatic(m)!.Value);
                }
            });
            list = kneeAutomatics;
            result = true;
        }
        return result;
    }

    private KneeActive? ConvertStringToKneeActive(string? input)
    {
        return input?.ToLower() switch
        {
            "off" => KneeActive.Off,
            "on" => KneeActive.On,
            _ => null
        };
    }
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
