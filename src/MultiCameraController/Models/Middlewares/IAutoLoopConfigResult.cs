/*
 * Adds the HTTP status code and the raw auto loop configuration values to the shared success flag.
 */
using System.Net;
using MultiCameraController.Models.APIs.v1;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// オートループの設定取得結果
    /// </summary>
    public interface IAutoLoopConfigResult : ICameraAccessResult
    {
        HttpStatusCode StatusCode { get; }

        AutoLoopConfigRawValue Values { get; }
    }
}
