/*
 * Redux action carrying a camera MAC address and an int-keyed map of name strings.
 */
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class AssignButtonNameUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<int,string> Name { get; set; }
    }
}
