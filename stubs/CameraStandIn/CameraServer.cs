// Stand-in for the camera (a device), written for MultiCameraController's tests and manual runs.
// A small HTTP server on 127.0.0.1 answering the Webview requests (-wvhttp-01-), convert.cgi and the add-ons.
// Every successful answer carries `Livescope-Status: 0`; camera errors are HTTP 200 with another Livescope-Status
// (501 unknown session, 509 standby, 510 switching to standby, 511 switching to idle), as the program reads them.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace CameraStandIn;

/// <summary>How the stand-in camera is set up.</summary>
public sealed class CameraServerOptions
{
    /// <summary>Port on 127.0.0.1; 0 picks a free one.</summary>
    public int Port { get; set; }

    /// <summary>User for Basic auth; null or empty: the camera asks for no credentials at all.</summary>
    public string? User { get; set; }

    public string? Password { get; set; }

    /// <summary>Whether requests without credentials are served as a guest (else they get 401).</summary>
    public bool AllowGuest { get; set; } = true;

    /// <summary>Whether the auto-tracking add-on (Auto_Tracking_RA-AT001) is installed.</summary>
    public bool AutoTracking { get; set; }

    /// <summary>Whether the auto-loop add-on (Auto_Loop_RA-AL001) is installed.</summary>
    public bool AutoLoop { get; set; }

    /// <summary>s.hardware.address of this camera (to run two cameras side by side).</summary>
    public string? MacAddress { get; set; }

    /// <summary>Settings that replace those of the settings file.</summary>
    public IDictionary<string, string>? Settings { get; set; }

    /// <summary>The key:=value file; default camera-settings.txt beside this assembly.</summary>
    public string? SettingsFile { get; set; }

    /// <summary>How long standby?cmd=... stays in switch_standby / switch_idle.</summary>
    public TimeSpan StandbyTransition { get; set; } = TimeSpan.FromSeconds(1);
}

/// <summary>The stand-in camera: Start() it, point the program at 127.0.0.1:Port, read what reached it.</summary>
public sealed class CameraServer : IDisposable
{
    private const string WvHttp = "/-wvhttp-01-/";
    private const string TrackingPath = "/cgi-addon/Auto_Tracking_RA-AT001/app_ctrl/";
    private const string LoopPath = "/cgi-addon/Auto_Loop_RA-AL001/app_ctrl/";
    private const string Boundary = "standin-frame";
    private const int MaxRequests = 10000;

    /// <summary>Commands a guest (no credentials) may use.</summary>
    private static readonly HashSet<string> GuestCommands = ["open", "close", "info", "image", "video", "thumbnail", "meta.cgi", "model-specific"];

    private readonly CameraServerOptions _options;
    private readonly Camera _camera;
    private readonly AutoTracking _tracking;
    private readonly AutoLoop _loop;
    private readonly byte[] _frame;
    private readonly List<string> _requests = [];
    private readonly ConcurrentDictionary<TcpClient, bool> _clients = new();
    private TcpListener? _listener;
    private CancellationTokenSource? _cts;

    private enum Caller { User, Guest, Rejected }

    public CameraServer() : this(new CameraServerOptions())
    {
    }

    public CameraServer(int port, string? user = null, string? password = null, bool addOns = false)
        : this(new CameraServerOptions { Port = port, User = user, Password = password, AutoTracking = addOns, AutoLoop = addOns })
    {
    }

    public CameraServer(CameraServerOptions options)
    {
        _options = options;
        var folder = Path.GetDirectoryName(typeof(CameraServer).Assembly.Location) is { Length: > 0 } dir ? dir : AppContext.BaseDirectory;
        var settingsFile = options.SettingsFile ?? Path.Combine(folder, "camera-settings.txt");
        var overrides = new Dictionary<string, string>(options.Settings ?? new Dictionary<string, string>());
        if (options.MacAddress is not null)
        {
            overrides["s.hardware.address"] = options.MacAddress;
        }
        _camera = new Camera(File.ReadAllLines(settingsFile), overrides, options.StandbyTransition);
        _frame = File.ReadAllBytes(Path.Combine(folder, "frame.jpg"));
        _tracking = new AutoTracking(_camera);
        _loop = new AutoLoop(_camera);
    }

    /// <summary>The bound port (after Start).</summary>
    public int Port { get; private set; }

    /// <summary>http://127.0.0.1:Port</summary>
    public string BaseUrl => $"http://127.0.0.1:{Port}";

