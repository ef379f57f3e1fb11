/*
 * Redux action delivering the list of FocusDetectState values for one camera; the list defaults to
 * null.
 */
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class FocusDetectListUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public List<FocusDetectState> List { get; set; }
    }
}
