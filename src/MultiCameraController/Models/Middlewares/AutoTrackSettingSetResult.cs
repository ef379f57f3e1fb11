/*
 * Immutable outcome of one auto-track setting write to a camera. It holds the success flag, the
 * HTTP status and the raw values returned, all fixed at construction and exposed read-only.
 */
using System.Net;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoTrackSettingSetResult : IAutoTrackSettingSetResult, ICameraAccessResult
    {
        public AutoTrackSettingSetResult(bool isSuccess, HttpStatusCode status, AutoTrackSettingSetRawValue values)
        {
            IsSuccess = isSuccess;
            StatusCode = status;
            Values = values;
        }

        public bool IsSuccess { get; }
        public HttpStatusCode StatusCode { get; }
        public AutoTrackSettingSetRawValue Values { get; }
    }
}
