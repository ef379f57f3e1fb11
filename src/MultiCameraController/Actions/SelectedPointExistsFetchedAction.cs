/*
 * Wraps one bool in a message; it is false when left unset.
 */
#nullable enable
using Redux;


namespace MultiCameraController.Actions
{
    public class SelectedPointExistsFetchedAction : IAction
    {
        public bool SelectedPointExists { get; set; }
    }
}
