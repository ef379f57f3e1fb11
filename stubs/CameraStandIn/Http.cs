// Stand-in for the camera (a device), written for MultiCameraController's tests and manual runs.
// A tiny HTTP/1.1 reader and writer over one TCP connection: keep-alive for plain answers,
// close-delimited bodies for the never-ending streams (video, metadata).
using System.Text;

namespace CameraStandIn;

internal sealed class HttpRequest
{
    public string Method { get; init; } = "GET";

    /// <summary>Path and query as received, e.g. /-wvhttp-01-/info?item=s</summary>
    public string Target { get; init; } = "/";

    public string Path { get; init; } = "/";

    public Dictionary<string, string> Headers { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Query parameters, percent-decoded, in order (a name without '=' has the value "").</summary>
    public List<KeyValuePair<string, string>> Parameters { get; } = [];

    public byte[] Body { get; set; } = [];

    public bool KeepAlive { get; set; } = true;

    public string? Param(string name)
    {
        foreach (var p in Parameters)
        {
            if (p.Key == name)
            {
                return p.Value;
            }
        }
        return null;
    }
}

internal sealed class HttpResponse
{
    public int Status { get; set; } = 200;

    public Dictionary<string, string> Headers { get; } = new(StringComparer.OrdinalIgnoreCase);

    public byte[] Body { get; set; } = [];

    /// <summary>When set, the body is written by this function and the connection closes after it.</summary>
    public Func<Stream, CancellationToken, Task>? Stream { get; set; }

    public static HttpResponse Text(string text, string contentType = "text/plain; charset=utf-8", int status = 200)
    {
        var r = new HttpResponse { Status = status, Body = Encoding.UTF8.GetBytes(text) };
        r.Headers["Content-Type"] = contentType;
        return r;
    }
}

internal sealed class HttpConnection(Stream stream)
{
    private readonly byte[] _buffer = new byte[8192];
    private int _position;
    private int _length;

    public async Task<HttpRequest?> ReadRequestAsync(CancellationToken token)
    {
        var requestLine = await ReadLineAsync(token);
        while (requestLine == string.Empty)
        {
            requestLine = await ReadLineAsync(token);
        }
        if (requestLine is null)
        {
            return null;
        }

        var parts = requestLine.Split(' ');
        if (parts.Length < 3)
        {
            throw new InvalidDataException("bad request line: " + requestLine);
        }

        var target = parts[1];
        var question = target.IndexOf('?');
        var request = new HttpRequest
        {
            Method = parts[0].ToUpperInvariant(),
            Target = target,
            Path = question < 0 ? target : target[..question],
        };
        if (question >= 0)
        {
            foreach (var pair in target[(question + 1)..].Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var eq = pair.IndexOf('=');
                var name = eq < 0 ? pair : pair[..eq];
                var value = eq < 0 ? string.Empty : pair[(eq + 1)..];
                request.Parameters.Add(new(Uri.UnescapeDataString(name), Uri.UnescapeDataString(value)));
            }
        }

        string? line;
        // A header sent twice keeps only its last value here, whereas HTTP treats repeated fields
        // as one comma-separated list.
        while (!string.IsNullOrEmpty(line = await ReadLineAsync(token)))
        {
            var colon = line.IndexOf(':');
            if (colon > 0)
            {
                request.Headers[line[..colon].Trim()] = line[(colon + 1)..].Trim();
            }
        }

        request.Headers.TryGetValue("Connection", out var connection);
        request.KeepAlive = parts[2] == "HTTP/1.1"
            ? !string.Equals(connection, "close", StringComparison.OrdinalIgnoreCase)
            : string.Equals(connection, "keep-alive", StringComparison.OrdinalIgnoreCase);

        if (request.Headers.TryGetValue("Transfer-Encoding", out var te) && te.Contains("chunked", StringComparison.OrdinalIgnoreCase))
        {
            using var body = new MemoryStream();
            while (true)
            {
                var sizeLine = await ReadLineAsync(token) ?? throw new EndOfStreamException();
                var size = Convert.ToInt32(sizeLine.Split(';')[0].Trim(), 16);
                if (size == 0)
                {
                    while (!string.IsNullOrEmpty(await ReadLineAsync(token)))
                    {
                    }
                    break;
                }
                body.Write(await ReadBytesAsync(size, token));
                await ReadLineAsync(token);
            }
            request.Body = body.ToArray();
        }
        else if (request.Headers.TryGetValue("Content-Length", out var cl) && int.TryParse(cl, out var length) && length > 0)
        {
            request.Body = await ReadBytesAsync(length, token);
        }

        return request;
    }

    public async Task WriteAsync(HttpResponse response, bool keepAlive, CancellationToken token)
    {
        var head = new StringBuilder();
        head.Append("HTTP/1.1 ").Append(response.Status).Append(' ').Append(Reason(response.Status)).Append("\r\n");
        head.Append("Server: CameraStandIn\r\n");
        foreach (var (name, value) in response.Headers)
        {
            head.Append(name).Append(": ").Append(value).Append("\r\n");
        }
        if (response.Stream is null)
        {
            head.Append("Content-Length: ").Append(response.Body.Length).Append("\r\n");
            head.Append(keepAlive ? "Connection: keep-alive\r\n" : "Connection: close\r\n");
        }
        else
        {
            head.Append("Cache-Control: no-cache\r\nConnection: close\r\n");
        }
        head.Append("\r\n");

        await stream.WriteAsync(Encoding.ASCII.GetBytes(head.ToString()), token);
        if (response.Stream is null)
        {
            await stream.WriteAsync(response.Body, token);
            await stream.FlushAsync(token);
        }
        else
        {
            await stream.FlushAsync(token);
            await response.Stream(stream, token);
        }
    }

    private async Task<string?> ReadLineAsync(CancellationToken token)
    {
        var line = new StringBuilder();
        while (true)
        {
            if (_position == _length && !await FillAsync(token))
            {
                return line.Length == 0 ? null : line.ToString();
            }
            var b = _buffer[_position++];
            if (b == '\n')
            {
                if (line.Length > 0 && line[^1] == '\r')
                {
                    line.Length--;
                }
                return line.ToString();
            }
            line.Append((char)b);
            if (line.Length > 65536)
            {
                throw new InvalidDataException("line too long");
            }
        }
    }

    private async Task<byte[]> ReadBytesAsync(int count, CancellationToken token)
    {
        var result = new byte[count];
        var done = 0;
        while (done < count)
        {
            if (_position == _length && !await FillAsync(token))
            {
                throw new EndOfStreamException();
            }
            var n = Math.Min(count - done, _length - _position);
            Array.Copy(_buffer, _position, result, done, n);
            _position += n;
            done += n;
        }
        return result;
    }

    private async Task<bool> FillAsync(CancellationToken token)
    {
        _position = 0;
        _length = await stream.ReadAsync(_buffer, token);
        return _length > 0;
    }

    /// <summary>
    /// Any other code, such as the 503 from the tracking add-on, goes out with the phrase "Status"
    /// instead of its standard one. HTTP clients ignore the reason phrase.
    /// </summary>
    private static string Reason(int status) => status switch
    {
        200 => "OK",
        400 => "Bad Request",
        401 => "Unauthorized",
        404 => "Not Found",
        405 => "Method Not Allowed",
        500 => "Internal Server Error",
        _ => "Status",
    };
}
