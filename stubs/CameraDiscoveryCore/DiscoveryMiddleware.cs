// Stand-in for CameraDiscoveryCore (not served by any registry here): the discovery itself. On FindCameraRequestAction
// it asks each address of the setting for its system info (GET /-wvhttp-01-/info?item=s) and reports the cameras that
// answered, with the model name and MAC address they gave.
using CameraDiscoveryCore.Actions;
using CameraDiscoveryCore.Models.States;
using Redux;

namespace CameraDiscoveryCore
{
    /// <summary>カメラ探索のミドルウェア</summary>
    public class DiscoveryMiddleware
    {
        private readonly DiscoverySetting _setting;

        public DiscoveryMiddleware(DiscoverySetting setting)
        {
            _setting = setting;
        }

        public Func<Dispatcher, Dispatcher> Middleware(IStore<DiscoveryState> store)
        {
            return next => action =>
            {
                var result = next(action);
                if (action is FindCameraRequestAction)
                {
                    _ = FindAsync(store);
                }
                return result;
            };
        }

        private async Task FindAsync(IStore<DiscoveryState> store)
        {
            using var client = new HttpClient { Timeout = _setting.Timeout };
            var answers = await Task.WhenAll(_setting.Addresses.Select(address => AskAsync(client, address)));
            store.Dispatch(new FindCameraCompletedAction
            {
                CameraInfoList = answers.OfType<CameraInfo>().ToList(),
            });
        }

        private static async Task<CameraInfo?> AskAsync(HttpClient client, string address)
        {
            try
            {
                var text = await client.GetStringAsync($"http://{address}/-wvhttp-01-/info?item=s");
                var values = text.Split('\n')
                    .Select(line => line.TrimEnd('\r').Split(":=", 2))
                    .Where(pair => pair.Length == 2)
                    .GroupBy(pair => pair[0])
                    .ToDictionary(g => g.Key, g => g.First()[1]);
                if (!values.TryGetValue("s.hardware", out var hardware) || !values.TryGetValue("s.hardware.address", out var mac))
                {
                    return null;
                }

                return new CameraInfo
                {
                    Device = Device.Camera,
                    ModelName = hardware.Replace("Canon ", string.Empty),
                    MacAddress = mac,
                    IPv4Address = new Uri($"http://{address}").Host,
                };
            }
            catch (Exception e) when (e is HttpRequestException or TaskCanceledException or UriFormatException)
            {
                return null;
            }
        }
    }
}
