/*
 * Exposes response status, headers and body reads as a string or a stream. It also carries a
 * SocketError value, which a plain HttpResponseMessage does not have, so socket failures can be
 * reported alongside the HTTP status.
 */
using System.IO;
using System.Net;
using System.Net.Http.Headers;
using System.Net.Sockets;

namespace MultiCameraController.Models.Middlewares
{
    /// <summary>
    /// HTTPレスポンスの委譲先
    /// </summary>
    public interface IDelegateHttpResponseMessage
    {
        bool IsSuccessStatusCode { get; }

        HttpStatusCode StatusCode { get; }

        HttpResponseHeaders Headers { get; }

        SocketError SocketError { get; }

        Task<Stream> ReadAsStreamAsync();

        Task<string> ReadAsStringAsync();
    }
}
