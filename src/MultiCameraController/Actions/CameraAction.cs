/*
 * Declares two actions keyed by camera MAC address: one flags a Focus Guide output status update
 * with no value, the other carries the new CameraSeries value.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    // Focus GuidすのOutput可能状態更新のためのアクション
    public class AssistFocusGuideOutputUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
    }

    // カメラシリーズ更新のためのアクション
    public class CameraSeriesUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        public CameraSeries Value { get; set; }
    }
}
