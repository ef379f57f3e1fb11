/*
 * Immutable outcome of an auto-track limitation request, pairing a success flag and HTTP status
 * code with the raw limitation values.
 */
using System.Net;

namespace MultiCameraController.Models.Middlewares;

public class AutoTrackLimitationResult : IAutoTrackLimitationResult
{
    /// <summary>
    /// Stores each argument as given, with no null or consistency checks.
    /// </summary>
    public AutoTrackLimitationResult(bool isSuccess, HttpStatusCode status, AutoTrackLimitationRawValue values)
    {
        IsSuccess = isSuccess;
        StatusCode = status;
        Values = values;
    }

    public bool IsSuccess { get; }

    public HttpStatusCode StatusCode { get; }

    public AutoTrackLimitationRawValue Values { get; }
}
