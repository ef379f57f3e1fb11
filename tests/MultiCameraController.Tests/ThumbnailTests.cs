using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// プリセット・トレースのサムネイル(ThumbnailMiddleware): ストア(StoreFactory の組み立て)とカメラのスタンドインを通して。
    /// 画像は WPF の BitmapImage でデコードされ(FetchResult.GetImage)、それはここでは動かない: 要求と結果のアクションまでを確かめる
    /// (ここではデコードできないので、届いたサムネイルは空の画像、状態は Ng になる)。
    /// </summary>
    public class ThumbnailTests
    {
        [Fact]
        public async Task SelectingACameraFetchesItsPresetAndTraceThumbnailsIntoItsPresetsAndTraces()
        {
            using var camera = StartCamera("00:1E:8F:04:04:01");
            var (store, mac) = await ConnectAndPollAsync(camera);

            store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });

            // Waiting until every entry has left Unacquires means the middleware has finished its
            // whole pass before the request log is read, so the DoesNotContain checks below cannot
            // pass only because they ran too early.
            await WaitUntil(() => Info(store, mac).PresetList.Entity.Preset.All(p => p.ThumbnailStatus != PresetThumbnailStatus.Unacquires)
                && Info(store, mac).TraceList.Entity.Trace.All(t => t.ThumbnailStatus != TraceThumbnailStatus.Unacquires));
            // Thumbnail URLs carry the session opened in ConnectAndPollAsync, so the expected
            // paths are built from the protocol's current session id.
            var session = CameraProtocolFactory.Instance.GetCameraProtocol(mac).GetSessionId();
            Assert.Contains($"/-wvhttp-01-/thumbnail?s={session}&p=1", camera.Requests);
            Assert.Contains($"/-wvhttp-01-/thumbnail?s={session}&p=2", camera.Requests);
            Assert.Contains($"/-wvhttp-01-/thumbnail?s={session}&t=1", camera.Requests);
            // サムネイル ID のないものは求めない
            Assert.DoesNotContain($"/-wvhttp-01-/thumbnail?s={session}&p=3", camera.Requests);
            Assert.DoesNotContain($"/-wvhttp-01-/thumbnail?s={session}&t=2", camera.Requests);
        }

        [Fact]
        public async Task ACameraInStandbyStopsTheThumbnailFetchAtTheFirstThumbnail()
        {
            using var camera = StartCamera("00:1E:8F:04:04:02");
            var (store, mac) = await ConnectAndPollAsync(camera);
            // Standby is set only after the lists have been polled, so that only the thumbnail
            // fetch meets the standby answer.
            camera.Set("f.standby", "standby");

            store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = mac });

            // 1 番目のサムネイルが取れず、カメラが接続できる状態にないので、そこでやめる
            await WaitUntil(() => camera.Requests.Any(r => r.StartsWith("/-wvhttp-01-/thumbnail?") && r.EndsWith("&p=1"))
                && camera.Requests.Any(r => r.StartsWith("/-wvhttp-01-/open?v=null")));
            // After the open request appears, this extra wait gives a p=2 request time to arrive
            // if the fetch had gone on; the absence check below is only as strong as this delay.
            await Task.Delay(300);
            Assert.DoesNotContain(camera.Requests, r => r.StartsWith("/-wvhttp-01-/thumbnail?") && r.EndsWith("&p=2"));
            // Because the fetch stopped before any result, no preset gets a thumbnail status.
            Assert.All(Info(store, mac).PresetList.Entity.Preset, p => Assert.Equal(PresetThumbnailStatus.Unacquires, p.ThumbnailStatus));
        }

        private static CameraServer StartCamera(string mac)
        {
            var camera = new CameraServer(new CameraServerOptions { User = "admin", Password = "admin", MacAddress = mac });
            camera.Start();
            return camera;
        }

        /// <summary>
        /// ファクトリでつないで選択中のグループに入れ、セッションを開き、CameraAddedAction と ThumbnailUpdatedAction で情報のポーリングを始め、
        /// プリセット・トレースの一覧とサムネイル ID が InformationState に入るのを待つ
        /// </summary>
        private static async Task<(IStore<State> Store, string Mac)> ConnectAndPollAsync(CameraServer camera)
        {
            // The store is built through UiThreadContext, so middleware results are posted to one
            // ordered thread, as in the app.
            var store = UiThreadContext.CreateStore();
            var result = await CameraProtocolFactory.Instance.CreateCameraProtocol("127.0.0.1", "admin", "admin", false, (uint)camera.Port, false, false);
            Assert.True(result.IsSuccess);
            var mac = result.Protocol.MacAddress;
            // 起動時にユーザープロフィールから復元される、このカメラを持つ選択中のグループ
            store.Dispatch(new UserProfileRestoredAction
            {
                CameraList = [],
                GroupList = [new Group { GroupId = Group.AllGroupId, IsSelected = true, GroupCameraList = [new GroupCamera { MacAddress = mac }] }],
            });
            // The session is opened before polling starts, so the requests made during polling and
            // the thumbnail requests all carry a valid session.
            await result.Protocol.OpenSession();
            store.Dispatch(new CameraAddedAction { MacAddress = mac, CameraName = "camera" });
            store.Dispatch(new ThumbnailUpdatedAction { MacAddress = mac });
            await WaitUntil(() => Info(store, mac).CanUsePresetThumbnail.Entity && Info(store, mac).CanUseTraceThumbnail.Entity
                && Info(store, mac).PresetList.Entity.Preset.Count == 100 && Info(store, mac).TraceList.Entity.Trace.Count == 10);
            return (store, mac);
        }

        private static CameraInformation Info(IStore<State> store, string mac) => store.GetState().InformationState.CameraInformationTable[mac];

        private static async Task WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                await Task.Delay(50);
            }
            // The condition is checked once more after the loop, so a result that becomes true
            // right at the deadline still passes.
            Assert.True(condition());
        }
    }
}
