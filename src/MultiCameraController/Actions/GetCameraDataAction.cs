/*
 * Redux action whose payload is a HostName string rather than a MacAddress.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class GetCameraDataAction : IAction
    {
        public string HostName { get; set; }
    }
}
