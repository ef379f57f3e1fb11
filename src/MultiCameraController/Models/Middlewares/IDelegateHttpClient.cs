/*
 * Mirrors the HttpClient calls GetAsync, PostAsync and SendAsync plus a settable Timeout, each
 * returning the standard HttpResponseMessage type.
 */
using System.Net.Http;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// HTTPクライアントの委譲先
    /// </summary>
    public interface IDelegateHttpClient
    {
        TimeSpan Timeout { get; set; }

        Task<HttpResponseMessage> GetAsync(string url);

        Task<HttpResponseMessage> PostAsync(string url, HttpContent content);

        Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption option, CancellationToken token);
    }
}
