/*
 * Immutable outcome of one auto-track information access to a camera. It pairs a success flag and
 * the HTTP status with the raw values, all set once in the constructor and exposed read-only.
 */
using System.Net;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoTrackInfoResult : IAutoTrackInfoResult, ICameraAccessResult
    {
        public AutoTrackInfoResult(bool isSuccess, HttpStatusCode status, AutoTrackInfoRawValue values)
        {
            IsSuccess = isSuccess;
            StatusCode = status;
            Values = values;
        }

        public bool IsSuccess { get; }
        public HttpStatusCode StatusCode { get; }
        public AutoTrackInfoRawValue Values { get; }
    }
}
