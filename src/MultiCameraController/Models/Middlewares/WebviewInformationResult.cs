/*
 * Read-only result holding a success flag and a string-to-string dictionary of raw values. The
 * dictionary reference is stored exactly as passed to the constructor.
 */
using System.Collections.Generic;

namespace MultiCameraController.Models.Middlewares
{
    public class WebviewInformationResult : IInformationResult, ICameraAccessResult
    {
        public WebviewInformationResult(bool isSuccess, Dictionary<string, string> rawValues)
        {
            IsSuccess = isSuccess;
            RawValues = rawValues;
        }

        public bool IsSuccess { get; }
        public Dictionary<string, string> RawValues { get; }
    }
}
