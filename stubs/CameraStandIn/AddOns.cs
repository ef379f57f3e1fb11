// Stand-in for the camera (a device), written for MultiCameraController's tests and manual runs.
// The camera's add-ons: auto tracking (RA-AT001) and auto loop (RA-AL001), answering JSON from their own state.
using System.Globalization;
using System.Text.Json.Nodes;

namespace CameraStandIn;

internal sealed class AutoTracking(Camera camera)
{
    private static readonly string[] ConfigKeys = ["targetPosition", "zoomControlEnable", "targetSizeLevel", "autoZoomEnable", "sensitivity", "trackingEnable"];

    private readonly object _gate = new();
    private readonly Dictionary<string, string> _config = new()
    {
        ["targetPosition"] = "5000:3000",
        ["zoomControlEnable"] = "0",
        ["targetSizeLevel"] = "3",
        ["autoZoomEnable"] = "0",
        ["sensitivity"] = "3",
        ["trackingEnable"] = "0",
    };
    private readonly Dictionary<int, Dictionary<string, string>> _settingSets = [];
    private readonly string _lastUpdateTime = DateTime.Now.ToString("yyyyMMddHHmmss", CultureInfo.InvariantCulture);
    private int _setNo = 1;
    private int _targetId = 1;

    /// <summary>Answers app_ctrl/{command}; null when the add-on has no such command.</summary>
    public string? Handle(string command, HttpRequest request)
    {
        lock (_gate)
        {
            switch (command)
            {
                case "get_config.cgi":
                    return Config(_config).ToJsonString();
                case "validate_config.cgi":
                    // Automatic zoom works through the zoom control: on without it, the config does not hold together.
                    var errors = _config["autoZoomEnable"] == "1" && _config["zoomControlEnable"] == "0" ? 1 : 0;
                    return new JsonObject { ["error_num"] = errors }.ToJsonString();
                case "get_setting_set.cgi":
                    var list = new JsonArray();
                    for (var n = 1; n <= 5; n++)
                    {
                        list.Add(new JsonObject { ["setNo"] = $"{n}", ["setName"] = Uri.EscapeDataString($"Setting {n}") });
                    }
                    return new JsonObject { ["setNo"] = $"{_setNo}", ["settingSetList"] = list }.ToJsonString();
                case "track_info.cgi":
                    return TrackInfo().ToJsonString();
                case "get_limitation_info.cgi":
                    return new JsonObject { ["status_code"] = "0", ["lastUpdateTime"] = _lastUpdateTime }.ToJsonString();
                case "get_capability.cgi":
                    return Capability().ToJsonString();
                case "update_config.cgi":
                    var changes = request.Parameters.Where(p => ConfigKeys.Contains(p.Key)).ToList();
                    if (changes.Count == 0 || !changes.All(p => IsValid(p.Key, p.Value)))
                    {
                        return Status("-1");
                    }
                    foreach (var (key, value) in changes)
                    {
                        _config[key] = value;
                    }
                    return Status("0");
                case "select_target.cgi":
                    if (int.TryParse(request.Param("human_id"), out var id) && id is 1 or 2)
                    {
                        _targetId = id;
                        return Status("0");
                    }
                    if (request.Param("target_center_coord") is { } coord && coord.Split(':') is [var x, _] && int.TryParse(x, out var cx))
                    {
                        _targetId = cx < 5000 ? 1 : 2;
                        return Status("0");
                    }
                    return Status("-1");
                case "move_initial_position.cgi":
                    camera.Set("c.1.pan", "0");
                    camera.Set("c.1.tilt", "0");
                    return Status("0");
                case "update_setting_set.cgi":
                    if (!int.TryParse(request.Param("setNo"), out var setNo) || setNo < 1 || setNo > 5)
                    {
                        return Status("-1");
                    }
                    _setNo = setNo;
                    if (_settingSets.TryGetValue(setNo, out var saved))
                    {
                        foreach (var (key, value) in saved)
                        {
                            _config[key] = value;
                        }
                    }
                    return Status("0");
                case "save_setting_set.cgi":
                    _settingSets[_setNo] = new Dictionary<string, string>(_config);
                    return Status("0");
                case "save_config.cgi":
                    return Status("0");
                default:
                    return null;
            }
        }
    }

    private static string Status(string code) => new JsonObject { ["status_code"] = code }.ToJsonString();

    private static bool IsValid(string key, string value) => key switch
    {
        "targetPosition" => value.Split(':') is [var x, var y] && int.TryParse(x, out var px) && int.TryParse(y, out var py)
                            && px is >= 1000 and <= 9000 && py is >= 1000 and <= 9000,
        "targetSizeLevel" or "sensitivity" => int.TryParse(value, out var level) && level is >= 1 and <= 5,
        _ => value is "0" or "1",
    };

    private static JsonObject Config(Dictionary<string, string> config)
    {
        var json = new JsonObject();
        foreach (var key in ConfigKeys)
        {
            json[key] = config[key];
        }
        return json;
    }

