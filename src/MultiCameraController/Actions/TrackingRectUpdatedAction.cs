using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 「追尾枠結果座標」更新アクション
    /// </summary>
    public class TrackingRectUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス 
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 「追尾枠結果座標」
        /// </summary>
        public MetaData.RectanglCoordinate TrackingRect { get; set; } = new(0, 0, 0, 0);

    }
}
