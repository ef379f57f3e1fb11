// Stand-in for the camera (a device), written for MultiCameraController's tests and manual runs.
// The camera's state: its settings (key:=value, loaded from camera-settings.txt), sessions, standby,
// presets and traces. What `control` writes, `info` reads back.
using System.Buffers;
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using MessagePack;

namespace CameraStandIn;

internal sealed class Camera
{
    /// <summary>Preset and trace slots of the camera; slots the settings file does not list are empty.</summary>
    public const int PresetSlots = 100;
    public const int TraceSlots = 10;

    private static readonly HashSet<string> KeyHeads = ["c", "f", "p", "t", "k", "u", "a", "m", "s", "b", "monitoring", "assist"];
    private static readonly string[] PresetContents = ["ptz", "focus", "exp", "wb", "is", "cp", "lenscorrect"];

    private readonly object _gate = new();
    private readonly OrderedDictionary<string, string> _settings = new();
    private readonly Dictionary<int, (int Pan, int Tilt, int Zoom)> _presetPositions = [];
    private readonly Dictionary<string, Session> _sessions = [];
    private readonly TimeSpan _standbyTransition;
    private int _sessionCount;
    private int _thumbnailCount;
    private int _standbyGeneration;
    private int _traceGeneration;
    private DateTime _traceRecordStart;
    private string? _traceRecordName;
    private bool _traceRecordThumbnail;

    private sealed class Session(string id, bool control)
    {
        public string Id { get; } = id;
        public bool Control { get; } = control;
        public DateTime NextInfo { get; set; } = DateTime.MinValue;
    }

    public Camera(IEnumerable<string> settingLines, IDictionary<string, string>? overrides, TimeSpan standbyTransition)
    {
        _standbyTransition = standbyTransition;
        foreach (var raw in settingLines)
        {
            var line = raw.Trim();
            var sep = line.IndexOf(":=", StringComparison.Ordinal);
            if (line.Length == 0 || line.StartsWith('#') || sep <= 0)
            {
                continue;
            }
            _settings[line[..sep]] = line[(sep + 2)..];
        }
        foreach (var (key, value) in overrides ?? new Dictionary<string, string>())
        {
            _settings[key] = value;
        }

        for (var n = 1; n <= PresetSlots; n++)
        {
            _settings.TryAdd($"p.{n}.name.utf8", string.Empty);
            _settings.TryAdd($"p.{n}.content", "disabled");
            foreach (var c in PresetContents)
            {
                _settings.TryAdd($"p.{n}.content.{c}", "disabled");
            }
            _settings.TryAdd($"p.{n}.ptz.speed", Get("p.ptzspeed") ?? "50");
            _settings.TryAdd($"p.{n}.thumbnail.id", string.Empty);
            if (Get($"p.{n}.content.ptz") == "enabled")
            {
                _presetPositions[n] = (Int($"p.{n}.stand-in.pan", Int("c.1.pan")), Int($"p.{n}.stand-in.tilt", Int("c.1.tilt")), Int($"p.{n}.stand-in.zoom", Int("c.1.zoom")));
            }
            _settings.Remove($"p.{n}.stand-in.pan");
            _settings.Remove($"p.{n}.stand-in.tilt");
            _settings.Remove($"p.{n}.stand-in.zoom");
        }
        for (var n = 1; n <= TraceSlots; n++)
        {
            _settings.TryAdd($"t.{n}.name.utf8", string.Empty);
            _settings.TryAdd($"t.{n}.recorded", "off");
            _settings.TryAdd($"t.{n}.time", "0");
            _settings.TryAdd($"t.{n}.thumbnail.id", string.Empty);
        }
        _thumbnailCount = _settings.Where(kv => kv.Key.EndsWith(".thumbnail.id", StringComparison.Ordinal))
            .Select(kv => int.TryParse(kv.Value, out var id) ? id : 0).DefaultIfEmpty(0).Max();
    }

    public string? Get(string key)
    {
        lock (_gate)
        {
            return _settings.TryGetValue(key, out var value) ? value : null;
        }
    }

    public void Set(string key, string value)
    {
        lock (_gate)
        {
            _settings[key] = value;
        }
    }

    private int Int(string key, int fallback = 0) => int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : fallback;

    #region Sessions and standby

