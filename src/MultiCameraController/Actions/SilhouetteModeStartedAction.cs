using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// シルエットモード開始アクション
    /// </summary>
    public class SilhouetteModeStartedAction : IStopMetaDataStreamAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
