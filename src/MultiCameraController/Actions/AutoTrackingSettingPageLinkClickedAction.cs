/*
 * Redux action carrying one MacAddress string and nothing else, left null unless set.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AutoTrackingSettingPageLinkClickedAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
