/*
 * Defines the OSD messages, which carry a command, a visibility mode with an output number, or a
 * menu type; using static imports the OSD state's nested types.
 */
#nullable enable

using MultiCameraController.Models.States;
using static MultiCameraController.Models.States.OSD;
using Redux;

namespace MultiCameraController.Actions
{
    public class OSDButtonClickedAction : IAction
    {
        public OSDCommand Value { get; set; }
    }

    public class OnOSDVisibilityChangedAction : IAction
    {
        public OnScreen Mode { get; set; }
        public int OutputNumber { get; set; }
    }

    public class OSDTypeChangeAction : IAction
    {
        public MenuType Type { get; set; }
    }
}
