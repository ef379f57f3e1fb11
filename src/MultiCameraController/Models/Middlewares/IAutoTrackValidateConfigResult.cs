/*
 * Auto tracking config validation result, carrying the HTTP status code and raw validation values
 * beside the success flag.
 */
using System.Net;
using MultiCameraController.Models.APIs.v1;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// 自動追尾の設定検証結果
    /// </summary>
    public interface IAutoTrackValidateConfigResult : ICameraAccessResult
    {
        HttpStatusCode StatusCode { get; }

        AutoTrackValidateConfigRawValue Values { get; }
    }
}