    /// <summary>Path and query of every request received (oldest first, at most the last 10000).</summary>
    public IReadOnlyList<string> Requests
    {
        get
        {
            lock (_requests)
            {
                return _requests.ToArray();
            }
        }
    }

    /// <summary>Starts listening on 127.0.0.1 and returns the bound port.</summary>
    public int Start()
    {
        if (_listener is not null)
        {
            return Port;
        }
        _cts = new CancellationTokenSource();
        _listener = new TcpListener(IPAddress.Loopback, _options.Port);
        _listener.Start();
        Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
        _ = AcceptLoopAsync(_listener, _cts.Token);
        return Port;
    }

    public void Stop()
    {
        _cts?.Cancel();
        _listener?.Stop();
        foreach (var client in _clients.Keys)
        {
            client.Close();
        }
        _listener = null;
    }

    public void Dispose()
    {
        Stop();
        _cts?.Dispose();
    }

    /// <summary>Puts the camera into standby (true) or back to idle (false) at once.</summary>
    public void SetStandby(bool standby) => _camera.SetStandby(standby);

    /// <summary>Forgets every session, as a restarted camera does: requests with an old s= get Livescope-Status 501.</summary>
    public void DropSessions() => _camera.DropSessions();

    /// <summary>A setting as `info` would answer it, or null.</summary>
    public string? Get(string key) => _camera.Get(key);

    /// <summary>Changes a setting, as when someone operates the camera itself.</summary>
    public void Set(string key, string value) => _camera.Set(key, value);

    public void ClearRequests()
    {
        lock (_requests)
        {
            _requests.Clear();
        }
    }

    private async Task AcceptLoopAsync(TcpListener listener, CancellationToken token)
    {
        while (!token.IsCancellationRequested)
        {
            TcpClient client;
            try
            {
                client = await listener.AcceptTcpClientAsync(token);
            }
            catch (Exception e) when (e is OperationCanceledException or SocketException or ObjectDisposedException)
            {
                return;
            }
            _ = ServeAsync(client, token);
        }
    }

