/*
 * Auto loop run information result, carrying the HTTP status code and raw values beside the
 * success flag.
 */
using System.Net;
using MultiCameraController.Models.APIs.v1;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// オートループの実行情報取得結果
    /// </summary>
    public interface IAutoLoopInfoResult : ICameraAccessResult
    {
        HttpStatusCode StatusCode { get; }

        AutoLoopInfoRawValue Values { get; }
    }
}
