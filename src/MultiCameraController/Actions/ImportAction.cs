/*
 * Defines the import messages; ImportConfigReadyAction has one flag per section, matching the
 * export flags, while the click carries only the camera-list flag.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class ImportConfigReadyAction : IAction
    {
        public bool DoesImportCameraList { get; set; }
        public bool DoesImportKeyAssignment { get; set; }
        public bool DoesImportJoystickKeyAssignment { get; set; }
        public bool DoesImportPTDirection { get; set; }
        public bool DoesImportApplicationConfig { get; set; }
    }

    public class ImportButtonClickedAction : IAction
    {
        public bool DoesImportCameraList { get; set; }
    }
}
