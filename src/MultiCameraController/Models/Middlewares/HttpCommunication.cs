/*
 * Sends GET, POST and streamed POST requests through a replaceable IDelegateHttpClient. Each
 * response is wrapped in HttpResponseMessageDelegater and then in a FetchResult, which exposes the
 * status, headers, body text, stream or a decoded bitmap. Any exception while sending is logged
 * and turned into a new 404 response. As a result, the Fetch methods return a result instead of
 * throwing when a send fails.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Windows.Media.Imaging;
using NLog;

namespace MultiCameraController.Models.Middlewares;

public class HttpCommunication
{
    private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

    private          enum HttpType
    {
        GET,
        POST
    }

    public class FetchResult
    {
        /// <summary>
        /// The wrapped response; every member below reads from it.
        /// </summary>
        private IDelegateHttpResponseMessage _response;

        public FetchResult(IDelegateHttpResponseMessage response)
        {
            _response = response;
        }

        public bool IsSuccess => _response.IsSuccessStatusCode;

        public HttpStatusCode StatusCode => _response.StatusCode;

        /// <summary>
        /// Responses built by this class keep the delegater's default SocketError.Success, so this
        /// is false for them.
        /// </summary>
        public bool IsSocketErrorConnectionReset => _response.SocketError == SocketError.ConnectionReset;

        public async Task<BitmapImage> GetImage()
        {
            var image = new BitmapImage();

            // A failed status skips decoding and returns an uninitialized, empty BitmapImage
            // rather than null.
            if (_response.IsSuccessStatusCode)
            {
                using var stream = await _response.ReadAsStreamAsync();
                
                image.BeginInit();
                // OnLoad decodes the whole image during EndInit, which lets the stream be disposed
                // when the method returns.
                image.CacheOption   = BitmapCacheOption.OnLoad;
                image.CreateOptions = BitmapCreateOptions.None;
                image.StreamSource  = stream;
                image.EndInit();
                
                // Freezing makes the bitmap read-only and usable from threads other than the one
                // that created it.
                image.Freeze();

                return image;
            }

            return image;
        }

        public Task<Stream> GetStream() => _response.ReadAsStreamAsync();

        public Task<string> GetString() => _response.ReadAsStringAsync();

        public IEnumerable<string> GetHeaders(string key)
        {
            try
            {
                // GetValues runs immediately, so a missing header throws inside the try; the
                // lowercasing is deferred until the result is enumerated.
                return _response.Headers.GetValues(key).Select(v => v.ToLower());
            }
            catch (Exception ex)
            {
                Logger.Error(ex, key);
                // On a missing header or any other failure, the key is logged and a one-element
                // list holding "dummy" is returned instead of an empty one.
                return new List<string>() { "dummy" };
            }
        }
    }

    public HttpCommunication(string userName, string password)
    {
        _user = userName;
        _pass = password;
        
        // The credentials are also stored in static fields shared by all instances, so a later
        // construction with credentials replaces them.
        Client = new HttpClientDelegater(_user, _pass);
    }

    public HttpCommunication()
    {
        Client = new HttpClientDelegater();
    }

    /// <summary>
    /// Settable, so another client can be put in after construction; every send goes through it.
    /// </summary>
    public IDelegateHttpClient Client { get; set; }

    private static string _user;
    private static string _pass;

    public async Task<FetchResult> Fetch(string url) => new(await SendRequest(url));

    public async Task<FetchResult> Fetch(string url, HttpContent content) => new(await SendRequest(url, content));

    /// <summary>
    /// Builds a POST with no content and passes the option and token straight to SendAsync, so
    /// ResponseHeadersRead lets the body be read as a stream while it arrives.
    /// </summary>
    public async Task<FetchResult> Fetch(string url, HttpCompletionOption option, CancellationToken token) => new(await SendRequest(new HttpRequestMessage(HttpMethod.Post, url), option, token));

    private async Task<IDelegateHttpResponseMessage> SendRequest(string url)
    {
        return new HttpResponseMessageDelegater(await SendGetRequest(url));
    }
    
    private async Task<IDelegateHttpResponseMessage> SendRequest(string url, HttpContent content)
    {
        return new HttpResponseMessageDelegater(await SendPostRequest(url, content));
    }
    
    private async Task<IDelegateHttpResponseMessage> SendRequest(HttpRequestMessage request, HttpCompletionOption option, CancellationToken token)
    {
        return new HttpResponseMessageDelegater(await SendSendRequest(request, option, token));
    }

    private async Task<HttpResponseMessage> SendGetRequest(string url)
    {
        try
        {
            return await Client.GetAsync(url);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, url);

            // A send failure becomes a new 404 response, so IsSuccess is false and callers see the
            // same result as a real 404; only the log tells the two apart.
            return new HttpResponseMessage { StatusCode = HttpStatusCode.NotFound };
        }
    }

    private async Task<HttpResponseMessage> SendPostRequest(string url, HttpContent content)
    {
        try
        {
            return await Client.PostAsync(url, content);
        }
        catch (Exception ex)
        {
            Logger.Error(ex, url);

            return new HttpResponseMessage { StatusCode = HttpStatusCode.NotFound };
        }
    }
    
    private async Task<HttpResponseMessage> SendSendRequest(HttpRequestMessage request, HttpCompletionOption option, CancellationToken token)
    {
        try
        {
            // Cancelling the token also lands in the catch and yields the 404 response.
            return await Client.SendAsync(request, option, token);
        }
        catch (Exception ex)
        {
            // RequestUri is asserted non-null because the only caller builds the request from a
            // URL string.
            Logger.Error(ex, request.RequestUri!.ToString());

            return new HttpResponseMessage { StatusCode = HttpStatusCode.NotFound };
        }
    }
}
