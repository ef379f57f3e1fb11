using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 削除ボタンクリック時のアクション
    /// </summary>
    public class DeleteCameraButtonClickedAction : IStopInformationRequestAction, IStopMetaDataStreamAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
