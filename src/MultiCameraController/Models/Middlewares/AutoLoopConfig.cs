/*
 * Holds auto-loop settings as DetectChanged-wrapped values: whether a loop is running, the last
 * used loop number (starting at -1) and a number-to-name map. The raw form keeps the same data as
 * nullable strings, with five separate loop-name fields.
 */
using MultiCameraController.Models.States;
using System.Collections.Generic;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoLoopConfig
    {
        // 動作中かどうか
        public DetectChanged<bool> IsExecuteAutoLoop { get; set; } = new();

        // 前回使用したループ番号
        public DetectChanged<int> LastUsedLoopNo { get; set; } = new() { Entity = -1 };

        public DetectChanged<Dictionary<int, string>> LoopNameList { get; set; } = new() { Entity = new Dictionary<int, string>() };
    }

    public class AutoLoopConfigRawValue
    {
        public string? LastUsedLoopNo { get; set; }
        public string? L1LoopName { get; set; }
        public string? L2LoopName { get; set; }
        public string? L3LoopName { get; set; }
        public string? L4LoopName { get; set; }
        public string? L5LoopName { get; set; }
    }

}
