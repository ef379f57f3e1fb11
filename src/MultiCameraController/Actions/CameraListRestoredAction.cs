using System.Collections.Generic;
using MultiCameraController.Models.States;
using Redux;
namespace MultiCameraController.Actions
{
    /// <summary>
    /// 前回起動時に接続していたカメラへ再接続するアクション
    /// </summary>
    public class CameraListRestoredAction : IAction
    {
        /// <summary>
        /// カメラ情報
        /// </summary>
        public List<RestoredVideo> RestoredVideo { get; set; } = new();
    }
}
