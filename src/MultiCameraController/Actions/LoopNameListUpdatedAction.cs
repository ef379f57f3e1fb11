/*
 * Redux action pairing a MacAddress with a Dictionary from int keys to strings; the setter stores
 * the reference without copying it.
 */
using System.Collections.Generic;
using Redux;

namespace MultiCameraController.Actions
{
    public class LoopNameListUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<int, string> LoopNameList { get; set; }
    }
}
