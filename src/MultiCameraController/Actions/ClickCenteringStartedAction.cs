using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// クリックセンタリングモード開始アクション
    /// </summary>
    public class ClickCenteringStartedAction : IStopMetaDataStreamAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
