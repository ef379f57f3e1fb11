/*
 * Drives the main window, menu, camera list, PTZ panel and dialog view models against a store
 * built by the same StoreFactory the app uses, and checks the requests that a local CameraServer
 * receives. The nested Rig owns one store and one server. Rig.Register, or Rig.RegisterAndPoll
 * when a test needs the camera's information, must run before anything that expects the camera to
 * be known. Recording fakes for the dialog service, the file dialog and process start stand in for
 * the UI, so each test can assert on what would have opened. Because middleware results arrive
 * asynchronously, most assertions go through WaitUntil polling rather than checking at once.
 */
using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Interactions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;
using Prism.Services.Dialogs;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// メインウィンドウ: シェル(キー割り当て)、メニュー、カメラ一覧、PTZパネルのViewModelから、起動時と同じ組み立てのストアを通ってカメラ(スタンドイン)に届くこと
    /// </summary>
    public class MainWindowTests
    {
        /// <summary>スタンドインのカメラ1台を登録し、操作対象にして情報のポーリングを始めたストア</summary>
        private sealed class Rig : IDisposable
        {
            /// <summary>
            /// Local HTTP camera with a fixed MAC and admin/admin credentials; its Requests and
            /// Port are what the tests check and connect to.
            /// </summary>
            public CameraServer Server { get; }
            public IStore<State> Store { get; }
            public string Mac { get; }
            /// <summary>
            /// Filled by RecordingProcess with every URI the store asks to open, for example the
            /// settings page in CameraListOpensTheSettingsPageAndSelectsCameras.
            /// </summary>
            public List<string> StartedProcesses { get; } = new();

            /// <summary>
            /// Private UI context that Settle posts a marker into; it is the same object installed
            /// while the store is created.
            /// </summary>
            private readonly UiThreadContext _ui = new UiThreadContext();

            /// <summary>
            /// isInGroup decides whether the selected "all" group already lists this MAC before
            /// registration, so a test can watch a camera appear in the list (false) or start with
            /// it as a controlled member (true).
            /// </summary>
            public Rig(string mac, bool isInGroup = true)
            {
                Mac = mac;
                // アプリと同じく、ミドルウェアの結果は一つの UI スレッドに送られる
                SynchronizationContext.SetSynchronizationContext(_ui);
                // The UI context is current only for the duration of CreateStore; the next line
                // swaps in a plain context so the test thread itself does not keep running against
                // the UI context.
                Store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, new RecordingProcess(StartedProcesses)).CreateStore();
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                // The server is started only after the store exists; it is disposed in Dispose, so
                // each test's using block frees its port.
                Server = new CameraServer(new CameraServerOptions { MacAddress = mac, User = "admin", Password = "admin" });
                Server.Start();
                // Restores a profile with no cameras and only the selected "all" group, so later
                // registration fills the camera list from scratch.
                Store.Dispatch(new UserProfileRestoredAction
                {
                    CameraList = new List<Camera>(),
                    GroupList = new List<Group>
                    {
                        new Group
                        {
                            // When isInGroup is true the camera is placed at Order 0 with
                            // DoesControl true, which is what makes it the operation target in the
                            // panel tests.
                            GroupId = Group.AllGroupId,
                            IsSelected = true,
                            GroupCameraList = isInGroup ? new List<GroupCamera> { new GroupCamera { MacAddress = mac, Order = 0, DoesControl = true } } : new List<GroupCamera>(),
                        },
                    },
                });
                // Loads the default function-key table;
                // FunctionKeyRunsTheAssignedFunctionOnTheCamera relies on it binding PageUp to
                // zoom tele.
                Store.Dispatch(new KeyAssignmentRestoredAction { KeyAssignmentList = FunctionKeyAssignment.CreateDefalutAssignments().ToList() });
            }

            /// <summary>
            /// Registers the camera as a user would from the connect form and blocks until the
            /// store's camera list contains this MAC, that is, until the server's answer has been
            /// processed.
            /// </summary>
            public void Register()
            {
                // The port comes from the running server because it differs from run to run; the
                // uint cast matches the action's field type.
                Store.Dispatch(new ConnectButtonClickedAction { CameraName = "camera", IPv4Address = "127.0.0.1", UserName = "admin", Password = "admin", Port = (uint)Server.Port });
                // The camera is matched by the MAC the server reports, so this waits for the
                // server configured in the constructor, not merely for any entry.
                WaitUntil(() => Store.GetState().ApplicationState.CameraList.Entity.Any(c => c.MacAddress == Mac));
            }

            /// <summary>登録したカメラを表示したときのように、セッションを開いて情報のポーリングを始める</summary>
            public void RegisterAndPoll()
            {
                Register();
                // Looks up the protocol created during registration by MAC and opens its session
                // synchronously; the poll below depends on that session.
                CameraProtocolFactory.Instance.GetCameraProtocol(Mac).OpenSession().Wait();
                Store.Dispatch(new CameraAddedAction { MacAddress = Mac });
                Store.Dispatch(new ThumbnailUpdatedAction { MacAddress = Mac });
                // The diaphragm raw value is used as the sign that at least one round of
                // information polling has been stored; later tests read iris, focus and preset
                // state that arrive in the same poll.
                WaitUntil(() => Store.GetState().InformationState.CameraInformationTable.TryGetValue(Mac, out var info) && info.RawValues.ContainsKey("c.1.me.diaphragm"));
            }

            /// <summary>
            /// Substring match against every request path so far, so a test only needs a
            /// distinctive fragment such as "pan=stop"; requests from earlier steps in the same
            /// test also count.
            /// </summary>
            public bool Received(string request) => Server.Requests.Any(r => r.Contains(request));

            /// <summary>UI スレッドに送られた処理が全て終わるまで待つ</summary>
            public void Settle()
            {
                using var done = new ManualResetEventSlim();
                // The marker is posted after whatever is already queued on the UI context, so when
                // it runs, earlier posted work has been handled; the wait fails the test after 10
                // seconds.
                _ui.Post(_ => done.Set(), null);
                Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            }

            public void Dispose() => Server.Dispose();
        }

        /// <summary>
        /// Records the URI instead of starting a process, so opening a camera's web page can be
        /// asserted without launching anything.
        /// </summary>
        private sealed class RecordingProcess(List<string> started) : IExecuteProcess
        {
            public void StartProcess(string uri) => started.Add(uri);
        }

        /// <summary>
        /// Records only the dialog name for Show and ShowDialog; callbacks are never invoked, so no
        /// dialog result flows back to the caller.
        /// </summary>
        private sealed class RecordingDialogService : IDialogService
        {
            public List<string> Shown { get; } = new();

            public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback) => Shown.Add(name);

            public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback) => Shown.Add(name);
        }

        /// <summary>
        /// Selected plays the user's choice: null means the dialog was cancelled (ShowDialog
        /// returns false), any path is written into settings.FileName and reported as accepted.
        /// </summary>
        private sealed class FileDialog(string? selected) : ICommonFileDialogService
        {
            public string? Selected { get; set; } = selected;

            public bool ShowDialog(OpenFileDialogSettings settings)
            {
                settings.FileName = Selected;
                return Selected != null;
            }
        }

        /// <summary>
        /// Polls every 20 ms and fails with "timed out" once 10 seconds pass while the condition is
        /// still false; it blocks the calling thread meanwhile.
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(10);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// WPF's Key and ModifierKeys are there only at run time here (the WindowsBase stand-in), so keys are named by their text.
        /// </summary>
        private static KeyInfo KeyOf(string key, string modifierKeys = "None")
        {
            // Each of the two properties is looked up by name and its text is parsed into that
            // property's own enum type, so KeyOf("Left", "Control") yields Key.Left with
            // ModifierKeys.Control.
            var info = new KeyInfo();
            foreach (var (name, value) in new[] { ("Key", key), ("ModifierKeys", modifierKeys) })
            {
                var property = typeof(KeyInfo).GetProperty(name)!;
                property.SetValue(info, Enum.Parse(property.PropertyType, value));
            }
            return info;
        }

        /// <summary>
        /// Both areas start visible; one click on each toggle hides it, and the state and the shell
        /// both show the change at once, with no waiting.
        /// </summary>
        [Fact]
        public void ShellShowsTheCameraListAndTheOperationAreaAsTheStateSays()
        {
            using var rig = new Rig("00:1E:8F:00:27:00");
            var shell = new MainWindowViewModel(rig.Store);
            Assert.True(shell.IsCameraListAreaVisible && shell.IsCameraOperationAreaVisible);

            shell.OnCameraListAreaVisibilityClicked.Execute();
            shell.OnCameraOperationAreaVisibilityClicked.Execute();

            Assert.False(rig.Store.GetState().ApplicationState.CameraListAreaVisibility.Entity);
            Assert.False(shell.IsCameraListAreaVisible || shell.IsCameraOperationAreaVisible);
        }

        /// <summary>
        /// A press sends a continuous pan and the release handler sends the stop; the waits check
        /// both requests arrive in that order of steps.
        /// </summary>
        [Fact]
        public void PanButtonOfThePtzPanelMovesTheCameraAndReleaseStopsIt()
        {
            using var rig = new Rig("00:1E:8F:00:27:01");
            rig.RegisterAndPoll();
            var panel = new CameraOperationPTZFViewModel(rig.Store);

            panel.OnPanLeftButtonDown.Execute();
            WaitUntil(() => rig.Received("pan=left"));
            panel.OnPanStopTiltStopButtonUp.Execute();

            WaitUntil(() => rig.Received("pan=stop"));
        }

        /// <summary>
        /// Key down must pass CanExecute before it runs; IsPTZFkeyPressed tracks the hold, and key
        /// up of the same key both clears it and sends zoom stop.
        /// </summary>
        [Fact]
        public void FunctionKeyRunsTheAssignedFunctionOnTheCamera()
        {
            using var rig = new Rig("00:1E:8F:00:27:02");
            rig.RegisterAndPoll();
            var shell = new MainWindowViewModel(rig.Store);

            Assert.True(shell.KeyDownCommand.CanExecute(KeyOf("PageUp")));
            shell.KeyDownCommand.Execute(KeyOf("PageUp"));
            Assert.True(shell.IsPTZFkeyPressed);
            WaitUntil(() => rig.Received("zoom=tele"));

            shell.KeyUpCommand.Execute(KeyOf("PageUp"));
            Assert.False(shell.IsPTZFkeyPressed);
            WaitUntil(() => rig.Received("zoom=stop"));
        }

        /// <summary>
        /// OnFullScreenModeClicked toggles: the first execute turns full screen on and the second
        /// turns it off, both visible on a separate shell view model.
        /// </summary>
        [Fact]
        public void LayoutAndFullScreenFromTheMenuReachTheStateAndTheShell()
        {
            using var rig = new Rig("00:1E:8F:00:27:03");
            var menu = new UserAreaViewModel(rig.Store, new RecordingDialogService(), new FileDialog(null));
            var shell = new MainWindowViewModel(rig.Store);

            menu.OnLayoutChangeMenuClicked.Execute(ImageDisplayType.D3x3);
            menu.OnFullScreenModeClicked.Execute();

            Assert.Equal(ImageDisplayType.D3x3, rig.Store.GetState().ApplicationState.DisplayType.Entity);
            Assert.True(menu.IsCheckedOfD3x3 && !menu.IsCheckedOfD2x2);
            Assert.True(shell.IsFullScreen);

            menu.OnFullScreenModeClicked.Execute();
            Assert.False(shell.IsFullScreen);
        }

        /// <summary>
        /// The menu is built before registration, so this also checks that its CanClick/CanRecord
        /// flags update from state that arrives later; the commands run only after both flags are
        /// true.
        /// </summary>
        [Fact]
        public void StandbyAndRecordingOfAllCamerasFromTheMenu()
        {
            using var rig = new Rig("00:1E:8F:00:27:04");
            var menu = new UserAreaViewModel(rig.Store, new RecordingDialogService(), new FileDialog(null));
            rig.RegisterAndPoll();
            WaitUntil(() => menu.CanClickAllStandby && menu.CanRecordStart);

            menu.OnStartRecordAllClicked.Execute();
            menu.OnAllStandbyClicked.Execute();

            WaitUntil(() => rig.Received("f.rec=on"));
            WaitUntil(() => rig.Received("standby?cmd=standby"));
        }

        /// <summary>
        /// The candidate list fills asynchronously after Register, so the wait ensures there is a
        /// row to act on.
        /// </summary>
        [Fact]
        public void CameraListOpensTheSettingsPageAndSelectsCameras()
        {
            using var rig = new Rig("00:1E:8F:00:27:05");
            var list = new CameraListViewModel(rig.Store);
            rig.Register();
            WaitUntil(() => list.CandidateList.Any());

            list.OnSettingClicked.Execute(rig.Mac);
            // An empty selection deselects every camera, which the store records as Order -1 on
            // the group entry.
            list.OnSelectionChanged.Execute(new List<ObservableCandidate>());

            // The settings page URI is built from the camera's IPv4 address and the port it was
            // registered with.
            Assert.Equal($"http://127.0.0.1:{rig.Server.Port}", Assert.Single(rig.StartedProcesses));
            Assert.Equal(-1, rig.Store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Single().Order);
        }

        [Fact]
        public void FindCameraDialogFindsTheCameraAnsweringAtTheSetAddress()
        {
            using var rig = new Rig("00:1E:8F:00:27:06");
            // A second server at a different MAC reports the hardware setting; the expected
            // ModelName below is that string without its first word.
            using var camera = new CameraServer(new CameraServerOptions { MacAddress = "00:1E:8F:00:27:07", Settings = new Dictionary<string, string> { ["s.hardware"] = "Canon CR-N700" } });
            camera.Start();
            // The discovery store is given one explicit address instead of searching, so it finds
            // exactly this server.
            var discovery = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance)
                .CreateDiscoveryStore(new CameraDiscoveryCore.DiscoverySetting { Addresses = [$"127.0.0.1:{camera.Port}"] });
            var dialog = new FindCameraDialogViewModel(discovery, rig.Store);
            IDialogResult? result = null;
            dialog.RequestClose += r => result = r;

            dialog.OnDialogOpened(new DialogParameters());
            WaitUntil(() => dialog.CameraList.Count == 1);
            dialog.SelectedCamera = dialog.CameraList[0];
            // OK closes the dialog with the chosen camera's IP address under "SelectedItem".
            dialog.OnOkButtonClicked.Execute();

            Assert.Equal("CR-N700", dialog.SelectedCamera.ModelName);
            Assert.Equal(ButtonResult.OK, result!.Result);
            Assert.Equal("127.0.0.1", result.Parameters.GetValue<string>("SelectedItem"));
            // CanReSearchClick being true shows the search has finished and re-search is offered
            // again.
            Assert.True(dialog.CanReSearchClick);
        }

        [Fact]
        public void AboutFromTheMenuShowsTheVersionDialogThatClosesWithOk()
        {
            using var rig = new Rig("00:1E:8F:00:27:08");
            // The version dialog view model is created directly, because RecordingDialogService
            // only records the name "VersionDialog" and never builds the view.
            var dialogs = new RecordingDialogService();
            var about = new VersionDialogViewModel();
            IDialogResult? result = null;
            about.RequestClose += r => result = r;

            new UserAreaViewModel(rig.Store, dialogs, new FileDialog(null)).OnVersionDialogMenuClicked.Execute();
            about.OnOKClicked.Execute();

            Assert.Equal("VersionDialog", Assert.Single(dialogs.Shown));
            Assert.StartsWith(Properties.Resources.version, about.ApplicationVersion);
            Assert.Equal(ButtonResult.OK, result!.Result);
        }

        /// <summary>
        /// Builds a key assignment through the type's only constructor; its second and third
        /// parameters are enums known only at run time, so "Left" and "Control" are parsed into
        /// those parameter types.
        /// </summary>
        private static FunctionKeyAssignment KeyAssignment(ControllerFunction function, string key, string modifierKeys)
        {
            var parameters = typeof(FunctionKeyAssignment).GetConstructors().Single().GetParameters();
            return (FunctionKeyAssignment)Activator.CreateInstance(
                typeof(FunctionKeyAssignment), function, Enum.Parse(parameters[1].ParameterType, key), Enum.Parse(parameters[2].ParameterType, modifierKeys))!;
        }

        /// <summary>
        /// With Ctrl+Left bound to pan left, key down needs the exact key and modifier, while key
        /// up accepts Left alone, so letting go of Ctrl before Left still stops the pan; unbound
        /// keys (X, D1) are not taken.
        /// </summary>
        [Fact]
        public void OnlyAssignedKeysAreTakenAndAPtzfKeyStopsWhenReleasedWithoutItsModifier()
        {
            using var rig = new Rig("00:1E:8F:00:27:10");
            var shell = new MainWindowViewModel(rig.Store);

            rig.Store.Dispatch(new KeyAssignmentChangedAction { Assignment = KeyAssignment(ControllerFunction.PanLeft, "Left", "Control") });

            Assert.False(shell.KeyDownCommand.CanExecute(KeyOf("X")));
            Assert.False(shell.KeyDownCommand.CanExecute(KeyOf("Left")));
            Assert.True(shell.KeyDownCommand.CanExecute(KeyOf("Left", "Control")));
            Assert.True(shell.KeyUpCommand.CanExecute(KeyOf("Left")));
            Assert.False(shell.KeyUpCommand.CanExecute(KeyOf("D1")));
        }

        [Fact]
        public void KeyFunctionsWaitForTheDependenciesAndControlTargetKeysForPermission()
        {
            using var rig = new Rig("00:1E:8F:00:27:11");
            rig.Register();
            // The assignment list is built from the store's current table with false as its third
            // argument; the later list passes true.
            var keys = new FunctionKeyAssignmentList(rig.Store, rig.Store.GetState().ApplicationState.FunctionKeyAssignmentList.Entity, false);
            bool DoesControl() => rig.Store.GetState().ApplicationState.GroupList.Entity.Single(g => g.IsSelected).GroupCameraList.Single().DoesControl;

            // カメラの情報がまだ無い: パンはカメラに送られない
            keys.IdentifyAction(ControllerFunction.PanLeft)();
            // Run with false, releasing the control target leaves DoesControl unchanged, as the
            // assertion below shows.
            keys.IdentifyAction(ControllerFunction.ReleaseControlTarget)();
            // Gives any pan request time to reach the server before asserting it did not; the
            // camera was registered but never polled, so it has no information yet.
            Thread.Sleep(200);
            Assert.DoesNotContain(rig.Server.Requests, r => r.Contains("pan=left"));
            Assert.True(DoesControl());

            // The same action from a list constructed with true does clear DoesControl,
            // synchronously.
            new FunctionKeyAssignmentList(rig.Store, new List<FunctionKeyAssignment>(), true).IdentifyAction(ControllerFunction.ReleaseControlTarget)();
            Assert.False(DoesControl());
        }

        [Fact]
        public void PtzPanelSpeedSlidersWaitForTheDependenciesOfTheControlledCameras()
        {
            using var rig = new Rig("00:1E:8F:00:27:12");
            var panel = new CameraOperationPTZFViewModel(rig.Store);
            // Before any camera is registered and polled, the pan/tilt speed slider command
            // refuses to run.
            Assert.False(panel.OnPtSliderValueChanged.CanExecute(10));

            rig.RegisterAndPoll();
            WaitUntil(() => panel.CanPtControl && panel.CanZoomControl && panel.CanControl);
            panel.OnPtSliderValueChanged.Execute(10);
            // Half of the selected camera's maximum zoom speed is stored as a fraction: max/2
            // becomes ZSpeedPercentage 0.5.
            panel.OnZSliderValueChanged.Execute(panel.SelectedCameraMaxZoomSpeed / 2.0);

            Assert.Equal(10, rig.Store.GetState().ApplicationState.PtSpeed.Entity);
            Assert.Equal(0.5, rig.Store.GetState().ApplicationState.ZSpeedPercentage.Entity);
        }

        [Fact]
        public void PowerAndRecordingMenusFollowTheCamerasOfTheSelectedGroup()
        {
            using var rig = new Rig("00:1E:8F:00:27:13");
            var menu = new UserAreaViewModel(rig.Store, new RecordingDialogService(), new FileDialog(null));
            rig.RegisterAndPoll();
            WaitUntil(() => menu.CanClickAllStandby && menu.CanRecordStart);
            Assert.False(menu.CanClickAllPowerOn);
            Assert.False(menu.CanRecordStop);

            // Emptying the monitored selection leaves no camera to act on, so standby and
            // record-start turn off straight away.
            rig.Store.Dispatch(new SelectionMonitoredListChangedAction { SelectedMacAddresses = new List<string>() });

            Assert.False(menu.CanClickAllStandby);
            Assert.False(menu.CanRecordStart);
        }

        [Fact]
        public void ImportFromTheMenuOpensTheImportDialogOnlyForALoadedFile()
        {
            // A unique temp path per run; the finally block deletes it even if an assertion fails.
            var path = Path.Combine(Path.GetTempPath(), $"import-{Guid.NewGuid():N}.json");
            try
            {
                using var rig = new Rig("00:1E:8F:00:27:14");
                // Exports the current profile (with key assignments) to the path first, so the
                // import below has a real file to load.
                rig.Store.Dispatch(new ExportButtonClickedAction { FilePath = path, DoesSaveKeyAssignment = true });
                var dialogs = new RecordingDialogService();
                var files = new FileDialog(null);
                var menu = new UserAreaViewModel(rig.Store, dialogs, files);

                // With the file dialog cancelled (Selected is null), no dialog is shown.
                menu.OnImportDialogMenuClicked.Execute();
                Assert.Empty(dialogs.Shown);

                files.Selected = path;
                menu.OnImportDialogMenuClicked.Execute();
                Assert.Equal("ImportDialog", Assert.Single(dialogs.Shown));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ReconnectIsOfferedOnlyForAnUnconnectedCamera()
        {
            using var rig = new Rig("00:1E:8F:00:27:15");
            var list = new CameraListViewModel(rig.Store);
            rig.Register();
            WaitUntil(() => list.CandidateList.Any());
            var candidate = list.CandidateList[0];

            // Marks the camera disconnected so its row reports Unconnected and offers reconnect.
            rig.Store.Dispatch(new CameraDisconnectedAction { MacAddress = rig.Mac });
            WaitUntil(() => candidate.VideoStatus == VideoStatus.Unconnected);
            Assert.True(candidate.OnReconnectClicked.CanExecute());

            // 再接続の失敗(ここでは映像をデコードできない)が続けて届くことがあるため、変化を記録して確かめる
            var seen = new System.Collections.Concurrent.ConcurrentQueue<(VideoStatus Status, bool CanReconnect)>();
            candidate.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(candidate.VideoStatus))
                {
                    seen.Enqueue((candidate.VideoStatus, candidate.OnReconnectClicked.CanExecute()));
                }
            };
            candidate.OnReconnectClicked.Execute();
            // Passes once any recorded change showed Connecting with reconnect disabled, no matter
            // what states came after it.
            WaitUntil(() => seen.Contains((VideoStatus.Connecting, false)));
        }

        [Fact]
        public void ACameraRegisteredWhileTheListIsShownGetsOneRow()
        {
            // With isInGroup false the group starts empty, so registration is the only source of
            // the row.
            using var rig = new Rig("00:1E:8F:00:27:18", isInGroup: false);
            var list = new CameraListViewModel(rig.Store);

            rig.Register();
            WaitUntil(() => list.CandidateList.Any());
            // Settle lets any duplicate add still queued on the UI context run before the row
            // count is checked.
            rig.Settle();

            Assert.Equal(rig.Mac, Assert.Single(list.CandidateList).MacAddress);
        }

        [Fact]
        public void FindCameraOffersOnlyUnregisteredCamerasAndOkOnlyForACrN700()
        {
            using var rig = new Rig("00:1E:8F:00:27:16");
            rig.Register();
            using var other = new CameraServer(new CameraServerOptions { MacAddress = "00:1E:8F:00:27:17" });
            other.Start();
            // Starting and then stopping a server reserves a port number on which nothing answers,
            // giving discovery an address that fails.
            using var gone = new CameraServer();
            var gonePort = gone.Start();
            gone.Stop();
            var discovery = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance)
                .CreateDiscoveryStore(new CameraDiscoveryCore.DiscoverySetting { Addresses = [$"127.0.0.1:{rig.Server.Port}", $"127.0.0.1:{other.Port}", $"127.0.0.1:{gonePort}"] });
            var dialog = new FindCameraDialogViewModel(discovery, rig.Store);

            dialog.OnDialogOpened(new DialogParameters());
            WaitUntil(() => dialog.CanReSearchClick && dialog.CameraList.Any());
            dialog.SelectedCamera = Assert.Single(dialog.CameraList);

            Assert.Equal("CR-N500", dialog.SelectedCamera.ModelName);
            Assert.False(dialog.OnOkButtonClicked.CanExecute());
        }
    }
}
