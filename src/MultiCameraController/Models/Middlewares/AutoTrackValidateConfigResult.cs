/*
 * Immutable outcome of one auto-track configuration validation on a camera. It carries a success
 * flag, the HTTP status and the raw validation values, all set once in the constructor and exposed
 * read-only.
 */
using System.Net;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoTrackValidateConfigResult : IAutoTrackValidateConfigResult, ICameraAccessResult
    {
        public AutoTrackValidateConfigResult(bool isSuccess, HttpStatusCode status, AutoTrackValidateConfigRawValue values)
        {
            IsSuccess = isSuccess;
            StatusCode = status;
            Values = values;
        }

        public bool IsSuccess { get; }
        public HttpStatusCode StatusCode { get; }
        public AutoTrackValidateConfigRawValue Values { get; }
    }
}