    public string Open(bool control)
    {
        lock (_gate)
        {
            var id = $"{Random.Shared.Next(0x1000, 0xffff):x4}-{++_sessionCount:x6}";
            _sessions[id] = new Session(id, control);
            return id;
        }
    }

    public bool Close(string id)
    {
        lock (_gate)
        {
            return _sessions.Remove(id);
        }
    }

    public bool HasSession(string? id)
    {
        lock (_gate)
        {
            return id is not null && _sessions.ContainsKey(id);
        }
    }

    public void DropSessions()
    {
        lock (_gate)
        {
            _sessions.Clear();
        }
    }

    /// <summary>How long an `info` with `interval` waits: the camera answers a session at most once per interval.</summary>
    public TimeSpan InfoWait(string session, int intervalMs)
    {
        lock (_gate)
        {
            if (!_sessions.TryGetValue(session, out var s))
            {
                return TimeSpan.Zero;
            }
            var now = DateTime.UtcNow;
            var at = s.NextInfo > now ? s.NextInfo : now;
            s.NextInfo = at.AddMilliseconds(intervalMs);
            return at - now;
        }
    }

    /// <summary>Livescope-Status for the picture commands: 0 idle, 509 standby, 510 switching to standby, 511 switching to idle.</summary>
    public string StandbyStatus => Get("f.standby") switch
    {
        "standby" => "509",
        "switch_standby" => "510",
        "switch_idle" => "511",
        _ => "0",
    };

    public void SetStandby(bool standby)
    {
        lock (_gate)
        {
            _standbyGeneration++;
            _settings["f.standby"] = standby ? "standby" : "idle";
        }
    }

    public bool StandbyCommand(string? cmd)
    {
        if (cmd is not ("idle" or "standby"))
        {
            return false;
        }
        int generation;
        lock (_gate)
        {
            var current = _settings.GetValueOrDefault("f.standby", "idle");
            if (current == cmd || current == "switch_" + cmd)
            {
                return true;
            }
            generation = ++_standbyGeneration;
            _settings["f.standby"] = "switch_" + cmd;
        }
        _ = Task.Delay(_standbyTransition).ContinueWith(_ =>
        {
            lock (_gate)
            {
                if (_standbyGeneration == generation)
                {
                    _settings["f.standby"] = cmd;
                }
            }
        }, TaskScheduler.Default);
        return true;
    }

    #endregion

    #region info and control

    /// <summary>All settings, or those of the asked items (an item names a key and the keys under it).</summary>
    public string Info(string? items)
    {
        var wanted = items?.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        var text = new StringBuilder();
        lock (_gate)
        {
            foreach (var (key, value) in _settings)
            {
                if (wanted is null || wanted.Any(i => key == i || key.StartsWith(i + ".", StringComparison.Ordinal)))
                {
                    text.Append(key).Append(":=").Append(value).Append("\r\n");
                }
            }
        }
        return text.ToString();
    }

    /// <summary>`control`: moves, recalls, actions, and stores every other parameter under its info key.</summary>
    public bool Control(IEnumerable<KeyValuePair<string, string>> parameters)
    {
        var list = parameters.Where(p => p.Key != "s").ToList();
        lock (_gate)
        {
            // 一つでも不正な値があれば何も変えない
            if (!list.All(p => IsValidControl(p.Key, p.Value)))
            {
                return false;
            }
            foreach (var (name, value) in list)
            {
                ApplyControl(name, value, list);
            }
        }
        return true;
    }

    private static string ControlKey(string name) => KeyHeads.Contains(name.Split('.')[0]) ? name : "c.1." + name;

