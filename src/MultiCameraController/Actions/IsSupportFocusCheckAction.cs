using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// フォーカス可能チェック
    /// </summary>
    public class IsSupportFocusCheckAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
