using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// IsLimitSilhouetteDisplay更新アクション 
    /// </summary>
    public class IsLimitSilhouetteDisplayUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;
        /// <summary>
        /// 取得値
        /// </summary>
        public bool Value { get; set; } = false;
    }
}
