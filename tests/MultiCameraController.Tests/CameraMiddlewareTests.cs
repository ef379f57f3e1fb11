/*
 * Tests the camera middleware end to end. Each test builds a Rig that starts a local CameraServer
 * with its own MAC address and creates a store with UiThreadContext.CreateStore. The Rig also
 * restores a profile whose all-cameras group controls that camera. Tests then dispatch actions and
 * check the store, the server's request log or the server's stored values. Results arrive
 * asynchronously, so checks poll with WaitUntil for up to ten seconds, and failures are read from
 * the error message in the store.
 */
using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// CameraMiddleware: カメラの登録・編集・削除と、制御アクションがカメラ(スタンドイン)に届くこと
    /// </summary>
    public class CameraMiddlewareTests
    {
        private const string User = "admin";
        private const string Password = "admin";

        /// <summary>スタンドインのカメラと、起動時と同じ組み立てのストア(操作対象のカメラを1台持つプロフィールを復元済み)</summary>
        internal sealed class Rig : IDisposable
        {
            public CameraServer Server { get; }
            public IStore<State> Store { get; }
            public string Mac { get; }

            public Rig(string mac, CameraServerOptions? options = null, IExecuteProcess? process = null)
            {
                Mac = mac;
                // ミドルウェアは作られたスレッドの同期コンテキストへ結果を送る (アプリでは UI スレッド)
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                Store = UiThreadContext.CreateStore(process);
                // The user and password are set even when the caller passes its own options, so
                // Connect with the default password matches the server.
                options ??= new CameraServerOptions { MacAddress = mac };
                options.User = User;
                options.Password = Password;
                Server = new CameraServer(options);
                Server.Start();
                // 起動時にユーザープロフィールから復元される「全て」グループ(このカメラを操作対象にしている)
                Store.Dispatch(new UserProfileRestoredAction
                {
                    CameraList = new List<Camera>(),
                    GroupList = new List<Group>
                    {
                        new Group
                        {
                            GroupId = Group.AllGroupId,
                            IsSelected = true,
                            GroupCameraList = new List<GroupCamera> { new GroupCamera { MacAddress = mac, Order = 0, DoesControl = true } },
                        },
                    },
                });
            }

            /// <summary>
            /// Builds a connect action for the server on the loopback address. Passing another
            /// password or port lets a test provoke a failure.
            /// </summary>
            public ConnectButtonClickedAction Connect(string password = Password, uint? port = null) => new()
            {
                CameraName = "camera",
                IPv4Address = "127.0.0.1",
                UserName = User,
                Password = password,
                Port = port ?? (uint)Server.Port,
            };

            /// <summary>
            /// SingleOrDefault also fails the test if the camera list holds this MAC address twice.
            /// </summary>
            public Camera? Camera => Store.GetState().ApplicationState.CameraList.Entity.SingleOrDefault(c => c.MacAddress == Mac);

            /// <summary>
            /// The indexer throws while the camera has no information, so use this only after
            /// RegisterAndPoll.
            /// </summary>
            public CameraInformation Info => Store.GetState().InformationState.CameraInformationTable[Mac];

            public void Register()
            {
                Store.Dispatch(Connect());
                WaitUntil(() => Camera != null);
            }

            /// <summary>登録したカメラを表示したときのように、セッションを開いて情報のポーリングを始める</summary>
            public void RegisterAndPoll()
            {
                Register();
                // Opens the session through the protocol and waits for it before dispatching the
                // added and thumbnail actions.
                CameraProtocolFactory.Instance.GetCameraProtocol(Mac).OpenSession().Wait();
                Store.Dispatch(new CameraAddedAction { MacAddress = Mac });
                Store.Dispatch(new ThumbnailUpdatedAction { MacAddress = Mac });
                // Polling counts as started once the diaphragm raw value has arrived. Tests that
                // read Info rely on this wait.
                WaitUntil(() => Store.GetState().InformationState.CameraInformationTable.TryGetValue(Mac, out var info) && info.RawValues.ContainsKey("c.1.me.diaphragm"));
            }

            /// <summary>
            /// Matches a substring of each logged request, so a path with its first query parameter
            /// is enough.
            /// </summary>
            public bool Received(string request) => Server.Requests.Any(r => r.Contains(request));

            public void Dispose() => Server.Dispose();
        }

        internal static void WaitUntil(Func<bool> condition)
        {
            // Polls every 20 milliseconds, and the assertion ends the test with "timed out" after
            // ten seconds.
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Thread.Sleep(20);
            }
        }

        private static string FailureMessage(IStore<State> store)
        {
            // Waits for any message sentence and then requires it to be an error, so an
            // informational message fails the test.
            WaitUntil(() => store.GetState().ApplicationState.Message.Entity?.Sentence != null);
            var message = store.GetState().ApplicationState.Message.Entity;
            Assert.Equal(MessageType.Error, message.MessageType);
            return message.Sentence;
        }

        [Fact]
        public void ConnectButtonRegistersTheCamera()
        {
            // Each test uses a different MAC address, so entries that one test leaves in the
            // process-wide CameraProtocolFactory.Instance do not clash with another test.
            using var rig = new Rig("00:1E:8F:00:10:01");

            rig.Register();

            var camera = rig.Camera!;
            Assert.Equal("CR-N500", camera.ModelName);
            Assert.Equal(CameraState.Connectable, camera.State);
            Assert.True(CameraProtocolFactory.Instance.ExistsCameraProtocol(rig.Mac));

            // 登録済みのカメラをもう一度登録するとエラーになり、使っているプロトコルとセッションはそのまま残る
            var protocol = CameraProtocolFactory.Instance.GetCameraProtocol(rig.Mac)!;
            protocol.OpenSession().Wait();
            var session = protocol.GetSessionId();
            rig.Store.Dispatch(rig.Connect());
            Assert.Equal(Resources.err_registeredCamera, FailureMessage(rig.Store));
            Assert.Same(protocol, CameraProtocolFactory.Instance.GetCameraProtocol(rig.Mac));
            // NotNull stops the following equality from passing when both session ids are null.
            Assert.NotNull(session);
            Assert.Equal(session, protocol.GetSessionId());
        }

        [Fact]
        public void EditedCameraIsUpdatedAndDeletedCameraIsRemoved()
        {
            using var rig = new Rig("00:1E:8F:00:10:02");
            rig.Register();

            rig.Store.Dispatch(new EditDialogConnectButtonClickedAction
            {
                CameraName = "renamed",
                IPv4Address = "127.0.0.1",
                UserName = User,
                Password = Password,
                Port = (uint)rig.Server.Port,
                MacAddress = rig.Mac,
                PtSpeedMode = PtSpeedControlMode.PtSpeedAuto2,
            });
            // The edit completes asynchronously, so the test waits on the name before checking the
            // speed mode.
            WaitUntil(() => rig.Camera?.CameraName == "renamed");
            Assert.Equal(PtSpeedControlMode.PtSpeedAuto2, rig.Camera!.PtSpeedControlMode);

            // This change is asserted without waiting, so it must already be applied when Dispatch
            // returns.
            rig.Store.Dispatch(new PtSpeedControlModeComboBoxSelectedChangedAction { MacAddress = rig.Mac, PtSpeedMode = PtSpeedControlMode.PtSpeedManual });
            Assert.Equal(PtSpeedControlMode.PtSpeedManual, rig.Camera!.PtSpeedControlMode);

            // Removal from the list and from the factory is checked at once, while the session
            // close request is awaited.
            rig.Store.Dispatch(new DeleteCameraButtonClickedAction { MacAddress = rig.Mac });
            Assert.Null(rig.Camera);
            Assert.False(CameraProtocolFactory.Instance.ExistsCameraProtocol(rig.Mac));
            WaitUntil(() => rig.Received("/-wvhttp-01-/close"));
        }

        [Fact]
        public void OsdMenuTypeGoesToTheCameraThroughMenuCgi()
        {
            using var rig = new Rig("00:1E:8F:00:10:03");
            rig.RegisterAndPoll();

            // The action carries only the command. Its request still reaches the server because
            // the restored group controls this camera.
            rig.Store.Dispatch(new OSDButtonClickedAction { Value = OSDCommand.Enter });
            rig.Store.Dispatch(new OSDTypeChangeAction { Type = OSD.MenuType.CustomPicture });

            WaitUntil(() => rig.Received("menu.cgi?cmd=enter"));
            // The menu type is confirmed through the information state, which is filled by
            // polling.
            WaitUntil(() => rig.Info.OSDMenu.Entity.CurrentOSDMenuType == OSD.MenuType.CustomPicture);
        }

        [Fact]
        public void TraceIsPreparedAndPlayedOnTheCamera()
        {
            using var rig = new Rig("00:1E:8F:00:10:04");
            rig.RegisterAndPoll();

            // TraceInfo marks trace 1 as recorded for this camera. The prepare and the single play
            // requests are both awaited below.
            rig.Store.Dispatch(new PrepareTraceClickedAction
            {
                Number = 1,
                TraceInfo = new Dictionary<string, TraceList> { [rig.Mac] = new TraceList { Trace = [new Trace { Number = 1, IsRecord = true }] } },
            });
            rig.Store.Dispatch(new SinglePlayTraceClickedAction { Number = "1" });

            WaitUntil(() => rig.Received("trace/control?t=1&cmd=prepare"));
            WaitUntil(() => rig.Received("trace/control?t=1&cmd=start"));
        }

        [Fact]
        public void WrongPasswordGivesTheAuthenticationErrorMessage()
        {
            using var rig = new Rig("00:1E:8F:00:10:05");

            rig.Store.Dispatch(rig.Connect(password: "wrong"));

            Assert.Equal(Resources.err_userAuthFailed, FailureMessage(rig.Store));
            // A failed authentication leaves no camera in the list.
            Assert.Null(rig.Camera);
        }

        [Fact]
        public void AddressWithoutACameraGivesTheNetworkErrorMessage()
        {
            using var rig = new Rig("00:1E:8F:00:10:06");
            var port = (uint)rig.Server.Port;
            // Stopping the server keeps the port number but leaves nothing listening there, which
            // produces the connection error.
            rig.Server.Stop();

            rig.Store.Dispatch(rig.Connect(port: port));

            Assert.Equal(Resources.err_couldNotConnectCamera, FailureMessage(rig.Store));
        }

        [Fact]
        public void AnswerWithoutAMacAddressGivesTheNotTargetMessage()
        {
            var settings = Path.Combine(Path.GetTempPath(), $"no-mac-{Guid.NewGuid():N}.txt");
            // Copies the server's settings without lines starting with s.hardware.address, so the
            // server answers with no MAC address. The copy is deleted in finally even when an
            // assertion fails.
            File.WriteAllLines(settings, File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "camera-settings.txt"))
                .Where(l => !l.StartsWith("s.hardware.address")));
            try
            {
                using var rig = new Rig("00:1E:8F:00:10:07", new CameraServerOptions { SettingsFile = settings });
                rig.Store.Dispatch(rig.Connect());

                Assert.Equal(Resources.err_notConnectTargetCamera, FailureMessage(rig.Store));
            }
            finally
            {
                File.Delete(settings);
            }
        }

        [Fact]
        public void IrisGoesThroughControlAndComesBackThroughPolling()
        {
            using var rig = new Rig("00:1E:8F:00:10:08");
            rig.RegisterAndPoll();

            // Shooting and iris modes are switched to manual and confirmed through polling first;
            // the last test shows the iris request is not sent while shooting is automatic.
            rig.Store.Dispatch(new ShootingModeChangedAction { Mode = Exposure.ShootingMode.Manual });
            rig.Store.Dispatch(new ExposureIrisModeChangedAction { Mode = Exposure.IrisMode.Manual });
            WaitUntil(() => rig.Info.Exposure.Entity.CurrentShootingMode == Exposure.ShootingMode.Manual
                            && rig.Info.Exposure.Entity.CurrentIrisMode == Exposure.IrisMode.Manual);

            rig.Store.Dispatch(new ExposureIrisChangedAction { IrisValue = 5.6 });

            WaitUntil(() => rig.Info.Exposure.Entity.IrisValue == 5.6);
            // The server stores the iris value 5.6 as the string 560.
            Assert.Equal("560", rig.Server.Get("c.1.me.diaphragm"));
        }

        [Fact]
        public void PresetCallMovesTheCamera()
        {
            using var rig = new Rig("00:1E:8F:00:10:09");
            rig.RegisterAndPoll();
            WaitUntil(() => rig.Info.PresetList.Entity.Preset.Any(p => p.PresetNumber == 1 && p.DoesRegistered));

            // Passes the camera's current preset list, an empty shot list and speed mode Off, so
            // the call runs without shot timing.
            rig.Store.Dispatch(new PresetClickedAction
            {
                Number = 1,
                PresetInfo = new Dictionary<string, List<Preset>> { [rig.Mac] = rig.Info.PresetList.Entity.Preset },
                ShotExecuteList = new Dictionary<string, PresetShotExecute>(),
                PresetSpeedMode = PresetActive.Off,
            });

            WaitUntil(() => rig.Received("control?p=1&"));
            // Waiting on the zoom shows the call moved the camera, not just that the request
            // arrived.
            WaitUntil(() => rig.Server.Get("c.1.zoom") == "7020");
        }

        [Fact]
        public void AllStandbySendsTheConnectedCamerasToStandby()
        {
            using var rig = new Rig("00:1E:8F:00:10:0A");
            rig.RegisterAndPoll();

            rig.Store.Dispatch(new AllStandbyClickedAction());

            WaitUntil(() => rig.Received("standby?cmd=standby"));
        }

        [Fact]
        public void DependencyForbidsIrisWhileTheShootingModeIsAutomatic()
        {
            using var rig = new Rig("00:1E:8F:00:10:0B");
            rig.RegisterAndPoll();
            // The camera starts in automatic shooting mode, which the iris action below must not
            // be sent under.
            Assert.Equal(Exposure.ShootingMode.Auto, rig.Info.Exposure.Entity.CurrentShootingMode);

            rig.Store.Dispatch(new ExposureIrisChangedAction { IrisValue = 5.6 });
            rig.Store.Dispatch(new OSDButtonClickedAction { Value = OSDCommand.Enter });

            // The Enter request is dispatched after the iris action, and the test treats its
            // arrival as the point by which an iris request would also have arrived.
            WaitUntil(() => rig.Received("menu.cgi?cmd=enter"));
            Assert.DoesNotContain(rig.Server.Requests, r => r.Contains("diaphragm"));
            // The server's stored iris keeps its earlier value.
            Assert.Equal("280", rig.Server.Get("c.1.me.diaphragm"));
        }
    }
}
