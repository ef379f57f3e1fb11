/*
 * Declares two actions that set, for one camera, whether Focus Guide and Assist Focus Guide are
 * supported; they share a shape but differ in property names.
 */
using MultiCameraController.Models.States;

// サポートの機能の共通アクションはここに記述してください

namespace MultiCameraController.Actions
{
    // サポート可否変更
    public class ChangeIsSupportFocusGuideAction : Redux.IAction
    {
        public string MacAddress { get; set; }
        public bool IsSupportFocusGuide { get; set; }
    }

    // サポート可否変更
    public class ChangeIsSupportAssistFocusGuideAction : Redux.IAction
    {
        public string MacAddress { get; set; }

        public bool IsSupportAssistFocusGuide { get; set; }
    }
}
