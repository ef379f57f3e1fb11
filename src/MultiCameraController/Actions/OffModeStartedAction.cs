using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// OFFモード開始アクション
    /// </summary>
    public class OffModeStartedAction : IStopMetaDataStreamAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

    }
}
