/*
 * Auto tracking setting set result, carrying the HTTP status code and raw setting values beside
 * the success flag.
 */
using System.Net;
using MultiCameraController.Models.APIs.v1;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 自動追尾の設定セット取得結果
    /// </summary>
    public interface IAutoTrackSettingSetResult : ICameraAccessResult
    {
        HttpStatusCode StatusCode { get; }

        AutoTrackSettingSetRawValue Values { get; }
    }
}
