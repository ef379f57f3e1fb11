/*
 * Defines OSD menu Redux actions keyed by camera MAC address; all except
 * CanUseOSDMenuUpdatedAction also implement IOSDMenuUpdatedAction. The menu action pairs a
 * nullable MenuType with a list of them. Both OnScreen dictionaries are keyed by int: one maps
 * each key to a single OnScreen, the other to a list of them.
 */
using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.OSD;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class CanUseOSDMenuUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
    }

    public class OSDMenuUpdatedAction : IOSDMenuUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public MenuType? Type { get; set; }
        public List<MenuType> List { get; set; }
    }

    public class OnScreenDestinationsUpdatedAction : IOSDMenuUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<int, OnScreen> OnScreenDestinations { get; set; }
    }

    public class OutputOnScreenListUpdatedAction : IOSDMenuUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<int, List<OnScreen>> OutputOnScreenList { get; set; }
    }
}
