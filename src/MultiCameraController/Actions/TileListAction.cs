/*
 * Declares per-camera actions for preset and trace thumbnail ID maps and preset freeze state. The
 * maps start empty, and State defaults to PresetFreezeStatus.UnSupport, so an action built without
 * a value reports UnSupport.
 */
using MultiCameraController.Models.States;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    //プリセットサムネイル画像更新のためのアクション
    public class PresetThumbnailIdUpdateAction : IPresetInformationUpdatedAction
    {
        public string MacAddress { get; set; }

        /// <summary>
        /// Maps integer keys to ID strings; the trace action below has the same shape but
        /// implements ITraceItemsUpdatedAction.
        /// </summary>
        public Dictionary<int, string> ThumbnailIds { get; set; } = new Dictionary<int, string>();
    }

    //トレースサムネイル画像更新のためのアクション
    public class TraceThumbnailIdUpdateAction : ITraceItemsUpdatedAction
    {
        public string MacAddress { get; set; }

        public Dictionary<int, string> ThumbnailIds { get; set; } = new Dictionary<int, string>();
    }

    //プリセットフリーズ更新のためのアクション
    public class PresetFreezeUpdateAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        public PresetFreezeStatus State { get; set; } = PresetFreezeStatus.UnSupport;
    }
}
