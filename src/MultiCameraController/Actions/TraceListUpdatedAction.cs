/*
 * Redux action delivering a camera's trace list, which is empty by default, with entries that
 * extend Trace by three bool change flags defaulting to false.
 */
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class TraceListUpdatedAction : ITraceItemsUpdatedAction, IAction
    {
        public string MacAddress { get; set; }
        public List<TraceActionInfo> TraceList { get; set; } = new List<TraceActionInfo>();
    }

    public class TraceActionInfo : Trace
    {
        public bool IsNameChanged { get; set; }
        public bool IsRecordChanged { get; set; }
        public bool IsTimeChanged { get; set; }
    }
}
