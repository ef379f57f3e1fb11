/*
 * Holds the multi-preset group selection (-1 for off, 0 to 8 for the nine groups) and a list of
 * preset mappings that may be null.
 */
namespace MultiCameraController.Models.States
{
    public class MultiPreset
    {
        public const int MaxMultiPreset = 9;

        public int GroupId { get; set; } = -1; // -1=Off 0=A, 1=B,... 8=I

        public List<Dictionary<string, string>>? PresetMultiPresetList { get; set; }
    }
}
