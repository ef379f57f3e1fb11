/*
 * Models the auto-loop run status in two shapes. AutoLoopInfo holds typed values wrapped in
 * DetectChanged, starting Idle, in Loop mode, at loop 0, with an empty runnable list.
 * AutoLoopInfoRawValue mirrors a JSON payload whose fields are nullable strings, plus an array of
 * number/runnable string pairs. AutoLoopRunnableList supplies content equality for the runnable
 * list.
 */
using MultiCameraController.Models.States;
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoLoopInfo
    {
        public DetectChanged<AutoLoopExecuteState> ExecuteStatus { get; set; } = new() { Entity = AutoLoopExecuteState.Idle };
        public DetectChanged<AutoLoopExecuteMode> ExecuteMode { get; set; } = new() { Entity = AutoLoopExecuteMode.Loop };
        public DetectChanged<int> ExecuteLoopNo{ get; set; } = new() { Entity = 0 };
        public DetectChanged<AutoLoopRunnableList> Runnable { get; set; } = new() { Entity = new() };
    }

    public class AutoLoopRunnableList
    {
        public List<AutoLoopRunnable> RunnableList { get; set; } = new();
        /// <summary>
        /// Equal only when obj is an AutoLoopRunnableList with the same count and every position
        /// has the same Number and IsExecutable. Order matters, so entries numbered 1,2 and 2,1
        /// differ; walking from the end is just traversal order.
        /// </summary>
        public override bool Equals(object? obj)
        {
            if (obj is AutoLoopRunnableList a && a.RunnableList.Count == RunnableList.Count)
            {
                for (int i = RunnableList.Count - 1; i >= 0; i--)
                {
                    if (a.RunnableList[i].Number != RunnableList[i].Number) return false;
                    if (a.RunnableList[i].IsExecutable != RunnableList[i].IsExecutable) return false;
                }
                return true;
            }
            return false;
        }

        public override int GetHashCode()
        {
            var hc = new HashCode();
            hc.Add(RunnableList);
            return hc.ToHashCode();
        }
    }

    public class AutoLoopRunnable
    {
        public int Number { get; set; }
        public bool IsExecutable { get; set; }
    }

    public class AutoLoopInfoRawValue
    {
        [JsonPropertyName("exec_status")]
        public string? ExecStatus { get; set; }
        [JsonPropertyName("exec_mode")]
        public string? ExecMode { get; set; }
        [JsonPropertyName("active_profile")]
        public string? ExecLoopNo { get; set; }
        [JsonPropertyName("profile_runnable")]
        public LoopRunnable[]? ProfileRunnable { get; set; }
    }

    public class LoopRunnable
    {
        [JsonPropertyName("no")]
        public string? No { get; set; }
        [JsonPropertyName("runnable")]
        public string? Runnable { get; set; }
    }
}
