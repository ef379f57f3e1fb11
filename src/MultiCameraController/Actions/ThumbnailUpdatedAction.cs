using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// サムネイル画像更新アクション
    /// </summary>
    public class ThumbnailUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
