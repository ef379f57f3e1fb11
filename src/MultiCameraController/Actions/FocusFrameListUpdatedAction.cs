/*
 * Redux action listing FocusFrameType values for one camera by MAC address; the list defaults to
 * null.
 */
using MultiCameraController.Models.States;
using Redux;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    public class FocusFrameListUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public List<FocusFrameType> List { get; set; }
    }
}
