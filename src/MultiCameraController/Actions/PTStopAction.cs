/*
 * The stop messages reuse PtParameters and ZoomParameter, and the zoom parameter defaults to None
 * when it is not set.
 */
#nullable enable

using Redux;

namespace MultiCameraController.Actions
{
    public class PTStopAction : IAction
    {
        public PtParameters? Parameters { get; set; }
    }

    public class ZoomStopAction : IAction
    {
        public ZoomParameter Parameter { get; set; } = ZoomParameter.None;
    }
}
