/*
 * Redux action that carries whether thumbnail images should keep being updated.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// サムネイル画像の更新の切り替え
    /// </summary>
    public class UpdateThumbnailCheckBoxClicked : IAction
    {
        public bool IsUpdateThumbnailImage { get; set; }
    }
}
