/*
 * Wraps a single HttpClient behind IDelegateHttpClient, forwarding each call unchanged. Both
 * constructors use the same handler settings; only the first attaches a NetworkCredential built
 * from the given user name and password.
 */
using System.Net;
using System.Net.Http;

namespace MultiCameraController.Models.Middlewares;

public class HttpClientDelegater : IDelegateHttpClient
{
    private readonly HttpClient _clientEntity;
    
    public HttpClientDelegater(string userName, string password)
    {
        var handler = new HttpClientHandler
                      {
                          Credentials = new NetworkCredential(userName, password),
                          PreAuthenticate = true,
                          MaxConnectionsPerServer = 5,
                          AllowAutoRedirect = false
                      };

        _clientEntity = new HttpClient(handler);
    }

    public HttpClientDelegater()
    {
        var handler = new HttpClientHandler
                      {
                          PreAuthenticate = true,
                          MaxConnectionsPerServer = 5,
                          AllowAutoRedirect = false
                      };

        _clientEntity = new HttpClient(handler);
    }
    
    public TimeSpan Timeout
    {
        get => _clientEntity.Timeout;
        // HttpClient throws InvalidOperationException if Timeout is changed after its first
        // request has been sent.
        set => _clientEntity.Timeout = value;
    }

    public Task<HttpResponseMessage> GetAsync(string url) => _clientEntity.GetAsync(url);

    public Task<HttpResponseMessage> PostAsync(string url, HttpContent content) => _clientEntity.PostAsync(url, content);

    public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, HttpCompletionOption option, CancellationToken token) => _clientEntity.SendAsync(request, option, token);
}