    /// <summary>Two people in the picture (tracking ids 1 and 2, 16-division coordinates); one is the target while tracking is on.</summary>
    private JsonObject TrackInfo()
    {
        static JsonObject Rect(int x, int y) => new() { ["x"] = $"{x}", ["y"] = $"{y}", ["w"] = "256", ["h"] = "640" };
        var people = new Dictionary<int, (int X, int Y)> { [1] = (640, 600), [2] = (1280, 620) };

        var result = new JsonArray();
        foreach (var (id, (x, y)) in people)
        {
            result.Add(new JsonObject { ["tracking_id"] = $"{id}", ["pos"] = Rect(x, y) });
        }

        var tracking = new JsonObject();
        if (_config["trackingEnable"] == "1")
        {
            tracking["track_status"] = "3";
            tracking["track_result"] = "Found";
            tracking["target_info"] = new JsonObject { ["tracking_id"] = $"{_targetId}", ["pos"] = Rect(people[_targetId].X, people[_targetId].Y) };
        }
        else
        {
            tracking["track_status"] = "0";
            tracking["track_result"] = "Searching";
        }

        return new JsonObject
        {
            ["status_code"] = "0",
            ["tracking_info"] = tracking,
            ["detection_info"] = new JsonObject
            {
                ["detection_enable"] = "ENABLE",
                ["detection_disable_cause"] = "",
                ["detection_num"] = $"{people.Count}",
                ["result"] = result,
            },
        };
    }

    private static JsonObject Capability()
    {
        static JsonObject Option(string key, params string[] values) => new() { ["key"] = key, ["value"] = new JsonArray(values.Select(v => (JsonNode?)v).ToArray()) };
        string[] levels = ["1", "2", "3", "4", "5"];
        return new JsonObject
        {
            ["status_code"] = "0",
            ["api-info"] = new JsonObject
            {
                ["options"] = new JsonObject
                {
                    ["update_config.cgi"] = new JsonArray(
                        Option("zoomControlEnable", "0", "1"),
                        Option("targetSizeLevel", levels),
                        Option("targetPosition", "1000:1000", "9000:9000"),
                        Option("autoZoomEnable", "0", "1"),
                        Option("sensitivity", levels)),
                    ["update_setting_set.cgi"] = new JsonArray(Option("setNo", levels)),
                    ["ui_control"] = new JsonArray(
                        Option("silhouetteDisplay", "0", "1"),
                        Option("clickControlModeTargetSelect", "1"),
                        Option("clickControlModeSilhouetteMove", "1")),
                },
            },
        };
    }
}

internal sealed class AutoLoop(Camera camera)
{
    private readonly object _gate = new();
    private readonly string[] _names = ["Stage loop", "Audience loop", "Wide loop", string.Empty, string.Empty];
    private string _lastUsedLoopNo = "0";
    private string _status = "Idle";
    private int _activeProfile = 1;

    /// <summary>Answers app_ctrl/{command}; null when the add-on has no such command.</summary>
    public string? Handle(string command, HttpRequest request)
    {
        lock (_gate)
        {
            switch (command)
            {
                case "get_config.cgi":
                    var config = new JsonObject { ["LastUsedLoopNo"] = _lastUsedLoopNo };
                    for (var n = 1; n <= 5; n++)
                    {
                        config[$"L{n}LoopName"] = Uri.EscapeDataString(_names[n - 1]);
                    }
                    return config.ToJsonString();
                case "get_info.cgi":
                    var runnable = new JsonArray();
                    for (var n = 1; n <= 5; n++)
                    {
                        runnable.Add(new JsonObject { ["no"] = $"{n}", ["runnable"] = IsRunnable(n) ? "true" : "false" });
                    }
                    return new JsonObject
                    {
                        ["exec_status"] = _status,
                        ["exec_mode"] = "Loop",
                        ["active_profile"] = $"{_activeProfile}",
                        ["profile_runnable"] = runnable,
                    }.ToJsonString();
                case "start.cgi":
                    if (!int.TryParse(request.Param("no"), out var no) || no < 1 || no > 5 || !IsRunnable(no) || camera.StandbyStatus != "0")
                    {
                        return Status("-1");
                    }
                    _activeProfile = no;
                    _lastUsedLoopNo = $"{no - 1}";
                    _status = "Running";
                    return Status("0");
                case "stop.cgi":
                    if (_status == "Running")
                    {
                        _status = "Stop";
                    }
                    return Status("0");
                case "update_config.cgi":
                    if (!int.TryParse(request.Param("LastUsedLoopNo"), out var last) || last < 0 || last > 4)
                    {
                        return Status("-1");
                    }
                    _lastUsedLoopNo = $"{last}";
                    return Status("0");
                default:
                    return null;
            }
        }
    }

    private bool IsRunnable(int no) => _names[no - 1].Length > 0;

    private static string Status(string code) => new JsonObject { ["status_code"] = code }.ToJsonString();
}
