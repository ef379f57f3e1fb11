/*
 * Declares one action carrying a camera's MAC address and its WhiteLevel100Mode value.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    // WhiteLevel100更新
    public class WhiteLevel100UpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public WhiteLevel100Mode Value { get; set; }
    }
}
