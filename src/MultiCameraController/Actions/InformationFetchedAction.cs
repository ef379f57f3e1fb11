/*
 * Pairs a success action carrying string key-value items with a failure action that carries only
 * the camera's MAC address.
 */
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class InformationFetchedAction : IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<string, string> Items { get; set; }
    }

    public class FailedFetchInformtionAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
