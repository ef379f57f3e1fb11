/*
 * Declares an action reporting a camera's maximum zoom speed as a raw int.
 */
namespace MultiCameraController.Actions
{
    // 最大Zoom速度更新
    public class MaxZoomSpeedUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        public int Value { get; set; }
    }
}
