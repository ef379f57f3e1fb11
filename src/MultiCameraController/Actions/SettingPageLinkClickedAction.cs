/*
 * Redux action that holds a single MacAddress string property, which is null by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class SettingPageLinkClickedAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
