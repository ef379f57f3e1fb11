/*
 * Redux action that delivers a fetched preset thumbnail with its integer preset number. Because it
 * implements IPresetInformationUpdatedAction, any code that checks for that interface treats it as
 * a preset-information update for MacAddress.
 */
using Redux;
using System.Windows.Media.Imaging;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// プリセットのサムネイルを取得した
    /// </summary>
    public class PresetThumbnailFetchedAction : IPresetInformationUpdatedAction
    {
        public string MacAddress { get; set; } = string.Empty;

        public int PresetNumber { get; set; }

        public BitmapImage Thumbnail { get; set; }
    }
}
