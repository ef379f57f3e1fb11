/*
 * Redux action that pairs a MacAddress with a List of AutoLoopRunnable items and keeps the same
 * List reference the sender assigned.
 */
using System.Collections.Generic;
using MultiCameraController.Models.Middlewares;
using Redux;

namespace MultiCameraController.Actions
{
    public class RunnableListUpdatedAction : IAction
    {
        public string MacAddress { get; set; }
        public List<AutoLoopRunnable> Runnable { get; set; }
    }
}
