/*
 * Defines the export messages: the click carries a target path and one flag per section to save,
 * and a data-free message marks completion.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ExportButtonClickedAction : IAction
    {
        public string FilePath { get; set; }
        public bool DoesSaveCameraList { get; set; }
        public bool DoesSaveKeyAssignment { get; set; }
        public bool DoesSaveJoystickKeyAssignment { get; set; }
        public bool DoesSavePTDirection { get; set; }
        public bool DoesSaveApplicationConfig { get; set; }
    }

    public class ExportFinishedAction : IAction
    {
        public ExportFinishedAction() { }
    }
}
