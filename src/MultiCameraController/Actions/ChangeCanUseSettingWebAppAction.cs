/*
 * Declares one action reporting, for the camera with the given MAC address, whether its setting
 * web app can be used.
 */
using MultiCameraController.Models.States;

// カメラ関係の共通アクションはここに記述してください

namespace MultiCameraController.Actions
{
    // Setting Web呼び出し可否変更
    public class ChangeCanUseSettingWebAppAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public bool IsSupport { get; set; }
    }
}
