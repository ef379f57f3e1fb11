using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 動物検出ボタンタッチ
    /// </summary>
    public class FocusSubAnimalsCatchClickAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
