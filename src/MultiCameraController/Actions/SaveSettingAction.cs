/*
 * Declares an action naming the camera whose save-setting availability was updated.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    //Save settingのCanUseSaveSetting更新のためのアクション
    public class CanUseSaveSettingUpdatedAction : Redux.IAction
    {
        public string MacAddress { get; set; }
    }
}