    private bool IsValidControl(string name, string value)
    {
        switch (name)
        {
            case "pan":
                return value is "left" or "right" or "stop" || int.TryParse(value, out _);
            case "tilt":
                return value is "up" or "down" or "stop" || int.TryParse(value, out _);
            case "zoom":
                return value is "tele" or "wide" or "stop" || int.TryParse(value, out _);
            case "pan.speed.dir" or "tilt.speed.dir" or "zoom.speed" or "focus.speed":
                return int.TryParse(value, out _);
            case "pan.speed.mode.dir" or "tilt.speed.mode.dir":
                return value is "auto2" or "manual";
            case "focus.auto.track.frame.x" or "focus.auto.track.frame.y" or "focus.auto.track.mode":
                return true;
            case "focus.action":
                return InList("c.1.focus.action.list", value);
            case "wb" when value == "one_shot":
                return true;
            case "wb.action":
                return value is "one_shot_a" or "one_shot_b";
            case "c.1.focus.target.action":
                return InList("c.1.focus.target.action.list", value);
            case "f.assign":
                return int.TryParse(value, out var a) && a >= Int("f.assign.min", 1) && a <= Int("f.assign.max", 1);
            case "f.wiper":
                return value == "on";
            case "p":
                return int.TryParse(value, out var p) && p >= 1 && p <= PresetSlots && Get($"p.{p}.content") == "enabled";
            case "p.ptztime" or "p.ptzspeed":
                return int.TryParse(value, out _);
            case "p.ptzspeed.saved":
                return value is "on" or "off";
            case "p.freeze":
                return value is "on" or "off";
            case "p.action":
                return InList("p.action.list", value);
            case "s.action":
                return InList("s.action.list", value);
            default:
                return IsValidValue(ControlKey(name), value);
        }
    }

    private bool InList(string listKey, string value) => Get(listKey)?.Split(',').Contains(value) ?? false;

    /// <summary>A value must be in the key's .list and between its .min and .max, where the camera has them.</summary>
    private bool IsValidValue(string key, string value)
    {
        if (_settings.TryGetValue(key + ".list", out var list) && !list.Split(',').Contains(value))
        {
            return false;
        }
        if (_settings.TryGetValue(key + ".min", out var min) && _settings.TryGetValue(key + ".max", out var max))
        {
            return int.TryParse(value, out var v) && int.TryParse(min, out var lo) && int.TryParse(max, out var hi) && v >= lo && v <= hi;
        }
        return true;
    }

    private void ApplyControl(string name, string value, List<KeyValuePair<string, string>> all)
    {
        switch (name)
        {
            case "pan":
                Move("c.1.pan", value switch { "left" => -100, "right" => 100, _ => 0 }, value);
                break;
            case "tilt":
                Move("c.1.tilt", value switch { "down" => -100, "up" => 100, _ => 0 }, value);
                break;
            case "zoom":
                // c.1.zoom は画角(1/100度): tele で狭く、wide で広く
                Move("c.1.zoom", value switch { "tele" => -200, "wide" => 200, _ => 0 }, value);
                break;
            case "p":
                var n = int.Parse(value, CultureInfo.InvariantCulture);
                _settings["p"] = value;
                if (_settings.GetValueOrDefault($"p.{n}.content.ptz") == "enabled" && _presetPositions.TryGetValue(n, out var pos))
                {
                    _settings["c.1.pan"] = pos.Pan.ToString(CultureInfo.InvariantCulture);
                    _settings["c.1.tilt"] = pos.Tilt.ToString(CultureInfo.InvariantCulture);
                    _settings["c.1.zoom"] = pos.Zoom.ToString(CultureInfo.InvariantCulture);
                }
                break;
            case "f.rec":
                _settings["f.rec"] = value;
                _settings["f.rec.status"] = value == "on" ? "rec" : "idle";
                break;
            case "pan.speed.dir" or "tilt.speed.dir" or "pan.speed.mode.dir" or "tilt.speed.mode.dir" or "zoom.speed"
                or "focus.speed" or "focus.action" or "focus.auto.track.frame.x" or "focus.auto.track.frame.y"
                or "focus.auto.track.mode" or "wb.action" or "c.1.focus.target.action" or "f.assign" or "f.wiper"
                or "p.ptztime" or "p.ptzspeed" or "p.ptzspeed.saved" or "p.freeze" or "p.action" or "s.action":
                break; // 動作の指示・付帯パラメーター: 設定値としては残らない
            case "wb" when value == "one_shot":
                break;
            default:
                _settings[ControlKey(name)] = value;
                break;
        }
    }

