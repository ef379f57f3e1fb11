using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// カメラとの通信(Webview)、情報のポーリング、設定ページ: スタンドインのカメラに対して、StoreFactory が組むストアで
    /// </summary>
    public class CameraProtocolTests
    {
        /// <summary>ブラウザを開く代わりに、開くよう頼まれた URL を記録する</summary>
        private sealed class RecordingProcess : IExecuteProcess
        {
            public List<string> Uris { get; } = [];

            public void StartProcess(string uri) => Uris.Add(uri);
        }

        private static async Task<bool> WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                await Task.Delay(50);
            }
            return condition();
        }

        private static CameraServer StartCamera(string mac, IDictionary<string, string>? settings = null)
        {
            var server = new CameraServer(new CameraServerOptions { User = "admin", Password = "admin", MacAddress = mac, Settings = settings });
            server.Start();
            return server;
        }

        /// <summary>カメラを登録したときのように接続してセッションを開き、ストアに加えて情報のポーリングを始める</summary>
        private static async Task<IStore<State>> ConnectAndStartPolling(CameraServer server, string mac)
        {
            var connect = await CameraProtocolFactory.Instance.CreateCameraProtocol("127.0.0.1", "admin", "admin", false, (uint)server.Port, false, false);
            Assert.True(connect.IsSuccess);
            Assert.Equal(mac, connect.Protocol.MacAddress);
            await connect.Protocol.OpenSession();

            // ミドルウェアは作られたスレッドの同期コンテキストへ結果を送る (アプリでは UI スレッド)
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            var store = new StoreFactory(CameraProtocolFactory.Instance, new RecordingProcess()).CreateStore();
            store.Dispatch(new CameraAddedAction { MacAddress = mac });
            store.Dispatch(new ThumbnailUpdatedAction { MacAddress = mac });
            return store;
        }

        [Fact]
        public async Task PollingBringsTheCameraSettingsIntoInformationState()
        {
            const string mac = "00:1E:8F:00:03:01";
            using var server = StartCamera(mac);
            var store = await ConnectAndStartPolling(server, mac);
            CameraInformation Info() => store.GetState().InformationState.CameraInformationTable[mac];

            Assert.True(await WaitFor(() => Info().RawValues.ContainsKey("c.1.wb.kelvin")));
            Assert.Equal(5600, Info().WhiteBalance.Entity.ColorTemperatureValue);
            Assert.Equal(WhiteBalanceMode.Auto, Info().WhiteBalance.Entity.WhiteBalanceMode);
            Assert.Equal(2.8, Info().Exposure.Entity.IrisValue);
            Assert.Equal(Exposure.ShootingMode.Auto, Info().Exposure.Entity.CurrentShootingMode);

            server.Set("c.1.wb", "kelvin");
            server.Set("c.1.wb.kelvin", "3200");
            Assert.True(await WaitFor(() => Info().WhiteBalance.Entity.ColorTemperatureValue == 3200));
            Assert.Equal(WhiteBalanceMode.Kelvin, Info().WhiteBalance.Entity.WhiteBalanceMode);

            store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = mac });
        }

        [Fact]
        public async Task SettingPageLinkOpensTheCameraSettingsPage()
        {
            const string mac = "00:1E:8F:00:03:02";
            using var server = StartCamera(mac);
            var process = new RecordingProcess();
            var store = new StoreFactory(CameraProtocolFactory.Instance, process).CreateStore();
            store.Dispatch(new UserProfileRestoredAction
            {
                CameraList = [new Camera { MacAddress = mac, HostName = "127.0.0.1", PortNo = (uint)server.Port, IsSsl = false }],
                GroupList = [],
            });

            store.Dispatch(new SettingPageLinkClickedAction { MacAddress = mac });

            var uri = Assert.Single(process.Uris);
            Assert.Equal(server.BaseUrl, uri);
            using var client = new HttpClient();
            Assert.True((await client.GetAsync(uri)).IsSuccessStatusCode);
        }
    }
}
