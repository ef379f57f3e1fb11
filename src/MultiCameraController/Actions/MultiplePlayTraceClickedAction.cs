/*
 * Carries trace lists keyed by string; the dictionary itself may be null.
 */
#nullable enable

using System.Collections.Generic;
using MultiCameraController.Models.States;
using Redux;

namespace MultiCameraController.Actions
{
    public class MultiplePlayTraceClickedAction : IAction
    {
        public Dictionary<string, TraceList>? TraceInfo { get; set; }
    }
}
