/*
 * Defines the pan, tilt and zoom input messages. PtParameters groups the pan and tilt parameters
 * so that one message carries both axes, and the stop actions reuse it.
 */
#nullable enable

using Redux;


namespace MultiCameraController.Actions
{
    public class PtButtonUpDownAction : IAction
    {
        public PtParameters? Parameters { get; set; }
    }

    public class ZoomButtonUpDownAction : IAction
    {
        public ZoomParameter Parameter { get; set; } = ZoomParameter.None;
    }

    public class PtSliderValueChangedAction : IAction
    {
        /// <summary>
        /// Ticks is nullable here, unlike the non-nullable TicksPercentage of
        /// ZSliderValueChangedAction.
        /// </summary>
        public double? Ticks { get; set; }
    }

    public class ZSliderValueChangedAction : IAction
    {
        public double TicksPercentage { get; set; }
    }

    public class PtParameters
    {
        public PanParameter PanParameter { get; set; } = PanParameter.None;
        public TiltParameter TiltParameter { get; set; } = TiltParameter.None;
    }
}
