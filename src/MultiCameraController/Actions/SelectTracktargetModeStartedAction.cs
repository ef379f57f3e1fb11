using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 注目対象モード開始アクション
    /// </summary>
    public class SelectTracktargetModeStartedAction : IStopMetaDataStreamAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
