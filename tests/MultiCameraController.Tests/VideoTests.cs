using System.Collections.Concurrent;
using System.Net.Http;
using System.Reflection;
using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// ライブ映像(VideoMiddleware)とフレームレート診断: ストア(StoreFactory の組み立て)とカメラのスタンドインを通して。
    /// フレームは WPF の BitmapImage でデコードされ(Webview の映像ループ、FetchResult.GetImage)、それはここでは動かない:
    /// ImageFetchedAction は観測できないので、その手前(要求、ストリームの区切り、状態ポーリングの判定)を確かめる。
    /// </summary>
    public class VideoTests
    {
        [Fact]
        public async Task LiveViewOpensASessionAndTheCameraVideoStream()
        {
            using var camera = StartCamera("00:1E:8F:04:01:01");
            var (store, protocol) = await ConnectAsync(camera);

            // The next assertion relies on the reducer having set Connecting by the time Dispatch
            // returns; the stream request itself comes later and is awaited separately.
            store.Dispatch(new ImageListInitializedAction { MacAddresses = [protocol.MacAddress] });

            // ここから先、届いたフレームはデコード(BitmapImage)でつまずき、ここでは ImageFetchedAction にならない
            Assert.Equal(FetchState.Connecting, Video(store, protocol.MacAddress).State);
            await WaitUntil(() => camera.Requests.Contains("/-wvhttp-01-/video?w=3&w.3.frate=15000"));
            // A non-empty session id shows that the middleware opened a session before it
            // requested video.
            Assert.False(string.IsNullOrEmpty(protocol.GetSessionId()));
        }

        [Theory]
        [InlineData("standby", FetchState.Standby)]
        [InlineData("switch_standby", FetchState.SwitchStandby)]
        [InlineData("switch_idle", FetchState.SwitchIdle)]
        public async Task ACameraInStandbyOrSwitchingIsMarkedSoAndComesBackOnReconnect(string standby, FetchState expected)
        {
            // The FetchState's numeric value is formatted as two digits, so each of the three
            // cases gets its own MAC in the shared factory.
            using var camera = StartCamera($"00:1E:8F:04:02:{(int)expected:D2}");
            var (store, protocol) = await ConnectAsync(camera);
            camera.Set("f.standby", standby);

            store.Dispatch(new ImageListInitializedAction { MacAddresses = [protocol.MacAddress] });

            // 接続できる状態になるまで状態の確認を 1 秒おきに 3 回試してから、その状態とする
            await WaitUntil(() => Video(store, protocol.MacAddress).State == expected, seconds: 8);
            // While the camera is not connectable, no video stream is requested at all.
            Assert.DoesNotContain(camera.Requests, r => r.StartsWith("/-wvhttp-01-/video"));
            Assert.Equal("camera", Video(store, protocol.MacAddress).CameraName);

            camera.Set("f.standby", "idle");
            // The camera is set back to idle first, so the reconnect this dispatch starts can
            // reach the video request.
            store.Dispatch(new ReconnectClickedAction { MacAddress = protocol.MacAddress });

            // The state becomes Connecting as soon as Dispatch returns, and the camera name
            // survives the reset.
            Assert.Equal(FetchState.Connecting, Video(store, protocol.MacAddress).State);
            Assert.Equal("camera", Video(store, protocol.MacAddress).CameraName);
            await WaitUntil(() => camera.Requests.Contains("/-wvhttp-01-/video?w=3&w.3.frate=15000"));
        }

        [Fact]
        public async Task ACameraThatNoLongerAnswersIsMarkedDisconnected()
        {
            // There is no using here, because the server is disposed by hand just after connecting
            // so that the camera stops answering.
            var camera = StartCamera("00:1E:8F:04:01:03");
            var (store, protocol) = await ConnectAsync(camera);
            camera.Dispose();

            store.Dispatch(new ImageListInitializedAction { MacAddresses = [protocol.MacAddress] });

            // 状態の確認を 1 秒おきに 3 回試してから切断とする
            await WaitUntil(() => Video(store, protocol.MacAddress).State == FetchState.Unconnected, seconds: 8);
            // The name is kept even when the entry ends as Unconnected.
            Assert.Equal("camera", Video(store, protocol.MacAddress).CameraName);
        }

        [Fact]
        public async Task StatePollingTellsStandbySwitchStatesAndAnUnknownSessionFromTheImageAnswer()
        {
            using var camera = StartCamera("00:1E:8F:04:01:04");
            var (_, protocol) = await ConnectAsync(camera);
            // No middleware starts video in this test, so the session is opened directly on the
            // protocol.
            await protocol.OpenSession();
            var session = protocol.GetSessionId();

            camera.Set("f.standby", "standby");
            Assert.True(protocol.ContainStandbyHeader(await protocol.SpecifySessionFetchImage(session)));
            camera.Set("f.standby", "switch_standby");
            Assert.True(protocol.ContainSwitchStandbyHeader(await protocol.SpecifySessionFetchImage(session)));
            camera.Set("f.standby", "switch_idle");
            Assert.True(protocol.ContainSwitchIdleHeader(await protocol.SpecifySessionFetchImage(session)));

            camera.Set("f.standby", "idle");
            var healthy = await protocol.SpecifySessionFetchImage(session);
            Assert.False(protocol.ContainErrorHeader(healthy));
            camera.DropSessions();
            var lost = await protocol.SpecifySessionFetchImage(session);
            Assert.True(protocol.ContainUnknownConnectionIdErrorHeader(lost) && protocol.ContainErrorHeader(lost));
            Assert.False(protocol.ContainStandbyHeader(lost) || protocol.ContainSwitchStandbyHeader(lost) || protocol.ContainSwitchIdleHeader(lost));
        }

        [Fact]
        public async Task VideoStreamFramesAreAContentLengthLineOneMoreLineAndThatManyJpegBytes()
        {
            using var camera = StartCamera("00:1E:8F:04:01:05");
            var (_, protocol) = await ConnectAsync(camera);
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
            // ResponseHeadersRead makes Fetch return before the endless body is read, and cts
            // limits the whole test to 5 seconds.
            var result = await protocol.Http.Fetch($"{camera.BaseUrl}/-wvhttp-01-/video?w=3&w.3.frate=15000", HttpCompletionOption.ResponseHeadersRead, cts.Token);
            using var stream = await result.GetStream();
            // 映像ループ(Webview.FetchVideoStream)が行を読むのと同じ Webview.ReadLineAsync で読む
            var readLine = typeof(Webview).GetMethod("ReadLineAsync", BindingFlags.Instance | BindingFlags.NonPublic)!;
            // protocol is passed as the target, which works because CameraProtocol is a Webview.
            Task<string> ReadLine() => (Task<string>)readLine.Invoke(protocol, [stream, cts.Token, -1])!;

            // Two frames are read, which shows the reader finds the second header right after the
            // first frame's exact byte count.
            for (var frame = 0; frame < 2; frame++)
            {
                string line;
                // Lines before the length header, such as the boundary and the content type, are
                // skipped.
                while (!(line = await ReadLine()).StartsWith("Content-Length: "))
                {
                }
                var length = int.Parse(line.Replace("Content-Length: ", string.Empty));
                // The line after the length must be empty, because it separates the part headers
                // from the JPEG bytes.
                Assert.Equal(string.Empty, await ReadLine());
                var bytes = new byte[length];
                // ReadExactlyAsync throws if the stream ends before length bytes have arrived.
                await stream.ReadExactlyAsync(bytes, cts.Token);
                // The JPEG start-of-image and end-of-image markers at both ends confirm that
                // exactly one whole image was read.
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, bytes[..2]);
                Assert.Equal(new byte[] { 0xFF, 0xD9 }, bytes[^2..]);
            }
        }

        [Fact]
        public void FrameRateDiagnosticsCountTheFramesReceivedPerCamera()
        {
            // No camera server is needed, because the frame count and the state come only from
            // dispatched actions.
            var store = UiThreadContext.CreateStore();
            const string mac = "00:1E:8F:04:01:06";
            store.Dispatch(new CameraAddedAction { MacAddress = mac, CameraName = "camera" });

            for (var i = 0; i < 3; i++)
            {
                store.Dispatch(new ImageReceivedAction { MacAddress = mac });
            }

            // FrameRateRecorder は数えた値を 10 秒ごとに出力して 0 に戻す: その間の数を読む
            var rates = (Dictionary<string, double>)typeof(FrameRateRecorder).GetField("_rates", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(FrameRateRecorder.Instance)!;
            lock (rates)
            {
                // This assumes the 10-second reset has not run between the dispatches and this
                // read.
                Assert.Equal(3, rates[mac]);
            }
            // Receiving a frame also moves the entry to Fetching.
            Assert.Equal(FetchState.Fetching, Video(store, mac).State);
        }

        private static CameraServer StartCamera(string mac)
        {
            var camera = new CameraServer(new CameraServerOptions { User = "admin", Password = "admin", MacAddress = mac });
            camera.Start();
            return camera;
        }

        /// <summary>CameraMiddleware と同じくファクトリでつなぎ、一覧の view model と同じく CameraAddedAction を送る</summary>
        private static async Task<(IStore<State> Store, CameraProtocol Protocol)> ConnectAsync(CameraServer camera)
        {
            var store = UiThreadContext.CreateStore();
            var result = await CameraProtocolFactory.Instance.CreateCameraProtocol("127.0.0.1", "admin", "admin", false, (uint)camera.Port, false, false);
            Assert.True(result.IsSuccess);
            store.Dispatch(new CameraAddedAction { MacAddress = result.Protocol.MacAddress, CameraName = "camera" });
            return (store, result.Protocol);
        }

        /// <summary>
        /// Single throws if no entry, or more than one entry, has this MAC.
        /// </summary>
        private static Video Video(IStore<State> store, string mac) => store.GetState().VideoState.ImageList.Entity.Single(v => v.MacAddress == mac);

        private static async Task WaitUntil(Func<bool> condition, int seconds = 5)
        {
            var deadline = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition() && DateTime.UtcNow < deadline)
            {
                await Task.Delay(50);
            }
            Assert.True(condition());
        }
    }

    /// <summary>アプリの UI スレッドのように、送られた処理を一つのスレッドで順に実行する同期コンテキスト</summary>
    internal sealed class UiThreadContext : SynchronizationContext
    {
        /// <summary>
        /// Any thread can add to the queue; only the context's own thread takes items, in the order
        /// they were added.
        /// </summary>
        private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();

        internal UiThreadContext()
        {
            // The thread blocks on the queue for its whole life; IsBackground keeps it from
            // holding the test process open.
            new Thread(() =>
            {
                // The thread registers this context as its own, so continuations posted from
                // callbacks come back to the same thread.
                SetSynchronizationContext(this);
                foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                {
                    callback(state);
                }
            }) { IsBackground = true }.Start();
        }

        public override void Post(SendOrPostCallback d, object? state) => _queue.Add((d, state));

        /// <summary>StoreFactory のストアを UI スレッドで作ったように作る (ミドルウェアは作られたスレッドの同期コンテキストへ結果を送る)</summary>
        public static IStore<State> CreateStore(IExecuteProcess? process = null)
        {
            // The context is swapped only while the store is built, because the middlewares
            // capture the current context when they are created. The previous context is then
            // restored, so the test's own thread is unchanged. Each call starts a new thread.
            var previous = Current;
            SetSynchronizationContext(new UiThreadContext());
            var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, process ?? ExecuteProcess.Instance).CreateStore();
            SetSynchronizationContext(previous);
            return store;
        }
    }
}
