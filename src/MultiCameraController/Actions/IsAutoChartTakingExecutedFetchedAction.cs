/*
 * Wraps one bool in a message; it is false when left unset.
 */
using Redux;


namespace MultiCameraController.Actions
{
    public class IsAutoChartTakingExecutedFetchedAction : IAction
    {
        public bool IsAutoChartTakingExecuted { get; set; }
    }
}
