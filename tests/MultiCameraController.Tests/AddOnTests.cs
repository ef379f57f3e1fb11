/*
 * Runs the auto-tracking and auto-loop add-on features end to end: each test starts a camera
 * server, builds a store the way StoreFactory assembles it, registers the camera through the
 * connect dialog action, then dispatches actions and watches both the store state and the server's
 * request log. ConnectAsync, RegisterAsync and FirstFrameAsync are called in that order, because
 * the add-on state shows up only after the session is open, CameraAddedAction is sent and a
 * thumbnail update arrives. Results come back through polling, so every expectation is an eventual
 * condition checked by WaitUntil, and AssertNoMoreRequests checks that a request path stops
 * growing. Every test ends with Disconnect, which deletes the camera from the store.
 */
using System.Net.Http.Headers;
using System.Text;
using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// 自動追尾・オートループのアドオン: ストア(StoreFactory の組み立て)とカメラのスタンドインを通して
    /// </summary>
    public class AddOnTests
    {
        /// <summary>
        /// Request path prefixes of the two add-ons on the camera server. Count matches log entries
        /// by ordinal prefix, so appending a CGI name narrows the count to one endpoint, with query
        /// strings included.
        /// </summary>
        private const string Tracking = "/cgi-addon/Auto_Tracking_RA-AT001/app_ctrl/";
        private const string Loop = "/cgi-addon/Auto_Loop_RA-AL001/app_ctrl/";

        [Fact]
        public async Task FirstFrameBringsTrackingConfigCapabilityLimitationSettingSetsAndDetectionsIntoTheStates()
        {
            // Each test uses its own MAC address, which keeps its entry in the process-wide
            // CameraProtocolFactory.Instance apart from every other test's entry.
            using var camera = StartCamera("00:1E:8F:05:00:01");
            var (store, mac) = await ConnectAsync(camera);

            await FirstFrameAsync(store, camera, mac);

            // The wait covers the reads that come last: the limitation timestamp stays empty until
            // limitation info is stored, and the detect list must hold two entries. Only then are
            // the remaining values asserted once, without waiting.
            await WaitUntil(() => Config(store, mac).LastUpdateTimeOfLimit.Entity != string.Empty
                && Info(store, mac).TrackDetection.Entity?.DetectList.Count == 2);
            var config = Config(store, mac);
            Assert.True(config.IsExecuteAutoTrack.Entity);
            // Compared as a tuple, so a failure shows both coordinates together.
            Assert.Equal((5000, 3000), (config.TargetPosition.Entity.XPosition, config.TargetPosition.Entity.YPosition));
            Assert.Equal(3, config.TargetSizeLevel.Entity);
            Assert.Equal("Setting 2", config.SettingSetList.Entity[2]);
            Assert.Equal(1, config.CurrentSettingSetNo.Entity);
            Assert.True(config.IsGetCapabilitySupportCamera.Entity);
            Assert.True(config.IsLimitSelectAutoTracking.Entity);
            // Auto tracking can run, but the tracking status still reads Off, because nothing has
            // started tracking yet.
            Assert.Equal(TrackStatus.Off, Info(store, mac).TrackingStatus.Entity);
            Disconnect(store, mac);
        }

        [Fact]
        public async Task TrackingControlsReachTheCameraAndComeBackThroughPolling()
        {
            using var camera = StartCamera("00:1E:8F:05:00:02");
            var (store, mac) = await ConnectAsync(camera);
            // The camera is selected for control before the controls are sent, since most of them
            // name no camera.
            store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });
            await FirstFrameAsync(store, camera, mac);
            await WaitUntil(() => Config(store, mac).IsExecuteAutoTrack.Entity);
            // Pan is moved away from zero, so the later check for "0" can only pass if the
            // start-position button moved the camera back.
            camera.Set("c.1.pan", "1200");

            store.Dispatch(new AutoTrackToggleChangedAction { IsAutoTrackingOn = true });
            store.Dispatch(new AutoTrackDisplaySizeToggleChangedAction { IsDispalySizeOn = true });
            store.Dispatch(new AutoTrackDisplaySizeChangedAction { DispalySize = 5 });
            store.Dispatch(new AutoTrackAutoZoomToggleChangedAction { IsAutoZoomOn = true });
            store.Dispatch(new AutoTrackSensitivityChangedAction { Sensitivity = 4 });
            // The silhouette goes to Y 9500, but the wait below expects Y 9000 in the config. The
            // value checked is therefore the one read back from the camera, not the one
            // dispatched.
            store.Dispatch(new AutoTrackingSilhouetteMovedAction { MacAddress = mac, XPosition = 7000, YPosition = 9500 });
            store.Dispatch(new AutoTrackingStartPositionButtonClickedAction());
            store.Dispatch(new InsideAutoTrackingDetectClickedAction { MacAddress = mac, Id = 2 });

            // One combined wait, because the actions are sent without awaiting each other and
            // their results come back through polling in any order. It ends only when every
            // control is reflected at the same time.
            await WaitUntil(() => Info(store, mac).TrackingStatus.Entity == TrackStatus.Tracking && Info(store, mac).TargetId.Entity == 2
                && Config(store, mac) is { ZoomControlEnable.Entity: true, TargetSizeLevel.Entity: 5, AutoZoomEnable.Entity: true, Sensitivity.Entity: 4 }
                && Config(store, mac).TargetPosition.Entity is { XPosition: 7000, YPosition: 9000 });
            Assert.True(Config(store, mac).TrackingEnable.Entity);
            Assert.Equal("0", camera.Get("c.1.pan"));

            // A click outside every detection at (2000, 5000) is expected to make detection 1 the
            // target. Setting set 2 is selected in the same step.
            store.Dispatch(new OutSideAutoTrackingDetectClickedAction { MacAddress = mac, XPosition = 2000, YPosition = 5000 });
            store.Dispatch(new AutoTrackSettingSetNumberChangedAction { Num = 2 });
            await WaitUntil(() => Info(store, mac).TargetId.Entity == 1 && Config(store, mac).CurrentSettingSetNo.Entity == 2);
            // The wait for exactly one save request makes sure the save reached the camera before
            // sensitivity changes.
            store.Dispatch(new AutoTrackSaveSettingSetButtonClickedAction());
            await WaitUntil(() => Count(camera, Tracking + "save_setting_set.cgi") == 1);
            // Sensitivity goes to 1 and set 2 is selected again. Sensitivity returning to 4, the
            // value it had when set 2 was saved, shows that the saved set was loaded back.
            store.Dispatch(new AutoTrackSensitivityChangedAction { Sensitivity = 1 });
            await WaitUntil(() => Config(store, mac).Sensitivity.Entity == 1);
            store.Dispatch(new AutoTrackSettingSetNumberChangedAction { Num = 2 });

            await WaitUntil(() => Config(store, mac).Sensitivity.Entity == 4);
            Disconnect(store, mac);
        }

        [Fact]
        public async Task ControlledCameraBringsLoopNamesLastUsedLoopAndRunnableLoopsIntoTheStates()
        {
            using var camera = StartCamera("00:1E:8F:05:00:11");
            var (store, mac) = await ConnectAsync(camera);

            // No thumbnail update is sent in this test. Selecting the camera for control is enough
            // for the loop state to arrive.
            store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });

            // Five runnable entries are waited for first; the config and status reads below then
            // happen once.
            await WaitUntil(() => LoopInfo(store, mac).Runnable.Entity.RunnableList.Count == 5);
            var config = LoopConfig(store, mac);
            Assert.True(config.IsExecuteAutoLoop.Entity);
            Assert.Equal("Stage loop", config.LoopNameList.Entity[1]);
            Assert.Equal(1, config.LastUsedLoopNo.Entity);
            Assert.Equal(AutoLoopExecuteState.Idle, LoopInfo(store, mac).ExecuteStatus.Entity);
            // Loops 1 to 3 are expected to be executable and loops 4 and 5 not, in list order.
            Assert.Equal([true, true, true, false, false], LoopInfo(store, mac).Runnable.Entity.RunnableList.Select(r => r.IsExecutable));
            Disconnect(store, mac);
        }

        [Fact]
        public async Task LoopStartsStopsAndIsSelectedOnTheControlledCamera()
        {
            using var camera = StartCamera("00:1E:8F:05:00:12");
            var (store, mac) = await ConnectAsync(camera);
            store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });
            await WaitUntil(() => LoopConfig(store, mac).IsExecuteAutoLoop.Entity);

            // Starting loop 2 is expected to make the status Running on loop 2 and also move the
            // last used loop to 2.
            store.Dispatch(new StartLoopButtonClickedAction { Number = 2 });
            await WaitUntil(() => LoopInfo(store, mac) is { ExecuteStatus.Entity: AutoLoopExecuteState.Running, ExecuteLoopNo.Entity: 2 }
                && LoopConfig(store, mac).LastUsedLoopNo.Entity == 2);

            // Stop and the selection of loop 3 are sent back to back. The wait expects both
            // results together: status Stop and last used loop 3.
            store.Dispatch(new StopLoopButtonClickedAction());
            store.Dispatch(new SelectLoopNumberChangedAction { MacAddress = mac, Number = 3 });

            await WaitUntil(() => LoopInfo(store, mac).ExecuteStatus.Entity == AutoLoopExecuteState.Stop && LoopConfig(store, mac).LastUsedLoopNo.Entity == 3);
            Disconnect(store, mac);
        }

        [Fact]
        public async Task CameraWithoutTheAddOnsAnswering404IsPolledNoMore()
        {
            // With addOns false, the test name says the server answers the add-on paths with 404.
            using var camera = StartCamera("00:1E:8F:05:00:21", addOns: false);
            var (store, mac) = await ConnectAsync(camera);

            await FirstFrameAsync(store, camera, mac);
            store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });

            // Exactly one request to each probe endpoint shows that each poller tried once and
            // then gave up.
            await WaitUntil(() => Count(camera, Tracking + "validate_config.cgi") == 1 && Count(camera, Loop + "get_config.cgi") == 1);
            // Checking the whole /cgi-addon/ prefix covers every add-on endpoint, not only the two
            // probes.
            await AssertNoMoreRequests(camera, "/cgi-addon/");
            Assert.False(Config(store, mac).IsExecuteAutoTrack.Entity);
            Assert.False(LoopConfig(store, mac).IsExecuteAutoLoop.Entity);
            Disconnect(store, mac);
        }

        [Fact]
        public async Task TrackingConfigAnsweredWith503IsStillReadAndOtherErrorsStopThePoller()
        {
            using var standby = StartCamera("00:1E:8F:05:00:31");
            var (store, mac) = await ConnectAsync(standby);
            await FirstFrameAsync(store, standby, mac);
            await WaitUntil(() => Config(store, mac).IsExecuteAutoTrack.Entity);

            // In standby the test expects config answers to still be read. A sensitivity change
            // made from the add-on page must reach the store, and auto tracking must stay
            // executable.
            standby.SetStandby(true);
            await SetOnTheAddOnPageAsync(standby, "update_config.cgi?sensitivity=5");

            await WaitUntil(() => Config(store, mac).Sensitivity.Entity == 5);
            Assert.True(Config(store, mac).IsExecuteAutoTrack.Entity);
            Disconnect(store, mac);

            // The second camera is registered as a guest. get_config is expected exactly once,
            // after which the tracking poller stops and auto tracking stays off.
            using var guest = StartCamera("00:1E:8F:05:00:32");
            (store, mac) = await ConnectAsync(guest, isGuest: true);

            await FirstFrameAsync(store, guest, mac);

            await WaitUntil(() => Count(guest, Tracking + "get_config.cgi") == 1);
            await AssertNoMoreRequests(guest, Tracking + "get_config.cgi");
            Assert.False(Config(store, mac).IsExecuteAutoTrack.Entity);
            Disconnect(store, mac);
        }

        [Fact]
        public async Task ValidateErrorsOfTheConfigAreCounted()
        {
            using var camera = StartCamera("00:1E:8F:05:00:41");
            var (store, mac) = await ConnectAsync(camera);
            await FirstFrameAsync(store, camera, mac);
            await WaitUntil(() => Config(store, mac).IsExecuteAutoTrack.Entity);

            // アドオンの設定ページで、ズーム制御なしに自動ズームを入れる
            await SetOnTheAddOnPageAsync(camera, "update_config.cgi?autoZoomEnable=1");

            // One validation error is counted for the auto-zoom-without-zoom-control config set
            // just above.
            await WaitUntil(() => Config(store, mac).ValidateErrorCount.Entity == 1);
            Disconnect(store, mac);
        }

        [Fact]
        public async Task PollingStopsForACameraNoLongerControlledOrDeletedAndStartsAgainWhenItIsAddedAgain()
        {
            using var camera = StartCamera("00:1E:8F:05:00:51");
            var (store, mac) = await ConnectAsync(camera);
            await FirstFrameAsync(store, camera, mac);
            store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });
            // Counts above zero show that the loop poller and the tracking poller are both running
            // before control is changed.
            await WaitUntil(() => Count(camera, Loop + "get_info.cgi") > 0 && Count(camera, Tracking + "track_info.cgi") > 0);

            // The test uses a second selection of the same camera to take it out of control. After
            // that, loop polling must go quiet.
            store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });
            await AssertNoMoreRequests(camera, Loop);

            // Deleting the camera must stop every add-on poller, not only the loop poller.
            store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = mac });
            await AssertNoMoreRequests(camera, "/cgi-addon/");

            await RegisterAsync(store, camera);
            // The baseline is taken before the new first frame, so only a get_config request
            // caused by the new registration can pass the wait.
            var before = Count(camera, Tracking + "get_config.cgi");
            await FirstFrameAsync(store, camera, mac);
            await WaitUntil(() => Count(camera, Tracking + "get_config.cgi") > before);
            Disconnect(store, mac);
        }

        [Fact]
        public async Task PollingStartsAgainForACameraRegisteredAgainAfterAnImportedCameraList()
        {
            using var camera = StartCamera("00:1E:8F:05:00:52");
            var (store, mac) = await ConnectAsync(camera);
            await FirstFrameAsync(store, camera, mac);
            await WaitUntil(() => Count(camera, Tracking + "get_limitation_info.cgi") > 0);

            // 読み込むカメラ一覧の前に全カメラが閉じられ、制限情報の取得(3 秒おき)も終わる
            store.Dispatch(new ImportButtonClickedAction { DoesImportCameraList = true });
            // 4000 ms outlasts one 3-second limitation cycle from the comment above, so the closed
            // cameras have stopped before the camera is registered again.
            await Task.Delay(4000);

            await RegisterAsync(store, camera);
            var before = Count(camera, Tracking + "get_config.cgi");
            await FirstFrameAsync(store, camera, mac);
            await WaitUntil(() => Count(camera, Tracking + "get_config.cgi") > before);
            Disconnect(store, mac);
        }

        [Fact]
        public async Task AddOnSettingPageLinksOpenTheAddOnPagesOfTheCamera()
        {
            using var camera = StartCamera("00:1E:8F:05:00:61");
            var process = new RecordingProcess();
            var (store, mac) = await ConnectAsync(camera, process: process);

            // The URIs are asserted right after these dispatches with no wait, so this test passes
            // only if they reach StartProcess during Dispatch.
            store.Dispatch(new AutoTrackingSettingPageLinkClickedAction { MacAddress = mac });
            store.Dispatch(new AutoLoopSettingPageLinkClickedAction { MacAddress = mac });

            // The tracking link is the add-on root and the loop link points at its index.html. The
            // order follows the order of the dispatches.
            Assert.Equal([camera.BaseUrl + "/addon/Auto_Tracking_RA-AT001", camera.BaseUrl + "/addon/Auto_Loop_RA-AL001/index.html"], process.Uris);
            using var client = new HttpClient();
            // Each recorded URI is fetched with no credentials and must answer with a success
            // status.
            foreach (var uri in process.Uris)
            {
                Assert.True((await client.GetAsync(uri)).IsSuccessStatusCode);
            }
            Disconnect(store, mac);
        }

        /// <summary>ブラウザを開く代わりに、開くよう頼まれた URL を記録する</summary>
        internal sealed class RecordingProcess : IExecuteProcess
        {
            /// <summary>
            /// Filled in call order and read by the test after the link clicks.
            /// </summary>
            public List<string> Uris { get; } = [];

            public void StartProcess(string uri) => Uris.Add(uri);
        }

        /// <summary>
        /// The credentials match what RegisterAsync and SetOnTheAddOnPageAsync send. addOns
        /// switches both add-ons on or off together. The caller owns the server and disposes it
        /// through using.
        /// </summary>
        private static CameraServer StartCamera(string mac, bool addOns = true)
        {
            var camera = new CameraServer(new CameraServerOptions
            {
                User = "admin",
                Password = "admin",
                AutoTracking = addOns,
                AutoLoop = addOns,
                MacAddress = mac,
            });
            camera.Start();
            return camera;
        }

        /// <summary>
        /// 起動時の既定のグループ(FileMiddleware)のあと、カメラ登録ダイアログの「接続」で登録し、
        /// 登録したカメラを表示したときのようにセッションを開いて、カメラ一覧の view model と同じく CameraAddedAction を送る
        /// </summary>
        private static async Task<(IStore<State> Store, string Mac)> ConnectAsync(CameraServer camera, bool isGuest = false, IExecuteProcess? process = null)
        {
            // ミドルウェアは作られたときの同期コンテキスト (アプリでは UI スレッド) へ結果を送る
            var previous = SynchronizationContext.Current;
            // The base SynchronizationContext posts to the thread pool. It is installed only while
            // the store is created, so the middleware captures it, and the caller's context is
            // restored straight after.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            // process defaults to ExecuteProcess.Instance; the link test passes a RecordingProcess
            // instead.
            var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, process ?? ExecuteProcess.Instance).CreateStore();
            SynchronizationContext.SetSynchronizationContext(previous);
            // No cameras and only the selected All group, as the profile looks at startup before
            // anything is registered.
            store.Dispatch(new UserProfileRestoredAction
            {
                CameraList = new List<Camera>(),
                GroupList = new List<Group> { new Group { GroupId = Group.AllGroupId, IsSelected = true } },
            });
            var mac = await RegisterAsync(store, camera, isGuest);
            return (store, mac);
        }

        private static async Task<string> RegisterAsync(IStore<State> store, CameraServer camera, bool isGuest = false)
        {
            store.Dispatch(new ConnectButtonClickedAction { CameraName = "camera", IPv4Address = "127.0.0.1", UserName = "admin", Password = "admin", Port = (uint)camera.Port, IsGuest = isGuest });
            // Waiting for a count of exactly one, then taking entry 0, assumes the camera list was
            // empty before. Re-registering after a delete relies on that.
            await WaitUntil(() => store.GetState().ApplicationState.CameraList.Entity.Count == 1);
            var mac = store.GetState().ApplicationState.CameraList.Entity[0].MacAddress;
            // The session is awaited before CameraAddedAction, as when the camera is first shown.
            await CameraProtocolFactory.Instance.GetCameraProtocol(mac).OpenSession();
            store.Dispatch(new CameraAddedAction { MacAddress = mac });
            return mac;
        }

        /// <summary>最初のフレームが届いたときのように ThumbnailUpdatedAction を送り、情報のポーリングがカメラの設定ページを確かめるまで待つ</summary>
        private static async Task FirstFrameAsync(IStore<State> store, CameraServer camera, string mac)
        {
            // Requests for "/" are counted before the dispatch, so the wait passes only on a new
            // setting-page check, even on a camera that was checked before.
            var probes = camera.Requests.Count(r => r == "/");
            store.Dispatch(new ThumbnailUpdatedAction { MacAddress = mac });
            await WaitUntil(() => camera.Requests.Count(r => r == "/") > probes);
        }

        /// <summary>
        /// Uses the same delete action the UI sends.
        /// </summary>
        private static void Disconnect(IStore<State> store, string mac) => store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = mac });

        /// <summary>アドオンの設定ページ(ブラウザ)からの変更</summary>
        private static async Task SetOnTheAddOnPageAsync(CameraServer camera, string command)
        {
            using var client = new HttpClient();
            // Basic credentials for admin:admin are built by hand, because this request goes
            // straight to the camera server rather than through the store.
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes("admin:admin")));
            // The response is not checked. The tests see the change only through the store's
            // polling.
            await client.GetAsync(camera.BaseUrl + Tracking + command);
        }

        /// <summary>
        /// These four helpers read the current state on every call, so WaitUntil conditions built
        /// on them always see fresh values.
        /// </summary>
        private static AutoTrackConfig Config(IStore<State> store, string mac) => store.GetState().AutoTrackConfigState.AutoTrackConfigTable[mac];

        private static AutoTrackInfo Info(IStore<State> store, string mac) => store.GetState().AutoTrackInfoState.AutoTrackInfoTable[mac];

        private static AutoLoopConfig LoopConfig(IStore<State> store, string mac) => store.GetState().AutoLoopConfigState.AutoLoopConfigTable[mac];

        private static AutoLoopInfo LoopInfo(IStore<State> store, string mac) => store.GetState().AutoLoopInfoState.AutoLoopInfoTable[mac];

        private static int Count(CameraServer camera, string path) => camera.Requests.Count(r => r.StartsWith(path, StringComparison.Ordinal));

        /// <summary>
        /// Checks every 50 ms for at most 10 s, then asserts once more. A condition that becomes
        /// true on the last check still passes.
        /// </summary>
        private static async Task WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                await Task.Delay(50);
            }
            Assert.True(condition());
        }

        /// <summary>要求中のものが済むのを待ち、ポーリングの一周期(1 秒)より長く新しい要求がないこと</summary>
        private static async Task AssertNoMoreRequests(CameraServer camera, string path)
        {
            // 300 ms lets requests already sent finish before the baseline count is taken.
            await Task.Delay(300);
            var count = Count(camera, path);
            // 1500 ms is longer than the one-second poll cycle, so a poller that is still running
            // would add at least one request.
            await Task.Delay(1500);
            Assert.Equal(count, Count(camera, path));
        }
    }
}
