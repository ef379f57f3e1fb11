/*
 * Checks that the metadata stream started for touch focus or focus guide feeds MetaDataState, and
 * that switching the mode off or the camera to standby stops it. Each test starts its own local
 * camera with settings that make the stream carry faces or a focus guide, then ConnectAsync
 * registers it in a fresh store and opens a session as live view would. The tests dispatch the
 * actions a user's choice would produce and poll MetaDataState through WaitUntil.
 * AssertNoMoreMetaData proves the stream has stopped by seeing the whole MetaDataState object stay
 * the same over time.
 */
using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// メタデータストリーム(MetaDataMiddleware): タッチフォーカス、フォーカスガイド、顔検出の情報が MetaDataState に届き、止めると止まる
    /// </summary>
    public class MetaDataTests
    {
        [Fact]
        public async Task TouchFocusBringsTheStreamsDetectionsIntoMetaDataStateUntilTheStreamIsStopped()
        {
            // Face detection must be set on the camera before the stream starts so the stream
            // carries a face.
            using var camera = StartCamera("00:1E:8F:04:03:01");
            camera.Set("c.1.focus.detect", "facecatch");
            var (store, mac) = await ConnectAsync(camera);

            store.Dispatch(new TouchFocusStartedAction { MacAddress = mac });

            await WaitUntil(() => MetaData(store, mac)?.DetectObjects.Count == 1);
            var face = MetaData(store, mac)!.DetectObjects[0];
            // The face is expected as a rectangle of x 5000, y 3500, width 1400, height 1900,
            // marked as the main target.
            Assert.Equal(MultiCameraController.Models.States.MetaData.DetectionType.Face, face.Type);
            Assert.Equal(new MultiCameraController.Models.States.MetaData.RectanglCoordinate(5000, 3500, 1400, 1900), face.RectanglCoordinate);
            Assert.True(face.IsMainTarget);

            // Switching to off mode removes this camera's metadata entry at once, then no further
            // updates are allowed.
            store.Dispatch(new OffModeStartedAction { MacAddress = mac });

            Assert.False(store.GetState().MetaDataState.MetaDataTable.ContainsKey(mac));
            await AssertNoMoreMetaData(store);
        }

        [Fact]
        public async Task FocusGuideSupportIsCheckedOnceAndItsGuideReachesMetaDataState()
        {
            using var camera = StartCamera("00:1E:8F:04:03:02");
            camera.Set("assist.output1.focusguide", "on");
            camera.Set("c.1.focus", "manual");
            var (store, mac) = await ConnectAsync(camera);

            // The focus-guide check runs once and sets CanUseFocusGuideOnOff; the guide mode is
            // started only after that flag is seen.
            store.Dispatch(new IsSupportFocusCheckAction { MacAddress = mac });
            await WaitUntil(() => store.GetState().InformationState.CameraInformationTable[mac].CanUseFocusGuideOnOff.Entity);

            store.Dispatch(new FocusGuideStartedAction { MacAddress = mac });

            await WaitUntil(() => MetaData(store, mac)?.FGuideObjects.Count == 1);
            var guide = MetaData(store, mac)!.FGuideObjects[0];
            Assert.True(guide.Status);
            Assert.Equal(MultiCameraController.Models.States.MetaData.DirectionLevel.OutFocus, guide.Level);
            Assert.Equal(MultiCameraController.Models.States.MetaData.PintDirection.Front, guide.Dir);
            // In focus-guide mode the stream delivers the guide only, so no detection objects
            // appear.
            Assert.Empty(MetaData(store, mac)!.DetectObjects);
        }

        [Fact]
        public async Task ACameraSwitchingToStandbyStopsTheStreamAndAStandbyCameraStartsNone()
        {
            using var camera = StartCamera("00:1E:8F:04:03:03");
            camera.Set("c.1.focus.detect", "facecatch");
            var (store, mac) = await ConnectAsync(camera);
            store.Dispatch(new TouchFocusStartedAction { MacAddress = mac });
            await WaitUntil(() => MetaData(store, mac)?.DetectObjects.Count == 1);

            // Reporting a switch to standby stops a stream that is running.
            store.Dispatch(new CameraStateConfirmedAction { MacAddress = mac, State = CameraState.SwitchStandby });

            await AssertNoMoreMetaData(store);

            camera.Set("f.standby", "standby");
            // Clearing requests makes the checks below see only what happens after this point.
            camera.ClearRequests();
            store.Dispatch(new TouchFocusStartedAction { MacAddress = mac });
            // 状態の確認(スタンバイでは映像なしのセッションを開き直す)の後にストリームを求めないこと
            await WaitUntil(() => camera.Requests.Any(r => r.StartsWith("/-wvhttp-01-/open?v=null")));
            // After the session reopens without video, 300 ms pass to give a stray metadata
            // request time to show before asserting none came.
            await Task.Delay(300);
            Assert.DoesNotContain(camera.Requests, r => r.StartsWith("/-wvhttp-01-/meta.cgi"));
        }

        /// <summary>
        /// Every test camera uses admin/admin, matching the credentials ConnectAsync connects with.
        /// </summary>
        private static CameraServer StartCamera(string mac)
        {
            var camera = new CameraServer(new CameraServerOptions { User = "admin", Password = "admin", MacAddress = mac });
            camera.Start();
            return camera;
        }

        /// <summary>
        /// ファクトリでつないで CameraAddedAction を送り、ライブ映像が開くのと同じくセッションを開く
        /// (メタデータストリームはそのセッションで受ける)
        /// </summary>
        private static async Task<(IStore<State> Store, string Mac)> ConnectAsync(CameraServer camera)
        {
            // A fresh store per test, so metadata from one test cannot leak into another.
            var store = UiThreadContext.CreateStore();
            // Connects to the local port without the optional features (the false flags); the
            // returned protocol supplies the camera's MAC for every action.
            var result = await CameraProtocolFactory.Instance.CreateCameraProtocol("127.0.0.1", "admin", "admin", false, (uint)camera.Port, false, false);
            Assert.True(result.IsSuccess);
            store.Dispatch(new CameraAddedAction { MacAddress = result.Protocol.MacAddress, CameraName = "camera" });
            await result.Protocol.OpenSession();
            return (store, result.Protocol.MacAddress);
        }

        /// <summary>
        /// Null when the camera has no entry in the table, which is how callers detect a stopped or
        /// never started stream.
        /// </summary>
        private static MetaData? MetaData(IStore<State> store, string mac) =>
            store.GetState().MetaDataState.MetaDataTable.TryGetValue(mac, out var info) ? info.MetaData.Entity : null;

        /// <summary>カメラは 100 ms ごとに送る: 止めた後、届きかけのものを待ってから 0.5 秒、MetaDataState が変わらないこと</summary>
        private static async Task AssertNoMoreMetaData(IStore<State> store)
        {
            await Task.Delay(200);
            // Compared by reference, so any replacement of MetaDataState fails, even one with
            // equal contents.
            var before = store.GetState().MetaDataState;
            await Task.Delay(500);
            Assert.Same(before, store.GetState().MetaDataState);
        }

        /// <summary>
        /// Polls every 50 ms for up to 5 seconds, then asserts once more so a condition that
        /// becomes true at the last moment still passes.
        /// </summary>
        private static async Task WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                await Task.Delay(50);
            }
            Assert.True(condition());
        }
    }
}
