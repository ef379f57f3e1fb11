/*
 * Redux action whose only payload is a MacAddress string, null unless a sender assigns it.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AutoLoopSettingPageLinkClickedAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
