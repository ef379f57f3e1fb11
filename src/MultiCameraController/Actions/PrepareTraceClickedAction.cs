/*
 * Redux action that carries an integer Number and a Dictionary from string keys to TraceList
 * values, and holds that Dictionary by reference.
 */
using System.Collections.Generic;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class PrepareTraceClickedAction : IAction
    {
        public int Number { get; set; }
        public Dictionary<string, TraceList> TraceInfo { get; set; }
    }
}
