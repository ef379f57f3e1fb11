using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// カメライメージ並び替え変更アクション
    /// </summary>
    public class ImageListItemDroppedAction : IAction
    {
        /// <summary>
        /// 移動前のインデックス番号
        /// </summary>
        public int From { get; set; }
        /// <summary>
        /// 移動後のインデックス番号
        /// </summary>
        public int To { get; set; }
    }
}