    private void Move(string key, int step, string value)
    {
        var min = int.Parse(_settings.GetValueOrDefault(key + ".min", "-100000"), CultureInfo.InvariantCulture);
        var max = int.Parse(_settings.GetValueOrDefault(key + ".max", "100000"), CultureInfo.InvariantCulture);
        var current = int.Parse(_settings.GetValueOrDefault(key, "0"), CultureInfo.InvariantCulture);
        var target = int.TryParse(value, out var absolute) ? absolute : current + step;
        _settings[key] = Math.Clamp(target, min, max).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>`configuration`, `menu.cgi`: plain settings.</summary>
    public bool Configure(IEnumerable<KeyValuePair<string, string>> parameters)
    {
        var list = parameters.Where(p => p.Key != "s").ToList();
        lock (_gate)
        {
            if (!list.All(p => IsValidValue(p.Key, p.Value)))
            {
                return false;
            }
            foreach (var (key, value) in list)
            {
                _settings[key] = value;
            }
        }
        return true;
    }

    public bool Menu(HttpRequest request)
    {
        lock (_gate)
        {
            var cmd = request.Param("cmd");
            if (cmd is not null)
            {
                return InList("m.menu.list", cmd);
            }
            var type = request.Param("type");
            if (type is not null)
            {
                if (!IsValidValue("m.menu.type", type))
                {
                    return false;
                }
                _settings["m.menu.type"] = type;
                return true;
            }
            var onscreen = request.Param("onscreen");
            if (onscreen is not null)
            {
                var output = request.Param("output");
                var key = output is null ? "m.onscreen" : $"m.{output}.onscreen";
                if (!_settings.ContainsKey(key) || !IsValidValue(key, onscreen))
                {
                    return false;
                }
                _settings[key] = onscreen;
                return true;
            }
            return false;
        }
    }

    #endregion

    #region Presets and traces

    public bool PresetSet(HttpRequest request)
    {
        if (!int.TryParse(request.Param("p"), out var n) || n < 1 || n > PresetSlots)
        {
            return false;
        }
        lock (_gate)
        {
            var name = request.Param("name");
            if (name is not null)
            {
                _settings[$"p.{n}.name.utf8"] = name;
            }

            if (request.Param("all") == "disabled")
            {
                foreach (var c in PresetContents)
                {
                    _settings[$"p.{n}.content.{c}"] = "disabled";
                }
                _settings[$"p.{n}.content"] = "disabled";
                _presetPositions.Remove(n);
            }
            else if (PresetContents.Any(c => request.Param(c) is not null))
            {
                foreach (var c in PresetContents)
                {
                    _settings[$"p.{n}.content.{c}"] = request.Param(c) == "enabled" ? "enabled" : "disabled";
                }
                _settings[$"p.{n}.content"] = PresetContents.Any(c => request.Param(c) == "enabled") ? "enabled" : "disabled";
                _presetPositions[n] = (int.Parse(_settings["c.1.pan"], CultureInfo.InvariantCulture),
                    int.Parse(_settings["c.1.tilt"], CultureInfo.InvariantCulture),
                    int.Parse(_settings["c.1.zoom"], CultureInfo.InvariantCulture));
            }

            if (request.Param("ptz.speed") is { } speed)
            {
                _settings[$"p.{n}.ptz.speed"] = speed;
            }
            switch (request.Param("thumbnail"))
            {
                case "enabled":
                    _settings[$"p.{n}.thumbnail.id"] = (++_thumbnailCount).ToString(CultureInfo.InvariantCulture);
                    break;
                case "disabled":
                    _settings[$"p.{n}.thumbnail.id"] = string.Empty;
                    break;
            }
        }
        return true;
    }

    public bool TraceControl(HttpRequest request)
    {
        lock (_gate)
        {
            var cmd = request.Param("cmd");
            var n = int.TryParse(request.Param("t") ?? _settings.GetValueOrDefault("t"), out var t) ? t : 0;
            switch (cmd)
            {
                case "prepare" or "start" when n >= 1 && n <= TraceSlots && _settings[$"t.{n}.recorded"] == "on":
                    _settings["t"] = n.ToString(CultureInfo.InvariantCulture);
                    _settings["t.status"] = cmd == "prepare" ? "prepared" : "playing";
                    if (cmd == "start")
                    {
                        var generation = ++_traceGeneration;
                        var time = Math.Clamp(int.Parse(_settings[$"t.{n}.time"], CultureInfo.InvariantCulture), 0, 60000);
                        _ = Task.Delay(time).ContinueWith(_ =>
                        {
                            lock (_gate)
                            {
                                if (_traceGeneration == generation && _settings.GetValueOrDefault("t.status") == "playing")
                                {
                                    _settings["t.status"] = "idle";
                                }
                            }
                        }, TaskScheduler.Default);
                    }
                    return true;
                case "stop":
                    _traceGeneration++;
                    _settings["t.status"] = "idle";
                    return true;
                default:
                    return false;
            }
        }
    }

    public bool TraceSet(HttpRequest request)
    {
        lock (_gate)
        {
            var cmd = request.Param("cmd");
            var hasNumber = int.TryParse(request.Param("t"), out var n) && n >= 1 && n <= TraceSlots;
            switch (cmd)
            {
                case "start" when hasNumber:
                    _settings["t"] = n.ToString(CultureInfo.InvariantCulture);
                    _settings["t.status"] = "recording";
                    _traceRecordStart = DateTime.UtcNow;
                    _traceRecordName = request.Param("name");
                    _traceRecordThumbnail = request.Param("thumbnail") == "enabled";
                    return true;
                case "stop" when _settings.GetValueOrDefault("t.status") == "recording":
                    var t = _settings["t"];
                    _settings[$"t.{t}.recorded"] = "on";
                    _settings[$"t.{t}.time"] = Math.Max(1, (int)(DateTime.UtcNow - _traceRecordStart).TotalMilliseconds).ToString(CultureInfo.InvariantCulture);
                    if (_traceRecordName is not null)
                    {
                        _settings[$"t.{t}.name.utf8"] = _traceRecordName;
                    }
                    if (_traceRecordThumbnail)
                    {
                        _settings[$"t.{t}.thumbnail.id"] = (++_thumbnailCount).ToString(CultureInfo.InvariantCulture);
                    }
                    _settings["t.status"] = "idle";
                    return true;
                case "cancel" when _settings.GetValueOrDefault("t.status") == "recording":
                    _settings["t.status"] = "idle";
                    return true;
                case "delete" when hasNumber:
                    _settings[$"t.{n}.recorded"] = "off";
                    _settings[$"t.{n}.time"] = "0";
                    _settings[$"t.{n}.name.utf8"] = string.Empty;
                    _settings[$"t.{n}.thumbnail.id"] = string.Empty;
                    return true;
                case null when hasNumber && request.Param("name") is { } name:
                    _settings[$"t.{n}.name.utf8"] = name;
                    return true;
                default:
                    return false;
            }
        }
    }

    public bool HasThumbnail(string kind, string? number) =>
        int.TryParse(number, out var n) && !string.IsNullOrEmpty(Get($"{kind}.{n}.thumbnail.id"));

    #endregion

    #region JSON and metadata answers

    /// <summary>`model-specific`: the diaphragm steps with their F-number and ND, and the shooting modes of the lists.</summary>
    public string ModelSpecific()
    {
        var combinations = new JsonObject();
        foreach (var d in (Get("c.1.me.diaphragm.list") ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
        {
            combinations[d] = new JsonObject { ["Fno"] = int.Parse(d, CultureInfo.InvariantCulture), ["Nd"] = 0 };
        }
        var modes = new JsonArray();
        if (Get("c.1.shooting.list")?.Split(',').Contains("fullauto") == true)
        {
            modes.Add("fullauto");
        }
        foreach (var key in new[] { "c.1.exp.list", "c.1.scene.list" })
        {
            foreach (var m in (Get(key) ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                modes.Add(m);
            }
        }
        return new JsonObject { ["DiaphragmToFnoNdCombination"] = combinations, ["ShootingModeList"] = modes }.ToJsonString();
    }

    /// <summary>`convert.cgi`: pixel of the picture -> pan/tilt, c.1.zoom being the horizontal angle of view (1/100 degree).</summary>
    public string? Convert(byte[] body)
    {
        try
        {
            var request = JsonNode.Parse(body)!.AsObject();
            var size = request["size"]!.GetValue<string>().Split('x');
            double width = double.Parse(size[0], CultureInfo.InvariantCulture), height = double.Parse(size[1], CultureInfo.InvariantCulture);
            var result = new JsonObject();
            foreach (var (name, node) in request["pixels"]!.AsObject())
            {
                var pixel = node!.AsObject();
                string S(string key, string fallbackKey) =>
                    pixel[key]?.GetValue<string>() is { Length: > 0 } s ? s : Get(fallbackKey) ?? "0";
                double x = double.Parse(S("x_src", "-"), CultureInfo.InvariantCulture), y = double.Parse(S("y_src", "-"), CultureInfo.InvariantCulture);
                double pan = double.Parse(S("pan_base", "c.1.pan"), CultureInfo.InvariantCulture);
                double tilt = double.Parse(S("tilt_base", "c.1.tilt"), CultureInfo.InvariantCulture);
                double zoom = double.Parse(S("zoom_base", "c.1.zoom"), CultureInfo.InvariantCulture);
                var panDst = Math.Clamp((int)Math.Round(pan + (x - width / 2) * zoom / width), Int("c.1.pan.min", -17000), Int("c.1.pan.max", 17000));
                var tiltDst = Math.Clamp((int)Math.Round(tilt - (y - height / 2) * (zoom * height / width) / height), Int("c.1.tilt.min", -3000), Int("c.1.tilt.max", 9000));
                var output = JsonNode.Parse(pixel.ToJsonString())!.AsObject();
                output["pan_dst"] = panDst.ToString(CultureInfo.InvariantCulture);
                output["tilt_dst"] = tiltDst.ToString(CultureInfo.InvariantCulture);
                output["error"] = "0";
                result[name] = output;
            }
            return result.ToJsonString();
        }
        catch (Exception e) when (e is FormatException or NullReferenceException or InvalidOperationException or System.Text.Json.JsonException or IndexOutOfRangeException)
        {
            return null;
        }
    }

    /// <summary>One metadata message (a MessagePack map): faces while face detection is on, the focus guide while it is on.</summary>
    public byte[] MetaData()
    {
        string detect, track, eye, guide, focus;
        int fx, fy;
        lock (_gate)
        {
            detect = _settings.GetValueOrDefault("c.1.focus.detect", "off");
            track = _settings.GetValueOrDefault("c.1.focus.auto.track", "off");
            eye = _settings.GetValueOrDefault("c.1.focus.detect.eye", "off");
            guide = _settings.GetValueOrDefault("assist.output1.focusguide", "off");
            focus = _settings.GetValueOrDefault("c.1.focus", "auto");
            fx = int.TryParse(_settings.GetValueOrDefault("c.1.focus.frame.1.x"), out var x) ? x : 5000;
            fy = int.TryParse(_settings.GetValueOrDefault("c.1.focus.frame.1.y"), out var y) ? y : 5000;
        }

        var buffer = new ArrayBufferWriter<byte>();
        var w = new MessagePackWriter(buffer);
        w.WriteMapHeader(guide == "on" ? 5 : 4);
        w.Write("version");
        w.Write("1.00");
        w.Write("timestamp");
        w.Write(Environment.TickCount64.ToString(CultureInfo.InvariantCulture));
        w.Write("realtime");
        w.Write(DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));

        w.Write("detect");
        if (detect == "off")
        {
            w.WriteArrayHeader(0);
        }
        else
        {
            var face = detect.StartsWith("face", StringComparison.Ordinal);
            var withEye = face && eye == "on";
            w.WriteArrayHeader(withEye ? 2 : 1);
            WriteDetect(ref w, face ? "face" : "object", 5000, 3500, 1400, 1900, track == "on");
            if (withEye)
            {
                WriteDetect(ref w, "eye", 4700, 3200, 200, 150, false);
            }
        }

        if (guide == "on")
        {
            w.Write("fguide");
            w.WriteArrayHeader(1);
            w.WriteMapHeader(5);
            w.Write("status");
            w.Write(true);
            w.Write("pos");
            WritePosition(ref w, fx, fy, 800, 800);
            w.Write("level");
            w.Write(focus == "auto" ? 2 : 1);
            w.Write("angle");
            w.Write(0);
            w.Write("dir");
            w.Write("front");
        }
        w.Flush();
        return buffer.WrittenSpan.ToArray();
    }

    private static void WriteDetect(ref MessagePackWriter w, string type, int x, int y, int width, int height, bool track)
    {
        w.WriteMapHeader(5);
        w.Write("type");
        w.Write(type);
        w.Write("pos");
        WritePosition(ref w, x, y, width, height);
        w.Write("main");
        w.Write(type != "eye");
        w.Write("track");
        w.Write(track);
        w.Write("disp");
        w.WriteMapHeader(2);
        w.Write("frame");
        w.Write(true);
        w.Write("arrow");
        w.Write(false);
    }

    private static void WritePosition(ref MessagePackWriter w, int x, int y, int width, int height)
    {
        w.WriteMapHeader(4);
        w.Write("x");
        w.Write(x);
        w.Write("y");
        w.Write(y);
        w.Write("w");
        w.Write(width);
        w.Write("h");
        w.Write(height);
    }

    #endregion
}
