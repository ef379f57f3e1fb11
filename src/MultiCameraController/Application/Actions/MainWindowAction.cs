using MultiCameraController.Actions.Interfaces;

namespace MultiCameraController.Actions
{
    public class MainWindowLoadedAction : Redux.IAction
    {
    }

    public class MainWindowClosingAction : IWindowClosingAction
    {
    }
}
