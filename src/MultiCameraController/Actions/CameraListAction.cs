using MultiCameraController.Models.Middlewares;
using Redux;
using System.Collections.Generic;
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    /// <summary>
    /// Items is a dictionary, so each AbstractItem appears at most once per update. MacAddress
    /// names the camera the items belong to.
    /// </summary>
    public class AbstractItemsUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public Dictionary<AbstractItem, string> Items { get; set; }
    }

    public class AddCameraClickedAction : IAction
    {
        public string HostName { get; set; }
    }

    public class AddGroupCameraButtonClickedAction : IAction
    {
        public int GroupID { get; set; }
        public string MacAddress { get; set; }
    }

    /// <summary>
    /// Implements IStopInformationRequestAction rather than plain IAction, so handlers matching
    /// that interface also see group deletions. The matching add action above does not.
    /// </summary>
    public class DeleteGroupCameraButtonClickedAction : IStopInformationRequestAction
    {
        public int GroupID { get; set; }
        public string MacAddress { get; set; }
    }

    /// <summary>
    /// Each status update names one camera by MacAddress and carries a single flag for it.
    /// </summary>
    public class PresetMoveStatusUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public bool IsPresetMoving { get; set; }
    }

    public class PresetShotUseStatusUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public bool CanUseShot { get; set; }
    }

    public class PresetSavedListUpdatedAction: IAction
    {
        public string MacAddress { get; set; }
        public bool CanUsePTSpeed { get; set; }
    }
    public class PresetSpeedShotUseStatusUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
    }
}
