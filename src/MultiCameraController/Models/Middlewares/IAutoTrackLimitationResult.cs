/*
 * Auto tracking limitation result, carrying the HTTP status code and raw limitation values beside
 * the success flag.
 */
using System.Net;
using MultiCameraController.Models.APIs.v1;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 自動追尾の制限情報取得結果
    /// </summary>
    public interface IAutoTrackLimitationResult : ICameraAccessResult
    {
        HttpStatusCode StatusCode { get; }

        AutoTrackLimitationRawValue Values { get; }
    }
}
