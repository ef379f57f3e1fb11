/*
 * Holds the preset list: the number last operated on, starting at 1, and one Preset per entry.
 * Each Preset carries its name, speed text and which setting groups it stores. It also records
 * whether it is registered, whether its name and lens correction may be changed, and its thumbnail
 * with an id and fetch status.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラからGetEachPreset Listで受けた情報
    /// プリセット情報はカメラ側で変わる可能性がある
    /// </summary>
    public class PresetList
    {
        public int LastControledNumber { get; set; } = 1;

        public List<Preset> Preset { get; set; } = [];
    }

    /// <summary>
    /// プリセット情報
    /// </summary>
    public class Preset
    {
        public int PresetNumber { get; set; }

        public string PresetName { get; set; } = string.Empty;

        public string PtzSpeed { get; set; } = string.Empty;

        public bool DoesPtzSetting { get; set; }

        public bool DoesFocusSetting { get; set; }

        public bool DoesExpSetting { get; set; }

        public bool DoesWbSetting { get; set; }

        public bool DoesIsSetting { get; set; }

        public bool DoesCpSetting { get; set; }

        /// <summary>
        /// Starts as a DetectChanged wrapping an empty BitmapImage, so the thumbnail is never null
        /// before a real image is set.
        /// </summary>
        public DetectChanged<System.Windows.Media.Imaging.BitmapImage> Thumbnail { get; set; } = new DetectChanged<System.Windows.Media.Imaging.BitmapImage>() { Entity = new System.Windows.Media.Imaging.BitmapImage() };

        /// <summary>
        /// Starts at Unacquires until another status is assigned.
        /// </summary>
        public PresetThumbnailStatus ThumbnailStatus { get; set; } = PresetThumbnailStatus.Unacquires;

        public bool DoesRegistered { get; set; }

        /// <summary>
        /// 名称変更を許可する
        /// </summary>
        public bool CanSetPresetName { get; set; }

        public bool DoesLensCorrection { get; set; }

        public bool CanSetLensCorrect { get; set; }

        public string? ThumbnailId { get; set; }
    }
}
