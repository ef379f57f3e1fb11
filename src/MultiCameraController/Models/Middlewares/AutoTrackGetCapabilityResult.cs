/*
 * Immutable outcome of one auto-track capability query to a camera. It carries whether the call
 * succeeded, the HTTP status code and the raw capability values, all assigned once in the
 * constructor and then read-only.
 */
using MultiCameraController.Models.APIs.v1;
using System.Net;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoTrackGetCapabilityResult : IAutoTrackGetCapabilityResult, ICameraAccessResult
    {
        public AutoTrackGetCapabilityResult(bool isSuccess, HttpStatusCode status, AutoTrackGetCapabilityRawValue values)
        {
            IsSuccess = isSuccess;
            StatusCode = status;
            Values = values;
        }

        public bool IsSuccess { get; }
        public HttpStatusCode StatusCode { get; }
        public AutoTrackGetCapabilityRawValue Values { get; }
    }
}
