using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 人物検出開始
    /// </summary>
    public class FocusSubPeopleCatchStartedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
    }
}
