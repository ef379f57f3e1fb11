/*
 * Holds three GridRGBData values, Source, Before and After, as one settable container.
 */
using MultiCameraController.Models.States;

namespace MultiCameraController.Models.Middlewares
{
    public class ClickValueData
    {
        public GridRGBData Source { get; set; }
        public GridRGBData Before { get; set; }
        public GridRGBData After { get; set; }
    }
}
