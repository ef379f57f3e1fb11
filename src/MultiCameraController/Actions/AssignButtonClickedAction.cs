/*
 * Redux action carrying the number of the clicked assign button in Number.
 */
using Redux;

namespace MultiCameraController.Actions
{
    public class AssignButtonClickedAction : IAction
    {
        public int Number { get; set; }
    }
}
