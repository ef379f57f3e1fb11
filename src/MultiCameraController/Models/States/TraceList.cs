/*
 * Holds the trace list with its state and the number last operated on, which starts at 1. The list
 * starts empty.
 */
namespace MultiCameraController.Models.States
{
    /// <summary>
    /// カメラからGetTraceListで受けた情報
    /// カメラの情報を表現する
    /// </summary>
    public class TraceList
    {
        public int LastControledNumber { get; set; } = 1;

        public TraceState State { get; set; }

        public List<Trace> Trace { get; set; } = [];
    }
}
