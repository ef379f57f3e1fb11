/*
 * Auto tracking capability result, carrying the HTTP status code and raw capability values beside
 * the success flag.
 */
using System.Net;
using MultiCameraController.Models.APIs.v1;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 自動追尾の機能情報取得結果
    /// </summary>
    public interface IAutoTrackGetCapabilityResult : ICameraAccessResult
    {
        HttpStatusCode StatusCode { get; }

        AutoTrackGetCapabilityRawValue Values { get; }
    }
}
