/*
 * Result of a conversion: a success flag and a PixelList keyed by string. The list starts empty,
 * and both it and the flag can be reassigned after construction.
 */
using System.Collections.Generic;

namespace MultiCameraController.Models.Middlewares
{
    public class WebviewConvertResult : IConvertResult, ICameraAccessResult
    {
        public WebviewConvertResult(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; set; }
        public Dictionary<string, DestinationPixel> PixelList { get; set; } = new();
    }
}
