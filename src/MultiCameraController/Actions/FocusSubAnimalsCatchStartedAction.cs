using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 動物検出開始
    /// </summary>
    public class FocusSubAnimalsCatchStartedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
