using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// メタデータ更新アクション
    /// </summary>
    public class MetaDataUpdatedAction : IAction
    {
        /// <summary>
        /// MACアドレス
        /// </summary>
        public string MacAddress { get; set; } = string.Empty;

        /// <summary>
        /// メタデータ
        /// </summary>
        public MetaData? MetaData { get; set; } = null;

        /// <summary>
        /// 顔検出情報が無い
        /// </summary>
        public bool IsDetectObjectsNull { get; set; } = true;

        /// <summary>
        /// ピーキング情報が無い
        /// </summary>
        public bool IsfGuideObjectsNull { get; set; } = true;
    }
}
