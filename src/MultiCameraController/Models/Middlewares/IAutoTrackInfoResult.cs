/*
 * Tracking information result, exposing the HTTP status code and raw tracking values beside the
 * success flag.
 */
using System.Net;
using MultiCameraController.Models.APIs.v1;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 自動追尾の追尾情報取得結果
    /// </summary>
    public interface IAutoTrackInfoResult : ICameraAccessResult
    {
        HttpStatusCode StatusCode { get; }

        AutoTrackInfoRawValue Values { get; }
    }
}
