/*
 * Declares actions for the control settings window: opening and closing, visibility of power and
 * audio level status, and single or list-wide key and joystick key assignment changes. All use
 * public settable properties without initializers, so unset lists stay null and unset booleans
 * stay false.
 */
using MultiCameraController.Models.States;
using System.Collections.Generic;

namespace MultiCameraController.Actions
{
    // Power Statusの表示モード設定変更
    public class VisiblePowerConditionChangedAction : Redux.IAction
    {
        public bool IsVisiblePowerCondition { get; set; }
    }

    // Audio Levelの表示モード設定変更
    public class VisibleAudioLevelConditionChangedAction : Redux.IAction
    {
        public bool IsVisibleAudioLevelCondition { get; set; }
    }

    // Joystick Key Assignment設定変更
    public class JoystickKeyAssignmentChangedAction : Redux.IAction
    {
        public JoystickKeyAssignmentDeviceType SelectedDeviceType { get; set; }
        public bool IsCustom { get; set; }
        /// <summary>
        /// Carries one changed assignment together with the device type and custom flag it belongs
        /// to.
        /// </summary>
        public FunctionJoystickKeyAssignment Assignment { get; set; }

    }

    public class ControlSettingWindowOpeningAction : Redux.IAction
    {
    }

    public class ControlSettingWindowClosingAction : Redux.IAction
    {
    }

    public class JoystickKeyAssignmentCameraControlChangedAction : Redux.IAction
    {
        public bool IsCameraControl { get; set; }
    }

    /// <summary>
    /// The device type changed, custom changed and initialize actions have identical properties and
    /// differ only by their type.
    /// </summary>
    public class JoystickKeyAssignmentDeviceTypeChangedAction : Redux.IAction
    {
        public JoystickKeyAssignmentDeviceType SelectedDeviceType { get; set; }
        public bool IsCustom { get; set; }
        public List<FunctionJoystickKeyAssignment> JoystickKeyAssignmentList { get; set; }

    }
    
    public class JoystickKeyAssignmentCustomChangedAction : Redux.IAction
    {
        public JoystickKeyAssignmentDeviceType SelectedDeviceType { get; set; }
        public bool IsCustom { get; set; }
        public List<FunctionJoystickKeyAssignment> JoystickKeyAssignmentList { get; set; }
    }
    public class JoystickKeyAssignmentInitializeAction : Redux.IAction
    {

        public JoystickKeyAssignmentDeviceType SelectedDeviceType { get; set; }
        public bool IsCustom { get; set; }
        public List<FunctionJoystickKeyAssignment> JoystickKeyAssignmentList { get; set; }

    }
    // Key Assignment設定変更
    public class KeyAssignmentChangedAction : Redux.IAction
    {
        /// <summary>
        /// Carries a single FunctionKeyAssignment rather than a list, unlike the joystick list
        /// actions above.
        /// </summary>
        public FunctionKeyAssignment Assignment { get; set; }
    }
}
