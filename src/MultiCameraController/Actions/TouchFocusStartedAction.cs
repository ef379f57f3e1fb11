using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// タッチフォーカスモード開始アクション
    /// </summary>
    public class TouchFocusStartedAction : IStartMetaDataStreamAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
