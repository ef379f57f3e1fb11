using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 追尾枠モード開始アクション
    /// </summary>
    public class CropStartedAction : IStopMetaDataStreamAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
