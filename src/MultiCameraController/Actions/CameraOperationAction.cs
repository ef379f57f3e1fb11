/*
 * Declares actions for control camera selection, area visibility and tab selection in camera
 * operation; the two visibility actions and the clear action carry no value.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Actions
{
    public class ControlCameraSelectionChangedAction : Redux.IAction
    {
        public bool IsSingleSelectionChanged { get; set; }
        public int ChangeControlNumber { get; set; }
    }

    /// <summary>
    /// Implements IControlCameraSelectionClearedAction, so code that tests for that interface
    /// matches this action.
    /// </summary>
    public class ControlCameraSelectionClearedAction : IControlCameraSelectionClearedAction
    {
    }

    public class ChangeCameraListAreaVisibilityAction : Redux.IAction
    {
    }

    public class ChangeCameraOperationAreaVisibilityAction : Redux.IAction
    {
    }

    public class CameraOperationTabSelectChangedAction : Redux.IAction
    {
        public CameraOperationTab SelectedTab { get; set; }
    }
}
