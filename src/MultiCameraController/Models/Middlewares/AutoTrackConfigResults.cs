/*
 * Immutable outcome of one auto-track configuration access to a camera. It holds a success flag,
 * the HTTP status and the raw values, all fixed at construction and exposed through get-only
 * properties.
 */
using MultiCameraController.Models.APIs.v1;
using System.Net;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoTrackConfigResult : IAutoTrackConfigResult, ICameraAccessResult
    {
        public AutoTrackConfigResult(bool isSuccess, HttpStatusCode status, AutoTrackConfigRawValue values)
        {
            IsSuccess = isSuccess;
            StatusCode = status;
            Values = values;
        }

        public bool IsSuccess { get; }
        public HttpStatusCode StatusCode { get; }
        public AutoTrackConfigRawValue Values { get; }
    }
}
