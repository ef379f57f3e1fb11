/*
 * Adapts an HttpResponseMessage to IDelegateHttpResponseMessage, forwarding status, headers and
 * body reads, and attaches a socket error value supplied at construction.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;

namespace MultiCameraController.Models.Middlewares;

public class HttpResponseMessageDelegater : IDelegateHttpResponseMessage
{
    private readonly HttpResponseMessage _responseEntity;

    /// <summary>
    /// socketError defaults to Success and cannot change afterwards, since its private setter is
    /// used only here.
    /// </summary>
    public HttpResponseMessageDelegater(HttpResponseMessage response, SocketError socketError = SocketError.Success)
    {
        _responseEntity = response;
        SocketError     = socketError;
    }

    public bool IsSuccessStatusCode => _responseEntity.IsSuccessStatusCode;

    public HttpStatusCode StatusCode => _responseEntity.StatusCode;

    public HttpResponseHeaders Headers => _responseEntity.Headers;

    public SocketError SocketError { get; private set; }

    /// <summary>
    /// Both read methods go through the wrapped response's Content.
    /// </summary>
    public Task<Stream> ReadAsStreamAsync() => _responseEntity.Content.ReadAsStreamAsync();

    public Task<string> ReadAsStringAsync() => _responseEntity.Content.ReadAsStringAsync();
}
