/*
 * Redux action that carries the MAC address of the new target camera. The address defaults to an
 * empty string.
 */
using Redux;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// トレース設定の対象カメラの変更
    /// </summary>
    public class TargetCameraChangedAction : IAction
    {
        public string MacAddress { get; set; } = string.Empty;
    }
}
