/*
 * Immutable outcome of one auto-loop configuration access to a camera. It pairs a success flag and
 * the HTTP status with the raw values, all set once in the constructor and exposed read-only.
 */
using System.Net;

namespace MultiCameraController.Models.Middlewares
{
    public class AutoLoopConfigResult : IAutoLoopConfigResult, ICameraAccessResult
    {
        public AutoLoopConfigResult(bool isSuccess, HttpStatusCode status, AutoLoopConfigRawValue values)
        {
            IsSuccess = isSuccess;
            StatusCode = status;
            Values = values;
        }

        public bool IsSuccess { get; }
        public HttpStatusCode StatusCode { get; }
        public AutoLoopConfigRawValue Values { get; }
    }
}
