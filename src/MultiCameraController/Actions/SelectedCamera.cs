/*
 * Redux action whose only data is a MacAddress string, which is null by default.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class SelectedCameraControlChangedAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
