using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// 追尾枠変更アクション
    /// </summary>
    public class CropChangeAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// 対象の追尾枠
        /// </summary>
        public TargetCrop SelectedTargetCrop { get; set; } = new();

        /// <summary>
        /// 中心x座標
        /// </summary>
        public int CenterX { get; set; }

        /// <summary>
        /// 中心y座標
        /// </summary>
        public int CenterY { get; set; }

        /// <summary>
        /// 幅
        /// </summary>
        public int Width { get; set; }
    }
}
