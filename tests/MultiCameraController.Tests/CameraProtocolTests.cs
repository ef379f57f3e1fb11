/*
 * Runs a camera server on a local port against the store that StoreFactory builds, and checks
 * information polling, session loss and the settings-page link. Each polling test connects through
 * CameraProtocolFactory.Instance and opens a session. It then builds the store while a
 * single-threaded UiThreadContext is current, because the middleware posts its results to that
 * context. It dispatches CameraAddedAction and then ThumbnailUpdatedAction, and reads
 * CameraInformationTable through WaitFor, since results arrive asynchronously. These tests end
 * with DeleteCameraButtonClickedAction, and the last test instead records the URL handed to
 * IExecuteProcess.
 */
using System.Collections.Concurrent;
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
            /// <summary>
            /// Holds URLs in call order; the settings-page test expects exactly one entry after a
            /// single link click.
            /// </summary>
            public List<string> Uris { get; } = [];

            public void StartProcess(string uri) => Uris.Add(uri);
        }

        /// <summary>UI スレッドのように、送られた処理を一つのスレッドで順に実行する同期コンテキスト</summary>
        private sealed class UiThreadContext : SynchronizationContext
        {
            /// <summary>
            /// Posted callbacks wait here, and the worker thread takes them in Post order, so at
            /// most one callback runs at a time, as on a UI thread.
            /// </summary>
            private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();

            public UiThreadContext()
            {
                // The queue is never completed, so this loop never ends; IsBackground keeps that
                // thread from holding the test process open.
                new Thread(() =>
                {
                    // Makes the worker's own SynchronizationContext.Current this context, so
                    // anything captured while a callback runs posts back to the same queue.
                    SetSynchronizationContext(this);
                    foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    {
                        callback(state);
                    }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Only Post is routed through the queue; the tests depend only on posting.
            /// </summary>
            public override void Post(SendOrPostCallback d, object? state) => _queue.Add((d, state));
        }

        /// <summary>
        /// Checks up to 200 times, 50 ms apart (about 10 seconds), then checks once more, so a
        /// condition that becomes true on the last delay still passes; false lets Assert.True
        /// report the timeout.
        /// </summary>
        private static async Task<bool> WaitFor(Func<bool> condition)
        {
            for (var i = 0; i < 200 && !condition(); i++)
            {
                await Task.Delay(50);
            }
            return condition();
        }

        private static CameraServer StartCamera(string mac, IDictionary<string, string>? settings = null)
        {
            // The user and password here must match those that ConnectAndStartPolling passes to
            // CreateCameraProtocol.
            var server = new CameraServer(new CameraServerOptions { User = "admin", Password = "admin", MacAddress = mac, Settings = settings });
            // Start must come before server.Port is read when connecting.
            server.Start();
            return server;
        }

        /// <summary>カメラを登録したときのように接続してセッションを開き、ストアに加えて情報のポーリングを始める</summary>
        private static async Task<IStore<State>> ConnectAndStartPolling(CameraServer server, string mac)
        {
            // Connects without SSL to this server's port; the MAC assertion proves the protocol
            // reached this server, and the session test later finds the same protocol again by MAC
            // through CameraProtocolFactory.Instance.
            var connect = await CameraProtocolFactory.Instance.CreateCameraProtocol("127.0.0.1", "admin", "admin", false, (uint)server.Port, false, false);
            Assert.True(connect.IsSuccess);
            Assert.Equal(mac, connect.Protocol.MacAddress);
            await connect.Protocol.OpenSession();

            // ミドルウェアは作られたスレッドの同期コンテキスト (アプリでは UI スレッド) へ結果を送る
            var previous = SynchronizationContext.Current;
            // The context is current only while CreateStore runs, which is enough for the
            // middleware to capture it.
            SynchronizationContext.SetSynchronizationContext(new UiThreadContext());
            var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, new RecordingProcess()).CreateStore();
            // Restoring the previous context leaves the test thread as it was.
            SynchronizationContext.SetSynchronizationContext(previous);
            // The camera is added before ThumbnailUpdatedAction; the session test re-dispatches
            // only the thumbnail action to restart polling.
            store.Dispatch(new CameraAddedAction { MacAddress = mac });
            store.Dispatch(new ThumbnailUpdatedAction { MacAddress = mac });
            return store;
        }

        [Fact]
        public async Task PollingBringsTheCameraSettingsIntoInformationState()
        {
            const string mac = "00:1E:8F:00:03:01";
            // These two values set up the sharpness (7) and black gamma point (-1) assertions
            // below.
            using var server = StartCamera(mac, new Dictionary<string, string> { ["c.1.ac"] = "7", ["c.1.blackgamma.point"] = "-1" });
            var store = await ConnectAndStartPolling(server, mac);
            CameraInformation Info() => store.GetState().InformationState.CameraInformationTable[mac];

            // The raw key shows that a poll result has reached the state; the typed entities are
            // read only after that.
            Assert.True(await WaitFor(() => Info().RawValues.ContainsKey("c.1.wb.kelvin")));
            Assert.Equal(5600, Info().WhiteBalance.Entity.ColorTemperatureValue);
            Assert.Equal(WhiteBalanceMode.Auto, Info().WhiteBalance.Entity.WhiteBalanceMode);
            Assert.Equal(2.8, Info().Exposure.Entity.IrisValue);
            Assert.Equal(Exposure.ShootingMode.Auto, Info().Exposure.Entity.CurrentShootingMode);
            Assert.Equal(2.8, Info().Exposure.Entity.DiaphragmToFnoNdCombinationList[280].Fno);
            Assert.Equal(7, Info().ImageDetail.Entity.SharpnessLevel.Value);
            Assert.Equal((-1, 1), (Info().ImageDetail.Entity.BlackGammaPoint.Value, Info().ImageDetail.Entity.BlackGammaPoint.Max));
            // Only registered presets are compared, and in list order.
            Assert.Equal(["Home", "Stage", "Podium"], Info().PresetList.Entity.Preset.Where(p => p.DoesRegistered).Select(p => p.PresetName));
            Assert.Equal("CR-N500 15x", Info().LensName.Entity);
            Assert.Equal("dc", Info().PowerSource.Entity);

            // Mode and value are both changed before waiting, so a later poll carries both.
            server.Set("c.1.wb", "kelvin");
            server.Set("c.1.wb.kelvin", "3200");
            Assert.True(await WaitFor(() => Info().WhiteBalance.Entity.ColorTemperatureValue == 3200));
            Assert.Equal(WhiteBalanceMode.Kelvin, Info().WhiteBalance.Entity.WhiteBalanceMode);

            // Removing the camera stops its polling before the using declaration disposes the
            // server.
            store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = mac });
        }

        [Fact]
        public async Task SessionLossStopsPollingAndClearsTheInformationUntilPollingStartsAgain()
        {
            const string mac = "00:1E:8F:00:03:03";
            using var server = StartCamera(mac);
            var store = await ConnectAndStartPolling(server, mac);
            CameraInformation Info() => store.GetState().InformationState.CameraInformationTable[mac];
            // Waiting for the parsed value rather than a raw key ensures information is filled in
            // before sessions are dropped.
            Assert.True(await WaitFor(() => Info().WhiteBalance.Entity.ColorTemperatureValue == 5600));

            // カメラが再起動してセッションを忘れた: info は Livescope-Status 501 を返す
            server.DropSessions();

            // Both Unconnected and a colour temperature back at 0 show that the information was
            // cleared, not just left stale.
            Assert.True(await WaitFor(() => Info().Standby.Entity == Standby.Status.Unconnected));
            Assert.Equal(0, Info().WhiteBalance.Entity.ColorTemperatureValue);
            // Counts info requests, waits 300 ms (six WaitFor intervals), and requires the same
            // count, proving polling stopped rather than failing repeatedly.
            var polls = server.Requests.Count(r => r.Contains("/info?s="));
            await Task.Delay(300);
            Assert.Equal(polls, server.Requests.Count(r => r.Contains("/info?s=")));

            // セッションを開き直して映像が届けば、ポーリングはまた始まる
            await CameraProtocolFactory.Instance.GetCameraProtocol(mac)!.OpenSession();
            // Reopening the session alone is not enough; polling resumes only once this action
            // arrives.
            store.Dispatch(new ThumbnailUpdatedAction { MacAddress = mac });
            Assert.True(await WaitFor(() => Info().WhiteBalance.Entity.ColorTemperatureValue == 5600));

            store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = mac });
        }

        [Fact]
        public async Task ShootingModeAndIrisModeDecideWhetherTheIrisCanBeControlled()
        {
            const string mac = "00:1E:8F:00:03:04";
            using var server = StartCamera(mac);
            var store = await ConnectAndStartPolling(server, mac);
            CameraInformation Info() => store.GetState().InformationState.CameraInformationTable[mac];
            // Waits for the exposure key so the dependency checks below see polled values.
            Assert.True(await WaitFor(() => Info().RawValues.ContainsKey("c.1.exp")));

            // 自動露出 (c.1.exp=auto) ではアイリスを操作できない
            Assert.Equal(CanUseStatus.Disable, InformationViewDependencyList.Instance.CheckDependency(Info(), ViewDependencyFunction.Iris));
            // PTControl stays enabled under auto exposure, so the disabling is specific to the
            // iris.
            Assert.Equal(CanUseStatus.Enable, InformationViewDependencyList.Instance.CheckDependency(Info(), ViewDependencyFunction.PTControl));

            server.Set("c.1.exp", "manual");
            Assert.True(await WaitFor(() => Info().Exposure.Entity.CurrentShootingMode == Exposure.ShootingMode.Manual));
            // マニュアル露出でも、アイリスモードが自動なら操作できない
            Assert.Equal(CanUseStatus.Disable, InformationViewDependencyList.Instance.CheckDependency(Info(), ViewDependencyFunction.Iris));

            server.Set("c.1.me.diaphragm.mode", "manual");
            Assert.True(await WaitFor(() => Info().Exposure.Entity.CurrentIrisMode == Exposure.IrisMode.Manual));
            // The iris becomes usable only with both the shooting mode and the iris mode set to
            // manual.
            Assert.Equal(CanUseStatus.Enable, InformationViewDependencyList.Instance.CheckDependency(Info(), ViewDependencyFunction.Iris));

            store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = mac });
        }

        [Fact]
        public async Task SettingPageLinkOpensTheCameraSettingsPage()
        {
            const string mac = "00:1E:8F:00:03:02";
            using var server = StartCamera(mac);
            var process = new RecordingProcess();
            // No session or polling here: the camera reaches the store only through the restored
            // profile's host name, port and SSL flag.
            var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, process).CreateStore();
            store.Dispatch(new UserProfileRestoredAction
            {
                CameraList = [new Camera { MacAddress = mac, HostName = "127.0.0.1", PortNo = (uint)server.Port, IsSsl = false }],
                GroupList = [],
            });

            store.Dispatch(new SettingPageLinkClickedAction { MacAddress = mac });

            // This is checked straight after Dispatch with no waiting, so the URL must already
            // have been recorded during Dispatch.
            var uri = Assert.Single(process.Uris);
            Assert.Equal(server.BaseUrl, uri);
            using var client = new HttpClient();
            // Besides matching BaseUrl, the URL must actually be served by the camera server.
            Assert.True((await client.GetAsync(uri)).IsSuccessStatusCode);
        }
    }
}
