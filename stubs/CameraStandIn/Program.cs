// Stand-in for the camera (a device), written for MultiCameraController's tests and manual runs.
// dotnet run --project stubs/CameraStandIn -- --port N [--user U --password P] [--addons] [--mac 00:1E:8F:00:00:02] [--no-guest]
using System.Runtime.InteropServices;
using CameraStandIn;

var options = new CameraServerOptions { Port = 18080 };
for (var i = 0; i < args.Length; i++)
{
    string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException($"{args[i]} needs a value");
    switch (args[i])
    {
        case "--port":
            options.Port = int.Parse(Next());
            break;
        case "--user":
            options.User = Next();
            break;
        case "--password":
            options.Password = Next();
            break;
        case "--addons":
            options.AutoTracking = true;
            options.AutoLoop = true;
            break;
        case "--mac":
            options.MacAddress = Next();
            break;
        case "--settings":
            options.SettingsFile = Next();
            break;
        case "--no-guest":
            options.AllowGuest = false;
            break;
        default:
            Console.Error.WriteLine("usage: CameraStandIn --port N [--user U --password P] [--addons] [--mac MAC] [--settings FILE] [--no-guest]");
            return 2;
    }
}

using var camera = new CameraServer(options);
var port = camera.Start();
Console.WriteLine($"{camera.Get("s.hardware")} stand-in ({camera.Get("s.hardware.address")}) listening on http://127.0.0.1:{port}/"
                  + (string.IsNullOrEmpty(options.User) ? " (no authentication)" : $" (user {options.User})")
                  + (options.AutoTracking ? " with add-ons" : string.Empty));

var stop = new TaskCompletionSource();
void OnSignal(PosixSignalContext context)
{
    context.Cancel = true;
    stop.TrySetResult();
}
using var onInterrupt = PosixSignalRegistration.Create(PosixSignal.SIGINT, OnSignal);
using var onTerminate = PosixSignalRegistration.Create(PosixSignal.SIGTERM, OnSignal);
await stop.Task;
camera.Stop();
return 0;