    private async Task ServeAsync(TcpClient client, CancellationToken token)
    {
        _clients[client] = true;
        try
        {
            client.NoDelay = true;
            var connection = new HttpConnection(client.GetStream());
            while (!token.IsCancellationRequested)
            {
                var request = await connection.ReadRequestAsync(token);
                if (request is null)
                {
                    break;
                }
                lock (_requests)
                {
                    _requests.Add(request.Target);
                    if (_requests.Count > MaxRequests)
                    {
                        _requests.RemoveAt(0);
                    }
                }

                HttpResponse response;
                try
                {
                    response = await HandleAsync(request, token);
                }
                catch (Exception e) when (e is not OperationCanceledException)
                {
                    response = HttpResponse.Text(e.Message, status: 500);
                }
                await connection.WriteAsync(response, request.KeepAlive, token);
                if (response.Stream is not null || !request.KeepAlive)
                {
                    break;
                }
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException or OperationCanceledException or InvalidDataException or EndOfStreamException)
        {
            // 相手が切断した、または停止した
        }
        finally
        {
            _clients.TryRemove(client, out _);
            client.Close();
        }
    }

    private async Task<HttpResponse> HandleAsync(HttpRequest request, CancellationToken token)
    {
        var path = request.Path;
        if (path == "/" || path.StartsWith("/addon/", StringComparison.Ordinal) && AddOnPageExists(path))
        {
            return HttpResponse.Text($"<!DOCTYPE html><html><head><title>{_camera.Get("s.hardware")}</title></head>"
                                     + $"<body><h1>{_camera.Get("s.hardware")} (stand-in)</h1><p>{path}</p></body></html>", "text/html; charset=utf-8");
        }

        var caller = Authenticate(request);
        if (caller == Caller.Rejected)
        {
            return Unauthorized();
        }

        if (path.StartsWith(WvHttp, StringComparison.Ordinal))
        {
            return await WebviewAsync(path[WvHttp.Length..], request, caller, token);
        }
        if (path == "/cgi-bin/convert.cgi")
        {
            if (caller == Caller.Guest)
            {
                return Unauthorized();
            }
            return _camera.Convert(request.Body) is { } json ? Ok(json, "application/json") : Error(400);
        }
        if (path.StartsWith(TrackingPath, StringComparison.Ordinal) && _options.AutoTracking
            || path.StartsWith(LoopPath, StringComparison.Ordinal) && _options.AutoLoop)
        {
            if (caller == Caller.Guest)
            {
                return Unauthorized();
            }
            var tracking = path.StartsWith(TrackingPath, StringComparison.Ordinal);
            var answer = tracking
                ? _tracking.Handle(path[TrackingPath.Length..], request)
                : _loop.Handle(path[LoopPath.Length..], request);
            if (answer is null)
            {
                return NotFound();
            }
            var response = Ok(answer, "application/json");
            if (tracking && _camera.StandbyStatus != "0")
            {
                // Tracking works on the picture, which a camera in (or switching to or from) standby has not: 503, same body.
                response.Status = 503;
            }
            return response;
        }
        return NotFound();
    }

    private bool AddOnPageExists(string path) =>
        _options.AutoTracking && path.StartsWith("/addon/Auto_Tracking_RA-AT001", StringComparison.Ordinal)
        || _options.AutoLoop && path.StartsWith("/addon/Auto_Loop_RA-AL001", StringComparison.Ordinal);

    private Caller Authenticate(HttpRequest request)
    {
        if (string.IsNullOrEmpty(_options.User))
        {
            return Caller.User;
        }
        if (!request.Headers.TryGetValue("Authorization", out var authorization))
        {
            return _options.AllowGuest ? Caller.Guest : Caller.Rejected;
        }
        if (!authorization.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
        {
            return Caller.Rejected;
        }
        try
        {
            var pair = Encoding.UTF8.GetString(System.Convert.FromBase64String(authorization[6..].Trim()));
            return pair == $"{_options.User}:{_options.Password}" ? Caller.User : Caller.Rejected;
        }
        catch (FormatException)
        {
            return Caller.Rejected;
        }
    }

    private async Task<HttpResponse> WebviewAsync(string command, HttpRequest request, Caller caller, CancellationToken token)
    {
        var session = request.Param("s");
        if (caller == Caller.Guest && (!GuestCommands.Contains(command)
                                       || command == "open" && int.TryParse(request.Param("s.priority"), out var priority) && priority > 0))
        {
            // ゲストに許さない操作: 資格情報を求める (資格情報を持つクライアントはここで送り直す)
            return Unauthorized();
        }

        switch (command)
        {
            case "open":
                var standby = _camera.StandbyStatus;
                if (standby != "0" && request.Param("v") != "null")
                {
                    return Status(standby);
                }
                var id = _camera.Open(caller == Caller.User);
                return Ok($"s:={id}\r\ns.authority.control:={(caller == Caller.User ? "enabled" : "disabled")}\r\n");

            case "close":
                return session is not null && _camera.Close(session) ? Ok(string.Empty) : Status("501");

            case "info":
                if (session is not null && !_camera.HasSession(session))
                {
                    return Status("501");
                }
                if (session is not null && int.TryParse(request.Param("interval"), out var interval) && interval > 0)
                {
                    var wait = _camera.InfoWait(session, interval);
                    if (wait > TimeSpan.Zero)
                    {
                        await Task.Delay(wait, token);
                    }
                }
                return Ok(_camera.Info(request.Param("item")));

            case "model-specific":
                return Ok(_camera.ModelSpecific(), "application/json");

            case "image":
                if (session is not null && !_camera.HasSession(session))
                {
                    return Status("501");
                }
                return _camera.StandbyStatus is var imageStatus && imageStatus != "0" ? Status(imageStatus) : Jpeg();

            case "thumbnail":
                if (!_camera.HasSession(session))
                {
                    return Status("501");
                }
                if (_camera.StandbyStatus is var thumbnailStatus && thumbnailStatus != "0")
                {
                    return Status(thumbnailStatus);
                }
                var found = request.Param("p") is { } p ? _camera.HasThumbnail("p", p) : _camera.HasThumbnail("t", request.Param("t"));
                return found ? Jpeg() : NotFound();

            case "video":
                return _camera.StandbyStatus is var videoStatus && videoStatus != "0" ? Status(videoStatus) : Video(request);

            case "meta.cgi":
                if (session is not null && !_camera.HasSession(session))
                {
                    return Status("501");
                }
                if (_camera.StandbyStatus is var metaStatus && metaStatus != "0")
                {
                    return Status(metaStatus);
                }
                return request.Param("type") == "stream" && session is not null ? MetaStream(session) : Ok(_camera.MetaData(), "application/x-msgpack");
        }

        // ここから先はセッションが要る操作
        if (!_camera.HasSession(session))
        {
            return Status("501");
        }
        var done = command switch
        {
            "control" => _camera.Control(request.Parameters),
            "configuration" => _camera.Configure(request.Parameters),
            "standby" => _camera.StandbyCommand(request.Param("cmd")),
            "menu.cgi" => _camera.Menu(request),
            "preset/set" => _camera.PresetSet(request),
            "trace/control" => _camera.TraceControl(request),
            "trace/set" => _camera.TraceSet(request),
            _ => (bool?)null,
        };
        return done switch
        {
            null => NotFound(),
            true => Ok(string.Empty),
            false => Error(400),
        };
    }

    /// <summary>
    /// Every picture, thumbnail and video frame is the same frame.jpg read at construction,
    /// whatever the request asks for, whereas the camera sends what it is seeing.
    /// </summary>
    private HttpResponse Jpeg()
    {
        var r = new HttpResponse { Body = _frame };
        r.Headers["Content-Type"] = "image/jpeg";
        r.Headers["Livescope-Status"] = "0";
        return r;
    }

    /// <summary>multipart JPEG: "--boundary", Content-Type, Content-Length (the last header), a blank line, the bytes.</summary>
    private HttpResponse Video(HttpRequest request)
    {
        var frate = int.TryParse(request.Param("w.3.frate"), out var f) && f > 0 ? f : 15000; // 1/1000 fps
        var interval = TimeSpan.FromMilliseconds(Math.Clamp(1_000_000 / frate, 10, 1000));
        var r = new HttpResponse
        {
            Stream = async (stream, token) =>
            {
                var head = Encoding.ASCII.GetBytes($"--{Boundary}\r\nContent-Type: image/jpeg\r\nContent-Length: {_frame.Length}\r\n\r\n");
                var tail = "\r\n"u8.ToArray();
                while (!token.IsCancellationRequested && _camera.StandbyStatus == "0")
                {
                    await stream.WriteAsync(head, token);
                    await stream.WriteAsync(_frame, token);
                    await stream.WriteAsync(tail, token);
                    await stream.FlushAsync(token);
                    await Task.Delay(interval, token);
                }
            },
        };
        r.Headers["Content-Type"] = $"multipart/x-mixed-replace;boundary={Boundary}";
        r.Headers["Livescope-Status"] = "0";
        return r;
    }

    /// <summary>MessagePack maps, one every 100 ms, while the session lives and the camera is idle.</summary>
    private HttpResponse MetaStream(string session)
    {
        var r = new HttpResponse
        {
            Stream = async (stream, token) =>
            {
                while (!token.IsCancellationRequested && _camera.HasSession(session) && _camera.StandbyStatus == "0")
                {
                    await stream.WriteAsync(_camera.MetaData(), token);
                    await stream.FlushAsync(token);
                    await Task.Delay(100, token);
                }
            },
        };
        r.Headers["Content-Type"] = "application/x-msgpack";
        r.Headers["Livescope-Status"] = "0";
        return r;
    }

    private static HttpResponse Ok(string text, string contentType = "text/plain; charset=utf-8") => Ok(Encoding.UTF8.GetBytes(text), contentType);

    private static HttpResponse Ok(byte[] body, string contentType)
    {
        var r = new HttpResponse { Body = body };
        r.Headers["Content-Type"] = contentType;
        r.Headers["Livescope-Status"] = "0";
        return r;
    }

    /// <summary>A camera error: HTTP 200 with the code in Livescope-Status.</summary>
    private static HttpResponse Status(string code)
    {
        var r = HttpResponse.Text(string.Empty);
        r.Headers["Livescope-Status"] = code;
        return r;
    }

    /// <summary>A rejected parameter or body.</summary>
    private static HttpResponse Error(int status)
    {
        var r = HttpResponse.Text(string.Empty, status: status);
        r.Headers["Livescope-Status"] = status.ToString(System.Globalization.CultureInfo.InvariantCulture);
        return r;
    }

    private static HttpResponse NotFound() => HttpResponse.Text("not found", status: 404);

    private static HttpResponse Unauthorized()
    {
        var r = HttpResponse.Text("unauthorized", status: 401);
        r.Headers["WWW-Authenticate"] = "Basic realm=\"Camera\"";
        return r;
    }
}
