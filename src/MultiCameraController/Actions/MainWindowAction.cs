
/*
 * Declares main window load and close actions, the latter through IWindowClosingAction.
 */
namespace MultiCameraController.Actions
{
    public class MainWindowLoadedAction : Redux.IAction
    {
    }

    public class MainWindowClosingAction : IWindowClosingAction
    {
    }
}
