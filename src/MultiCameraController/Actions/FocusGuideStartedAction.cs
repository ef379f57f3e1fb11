using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// ピーキングモード開始アクション
    /// </summary>
    public class FocusGuideStartedAction : IStartMetaDataStreamAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
