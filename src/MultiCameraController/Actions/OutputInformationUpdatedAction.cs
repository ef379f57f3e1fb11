/*
 * Four output Redux actions, each keyed by camera MAC address and holding an int-keyed dictionary.
 * The destinations use a mutable Dictionary, while the information, LUT and view-assist maps use
 * IReadOnlyDictionary, so a receiver cannot change those three through the action's reference.
 */
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class OutputDestinationUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<int, OutputDestination> OutputList { get; set; }
    }

    public class OutputInformationUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public IReadOnlyDictionary<int, OutputInformation> InformationList { get; set; }
    }

    public class OutputIsUsingLutUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public IReadOnlyDictionary<int, bool> IsUsingLutList { get; set; }
    }

    public class OutputIsUsingViewAssistUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public IReadOnlyDictionary<int, bool> IsUsingViewAssistList { get; set; }
    }
}
