/*
 * Adds the HTTP status code and the raw auto tracking configuration values to the shared success
 * flag.
 */
using System.Net;
using MultiCameraController.Models.APIs.v1;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 自動追尾の設定取得結果
    /// </summary>
    public interface IAutoTrackConfigResult : ICameraAccessResult
    {
        HttpStatusCode StatusCode { get; }

        AutoTrackConfigRawValue Values { get; }
    }
}
