using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 人物検出ボタンタッチ
    /// </summary>
    public class FocusSubPeopleCatchClickAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
