using System.Collections.Concurrent;
using System.Runtime.ExceptionServices;
using CameraStandIn;
using MultiCameraController.Actions;
using MultiCameraController.Interactions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using MultiCameraController.ViewModels;
using Prism.Events;
using Prism.Services.Dialogs;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// The dialogs' view models (camera management, control settings, export/import, trace configuration, saving settings),
    /// through the store as StoreFactory composes it and the camera stand-in. They write the settings files when they
    /// close, so they run with the settings-file tests, not beside them.
    /// </summary>
    [Collection(nameof(SettingsFileTests))]
    public class DialogTests
    {
        private const string User = "admin";
        private const string Password = "admin";

        /// <summary>
        /// One thread that runs what is posted to it in turn, as the program's UI thread does: the middlewares hand their
        /// results to the context they were made on, and the camera requests continue on the context they started on.
        /// </summary>
        private sealed class UiThread : SynchronizationContext
        {
            /// <summary>
            /// Unbounded queue of posted callbacks; the constructor's thread is its only consumer,
            /// so callbacks run one at a time in the order they were posted.
            /// </summary>
            private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();

            public UiThread()
            {
                // Background thread, so it does not keep the test process alive;
                // GetConsumingEnumerable blocks while the queue is empty, so the loop waits for
                // work for as long as the process runs.
                new Thread(() =>
                {
                    // Installed on the worker thread itself, so code that captures
                    // SynchronizationContext.Current while a callback runs (await continuations,
                    // objects made there) posts back into this same queue.
                    SetSynchronizationContext(this);
                    foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    {
                        callback(state);
                    }
                }) { IsBackground = true }.Start();
            }

            /// <summary>
            /// Only enqueues and returns at once; the callback runs later on the worker thread.
            /// </summary>
            public override void Post(SendOrPostCallback d, object? state) => _queue.Add((d, state));

            /// <summary>
            /// Runs the delegate on the UI thread and blocks the caller until it finishes. It must
            /// not be called from the UI thread itself, because the wrapper would queue behind the
            /// callback that is waiting for it.
            /// </summary>
            public override void Send(SendOrPostCallback d, object? state)
            {
                using var done = new ManualResetEventSlim();
                ExceptionDispatchInfo? failure = null;
                Post(s =>
                {
                    try
                    {
                        d(s);
                    }
                    catch (Exception e)
                    {
                        // Caught rather than left to escape, so the worker loop keeps running and
                        // the caller still receives the failure, for example a failed xUnit
                        // assertion inside OnUi.
                        failure = ExceptionDispatchInfo.Capture(e);
                    }

                    // Set after the try/catch, so the caller is released on success and on failure
                    // alike.
                    done.Set();
                }, state);
                done.Wait();
                // Rethrows on the calling thread with the original stack trace, so a test fails
                // where the assertion inside the delegate failed.
                failure?.Throw();
            }
        }

        /// <summary>The store as the start composes it, cameras (stand-ins) and the "all" group restored as on a start.</summary>
        private sealed class Rig : IDisposable
        {
            public IStore<State> Store { get; }
            /// <summary>
            /// Kept in the order of the constructor's addresses; Mac, Info and RegisterAndPoll take
            /// an index into this list.
            /// </summary>
            public List<CameraServer> Servers { get; } = new();
            /// <summary>
            /// A fresh aggregator for each rig, so close events from one test never reach another
            /// test's subscribers.
            /// </summary>
            public EventAggregator Events { get; } = new();
            public UiThread Ui { get; } = new();

            public Rig(params string[] macAddresses)
            {
                // the cameras answer on their own threads, not on the program's
                SynchronizationContext.SetSynchronizationContext(null);
                foreach (var mac in macAddresses)
                {
                    var server = new CameraServer(new CameraServerOptions { MacAddress = mac, User = User, Password = Password });
                    server.Start();
                    Servers.Add(server);
                }

                // From here on the test thread's context is Ui. Blocking the test thread, as in
                // OpenSession().Wait(), does not deadlock, because continuations run on the
                // separate worker thread.
                SynchronizationContext.SetSynchronizationContext(Ui);
                Store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();

                // Restores an empty camera list and one selected "all" group, as on a start; later
                // tests rely on GroupList.Single() being this group.
                Store.Dispatch(new UserProfileRestoredAction
                {
                    CameraList = new List<Camera>(),
                    GroupList = new List<Group> { new Group { GroupId = Group.AllGroupId, IsSelected = true } },
                });
            }

            /// <summary>
            /// Reads the current state on every call, so conditions passed to WaitUntil see each
            /// update.
            /// </summary>
            public ApplicationState App => Store.GetState().ApplicationState;

            public CameraInformation Info(int camera) => Store.GetState().InformationState.CameraInformationTable[Mac(camera)];

            public string Mac(int camera) => Servers[camera].Get("s.hardware.address")!;

            /// <summary>Registers the camera and starts its information as showing it does.</summary>
            public void RegisterAndPoll(int camera, string name, string host = "127.0.0.1")
            {
                // Registration goes through the same action the connect button dispatches, then
                // waits until the camera list holds the new address.
                OnUi(() => Store.Dispatch(new ConnectButtonClickedAction { CameraName = name, IPv4Address = host, UserName = User, Password = Password, Port = (uint)Servers[camera].Port }));
                WaitUntil(() => App.CameraList.Entity.Any(c => c.MacAddress == Mac(camera)));
                // The session is opened synchronously before information is requested, so the
                // polls started next find an open session.
                CameraProtocolFactory.Instance.GetCameraProtocol(Mac(camera)).OpenSession().Wait();
                // CameraAdded followed by ThumbnailUpdated, both on the UI thread, starts the
                // camera's information the way showing it does.
                OnUi(() =>
                {
                    Store.Dispatch(new CameraAddedAction { MacAddress = Mac(camera), CameraName = name });
                    Store.Dispatch(new ThumbnailUpdatedAction { MacAddress = Mac(camera) });
                });
                // Waits for both a known trace list and the save-setting capability, because the
                // trace and save dialogs list a camera only when these exist.
                WaitUntil(() => Info(camera).TraceList.Entity.Trace.Count > 0 && Info(camera).CanUseSaveSetting.Entity);
            }

            /// <summary>Does what a view does: on the UI thread.</summary>
            public void OnUi(Action action) => Ui.Send(_ => action(), null);

            public void Dispose() => Servers.ForEach(s => s.Dispose());
        }

        /// <summary>
        /// Checks the condition on the test thread every 20 ms for up to 5 seconds. The condition
        /// is tested before the deadline, so one that becomes true at 4.99 s passes, while one
        /// still false after 5 s fails the test with "timed out".
        /// </summary>
        private static void WaitUntil(Func<bool> condition)
        {
            var deadline = DateTime.UtcNow.AddSeconds(5);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "timed out");
                Thread.Sleep(20);
            }
        }

        /// <summary>Presses a key (WPF's Key and ModifierKeys are there only at run time here, so by their text).</summary>
        private static void Press(ObservableFunctionKeyAssignment row, string key, string modifierKeys = "None")
        {
            // The properties are found by name at run time, and Enum.Parse takes member names, so
            // "X", "Home" and "Control" must name members of those enum types.
            var keyProperty = row.GetType().GetProperty("Key")!;
            var modifierProperty = row.GetType().GetProperty("ModifierKeys")!;
            keyProperty.SetValue(row, Enum.Parse(keyProperty.PropertyType, key));
            modifierProperty.SetValue(row, Enum.Parse(modifierProperty.PropertyType, modifierKeys));
        }

        private static string KeyText(ApplicationState state, ControllerFunction function)
        {
            // dynamic reads Key and ModifierKeys without compile-time access to their types;
            // Single requires exactly one assignment for the function. An unassigned function
            // gives "None+None".
            dynamic assignment = state.FunctionKeyAssignmentList.Entity.Single(a => a.Function == function);
            return $"{assignment.Key}+{assignment.ModifierKeys}";
        }

        [Fact]
        public void CamerasAreRegisteredEditedSortedAndDeletedInTheCameraManagementDialog()
        {
            using var rig = new Rig("00:1E:8F:00:20:01", "00:1E:8F:00:20:02");
            // as the main window's camera list (CameraListViewModel) does, an added camera gets its information
            var shown = new HashSet<string>();
            // Mimics the main camera list: HashSet.Add returns true only the first time an address
            // is seen, so each camera gets exactly one CameraAddedAction even though the
            // subscriber runs again on every state change.
            rig.Store.Subscribe(state =>
            {
                // ToList records every new address before any dispatch, so a nested notification
                // caused by the dispatch does not add the same camera twice.
                foreach (var camera in state.ApplicationState.CameraList.Entity.Where(c => shown.Add(c.MacAddress)).ToList())
                {
                    rig.Store.Dispatch(new CameraAddedAction { MacAddress = camera.MacAddress });
                }
            });
            var closed = false;
            // Set when the dialog publishes its close event; checked after OnDialogClosed.
            rig.Events.GetEvent<PubSubEvent<CameraManagementDialogEvent>>().Subscribe(_ => closed = true);
            // Assigned inside OnUi and read afterwards on the test thread; Send has returned by
            // then.
            CameraManagementDialogViewModel dialog = null!;
            rig.OnUi(() =>
            {
                dialog = new CameraManagementDialogViewModel(rig.Store, rig.Events);
                dialog.OnDialogOpened(new DialogParameters());
            });

            // the program keys cameras by host name, so the second stand-in is named by another one
            foreach (var (name, host, server) in new[] { ("B camera", "127.0.0.1", rig.Servers[0]), ("C camera", "localhost", rig.Servers[1]) })
            {
                // Each camera is registered and awaited before the next, so both names are known
                // in the list.
                rig.OnUi(() =>
                {
                    (dialog.CameraName, dialog.IPv4Address, dialog.UserName, dialog.Password, dialog.Port) = (name, host, User, Password, (uint)server.Port);
                    dialog.OnConnectButtonClicked.Execute();
                });
                // Registration completes asynchronously, after the connect command returns.
                WaitUntil(() => dialog.Cameras.Any(c => c.CameraName == name));
            }

            // Descending by name, so "C camera" comes before "B camera".
            rig.OnUi(() => dialog.OnSortChanged.Execute(new ListSortInfomation { SortPath = nameof(ObservableCamera.CameraName), SortDirection = System.ComponentModel.ListSortDirection.Descending }));
            Assert.Equal(new[] { "C camera", "B camera" }, dialog.Cameras.Select(c => c.CameraName));

            // Selecting a camera fills the form from it, which the port, user and address check
            // confirms.
            rig.OnUi(() => dialog.SelectedCamera = dialog.Cameras.Single(c => c.CameraName == "B camera"));
            Assert.Equal((rig.Servers[0].Port, User, "127.0.0.1"), ((int)dialog.Port, dialog.UserName, dialog.IPv4Address));
            rig.OnUi(() =>
            {
                dialog.CameraName = "D camera";
                // Renames the selected camera; with descending sorting kept, "D camera" now comes
                // before "C camera" and the selection stays on the renamed entry.
                dialog.OnEditButtonClicked.Execute();
            });
            WaitUntil(() => dialog.Cameras.Any(c => c.CameraName == "D camera"));
            Assert.Equal(new[] { "D camera", "C camera" }, dialog.Cameras.Select(c => c.CameraName));
            Assert.Equal("D camera", dialog.SelectedCamera!.CameraName);

            rig.OnUi(() => dialog.OnDeleteButtonClicked.Execute());
            Assert.Equal(new[] { "C camera" }, dialog.Cameras.Select(c => c.CameraName));

            rig.OnUi(() => dialog.OnDialogClosed());
            Assert.True(closed);
            Assert.Equal(nameof(ObservableCamera.CameraName), FileIO.Instance.LoadApplicationConfigFromJson().CameraManagementListSort.SortPath);
            Assert.Equal(new[] { rig.Mac(1) }, FileIO.Instance.LoadCameraListFromJson().Cameras.Select(c => c.MacAddress));
        }

        [Fact]
        public void KeysJoystickAndDirectionsAreAssignedInTheControlSettingWindow()
        {
            using var rig = new Rig();
            rig.OnUi(() =>
            {
                // The dialog and file-dialog services are null; these members do not need them in
                // this test.
                var window = new ControlSettingWindowViewModel(rig.Store, rig.Events, null, null);
                window.OnDialogOpened(new DialogParameters());
                // A separate key-assignment view model on the same store, as the window hosts it;
                // it sees the same assignments.
                var keys = new KeyAssignmentViewModel(rig.Store, rig.Events);
                // Opening the window sets the store's opening flag.
                Assert.True(rig.App.IsControlSettingWindowOpening.Entity);

                // ZoomTele gets X with Control; the store then shows "X+Control".
                Press(keys.Assignments.Single(a => a.Function == ControllerFunction.ZoomTele), "X", "Control");
                // Each setter below dispatches at once; the store values are asserted before the
                // window closes.
                window.IsButtonPanDirectionForward = false;
                window.IsJoystickZoomDirectionForward = false;
                window.SelectedDeviceType = JoystickKeyAssignmentDeviceType.Type2;
                window.IsButtonCustom = true;
                window.IsButtonCameraControl = true;

                Assert.Equal("X+Control", KeyText(rig.App, ControllerFunction.ZoomTele));
                Assert.Equal((false, false), (rig.App.IsButtonPanDirectionForward.Entity, rig.App.IsJoystickZoomDirectionForward.Entity));
                Assert.Equal((JoystickKeyAssignmentDeviceType.Type2, true, true), (window.SelectedDeviceType, window.IsButtonCustom, window.IsButtonCameraControl));

                // Closing clears the opening flag and saves the user configuration read back
                // below.
                window.OnDialogClosed();
            });

            Assert.False(rig.App.IsControlSettingWindowOpening.Entity);
            var saved = FileIO.Instance.LoadUserConfigFromJson();
            Assert.Equal((false, JoystickKeyAssignmentDeviceType.Type2), (saved.IsButtonPanDirectionForward, saved.JoystickKeyAssignmentSelectedDeviceType));
        }

        [Fact]
        public void SettingsAreExportedAndImportedThroughTheirDialogs()
        {
            using var rig = new Rig();
            // A unique file name under the temporary application data root, so repeated runs do
            // not meet an older export.
            var path = Path.Combine(TemporaryApplicationData.Root, $"export-{Guid.NewGuid():N}.json");
            rig.OnUi(() =>
            {
                // Tilt is set to backward before exporting, so the exported user configuration
                // holds false.
                rig.Store.Dispatch(new ButtonTiltDirectionChangedAction { IsDirectionForward = false });
                var export = new ExportDialogViewModel(rig.Store);
                IDialogResult? exportResult = null;
                export.RequestClose += r => exportResult = r;
                // Only the user configuration is requested; its three parts (keys, joystick,
                // pan/tilt direction) start checked and the camera list and application
                // configuration do not.
                export.OnDialogOpened(new DialogParameters { { "DoesExportCameraList", false }, { "DoesExportUserConfig", true }, { "DoesExportApplicationConfig", false } });
                Assert.Equal((false, true, true, true, false),
                    (export.DoesSaveCameraList, export.DoesSaveKeyAssignment, export.DoesSaveJoystickKeyAssignment, export.DoesSavePTDirection, export.DoesSaveApplicationConfig));

                export.FilePath = path;
                export.OnExportButtonClicked.Execute();
                // A successful export asks to close with OK.
                Assert.Equal(ButtonResult.OK, exportResult!.Result);

                // the menu's import (UserAreaViewModel) loads the chosen file, then opens the import dialog
                rig.Store.Dispatch(new ButtonTiltDirectionChangedAction { IsDirectionForward = true });
                // Loads the chosen file into the store; the import dialog then starts its choices
                // from the parts the file holds, which match what was exported.
                rig.Store.Dispatch(new ImportFileSelectedAction { SelectedFilePath = path });
                var import = new ImportDialogViewModel(rig.Store);
                import.OnDialogOpened(new DialogParameters());
                Assert.Equal((false, true, true, true, false),
                    (import.DoesImportCameraList, import.DoesImportKeyAssignment, import.DoesImportJoystickKeyAssignment, import.DoesImportPTDirection, import.DoesImportApplicationConfig));

                import.DoesImportKeyAssignment = false;
                import.OnImportButtonClicked.Execute();
            });

            // Tilt is backward again although it was set forward before the import, so the
            // pan/tilt direction came from the file while key assignment was left out.
            Assert.False(rig.App.IsButtonTiltDirectionForward.Entity);
            // Done marks the import as carried out, not only loaded.
            Assert.Equal(ImportStatus.Done, rig.App.ImportConfig.Entity.Status);
        }

        [Fact]
        public void TracesOfTheTargetCameraAreRecordedRenamedPlayedAndDeletedInTheTraceConfigDialog()
        {
            using var rig = new Rig("00:1E:8F:00:20:03");
            rig.RegisterAndPoll(0, "camera");
            TraceConfigDialogViewModel dialog = null!;
            rig.OnUi(() =>
            {
                dialog = new TraceConfigDialogViewModel(rig.Store);
                // Opening with no parameter picks the only registered camera as the target.
                dialog.OnDialogOpened(new DialogParameters());
            });
            Assert.Equal(rig.Mac(0), dialog.TargetCamera!.MacAddress);
            Assert.True(rig.App.IsTraceConfigDialogOpening.Entity);
            // While the dialog is open, only the target camera is marked for control in the "all"
            // group.
            Assert.Equal(new[] { rig.Mac(0) }, rig.App.GroupList.Entity.Single().GroupCameraList.Where(g => g.DoesControl).Select(g => g.MacAddress));
            // Looks up trace number 2 afresh on every call instead of holding one object.
            ObservableTrace Second() => dialog.Traces.Single(t => t.Number == 2);

            rig.OnUi(() =>
            {
                // The trace is selected before the command, because the commands act on the
                // selection.
                dialog.SelectedTrace = Second();
                dialog.OnStartRecordButtonClicked.Execute();
            });
            // Recording is reached asynchronously after the camera answers.
            WaitUntil(() => dialog.TraceState == TraceState.Recording);
            rig.OnUi(() => dialog.OnStopRecordButtonClicked.Execute());
            // Once stopped, trace 2 is reported as recorded.
            WaitUntil(() => Second().IsRecord);

            rig.OnUi(() => Second().Name = "Sweep back");
            WaitUntil(() => rig.Servers[0].Get("t.2.name.utf8") == "Sweep back");

            rig.OnUi(() =>
            {
                dialog.SelectedTrace = Second();
                // Playing needs the Prepared state first.
                dialog.OnPrepareButtonClicked.Execute();
            });
            WaitUntil(() => dialog.TraceState == TraceState.Prepared);
            rig.OnUi(() => dialog.OnPlayButtonClicked.Execute());
            WaitUntil(() => rig.Servers[0].Requests.Any(r => r.Contains("trace/control?t=2&cmd=start")));

            rig.OnUi(() =>
            {
                dialog.SelectedTrace = Second();
                dialog.OnDeleteButtonClicked.Execute();
            });
            // Deleting clears the recorded mark of trace 2.
            WaitUntil(() => !Second().IsRecord);

            // Closing clears the opening flag and removes the control mark from every camera in
            // the group.
            rig.OnUi(() => dialog.OnDialogClosed());
            Assert.False(rig.App.IsTraceConfigDialogOpening.Entity);
            Assert.DoesNotContain(rig.App.GroupList.Entity.Single().GroupCameraList, g => g.DoesControl);
        }

        [Fact]
        public void SettingsAreSavedOnTheChosenCamerasInTheSaveSettingDialog()
        {
            using var rig = new Rig("00:1E:8F:00:20:04");
            rig.RegisterAndPoll(0, "camera");
            SaveSettingDialogViewModel dialog = null!;
            rig.OnUi(() =>
            {
                dialog = new SaveSettingDialogViewModel(rig.Store);
                dialog.OnDialogOpened(new DialogParameters());
                // Selects every listed camera, then saves on them.
                dialog.OnSelectionChanged.Execute(dialog.Cameras.ToList());
                dialog.OnSaveButtonClicked.Execute();
            });

            // One result line per chosen camera, in the form "name: text".
            WaitUntil(() => dialog.ResultList.Count == 1);
            Assert.Equal($"camera: {Resources.saveSuccess}", dialog.ResultList.Single());
            // Saving sends s.action=save to the camera.
            Assert.Contains(rig.Servers[0].Requests, r => r.Contains("s.action=save"));
        }

        [Fact]
        public void TheCameraFormNeedsAnAddressAndRoomForAnotherCameraAndFollowsSsl()
        {
            using var rig = new Rig();
            // Camera.MaxCameraCount cameras with hex address endings; for n = 10 the address ends
            // in "0A" and the host is camera10.
            var cameras = Enumerable.Range(1, Camera.MaxCameraCount).Select(n => new Camera { MacAddress = $"00:1E:8F:00:21:{n:X2}", HostName = $"camera{n}" }).ToList();
            rig.OnUi(() =>
            {
                var dialog = new CameraManagementDialogViewModel(rig.Store, rig.Events);
                dialog.OnDialogOpened(new DialogParameters());

                // Connect stays disabled while the address is empty.
                Assert.False(dialog.OnConnectButtonClicked.CanExecute());
                dialog.IPv4Address = "127.0.0.1";
                Assert.True(dialog.OnConnectButtonClicked.CanExecute());
                // Edit and delete need a selected camera, and none is selected yet.
                Assert.False(dialog.OnEditButtonClicked.CanExecute() || dialog.OnDeleteButtonClicked.CanExecute());

                // The port follows SSL: the HTTP port without it, the HTTPS port with it, and back
                // again.
                Assert.Equal(Camera.HttpPort, dialog.Port);
                dialog.IsSSL = true;
                Assert.Equal(Camera.HttpsPort, dialog.Port);
                dialog.IsSSL = false;
                Assert.Equal(Camera.HttpPort, dialog.Port);
                dialog.OnDialogClosed();

                // a start that restores the most cameras the program registers (their information as the camera list starts it)
                rig.Store.Dispatch(new UserProfileRestoredAction { CameraList = cameras, GroupList = new List<Group> { new Group { IsSelected = true } } });
                // Starts information for each restored camera, as the camera list does on a start.
                rig.Store.Dispatch(new CameraListRestoredAction { RestoredVideo = cameras.Select(c => new RestoredVideo { MacAddress = c.MacAddress }).ToList() });
                // A new dialog sees the full list.
                dialog = new CameraManagementDialogViewModel(rig.Store, rig.Events);
                dialog.OnDialogOpened(new DialogParameters());
                dialog.IPv4Address = "127.0.0.1";

                // With the list full, connect stays disabled even with an address entered.
                Assert.Equal(Camera.MaxCameraCount, dialog.Cameras.Count);
                Assert.False(dialog.OnConnectButtonClicked.CanExecute());
            });
        }

        [Fact]
        public void AFailedConnectionIsShownInTheCameraManagementDialog()
        {
            using var rig = new Rig("00:1E:8F:00:20:05");
            CameraManagementDialogViewModel dialog = null!;
            rig.OnUi(() =>
            {
                dialog = new CameraManagementDialogViewModel(rig.Store, rig.Events);
                dialog.OnDialogOpened(new DialogParameters());
                (dialog.IPv4Address, dialog.UserName, dialog.Password, dialog.Port) = ("127.0.0.1", User, "wrong", (uint)rig.Servers[0].Port);
                dialog.OnConnectButtonClicked.Execute();
            });

            // The authentication failure shows up as the dialog's message once the request fails.
            WaitUntil(() => dialog.Message == Resources.err_userAuthFailed);
            // A failed connection adds no camera.
            Assert.Empty(dialog.Cameras);
        }

        [Fact]
        public void AKeyAssignedToAnotherFunctionIsTakenFromItWhenTheFieldLosesFocus()
        {
            // No cameras are needed; only key assignments in the store change.
            using var rig = new Rig();
            rig.OnUi(() =>
            {
                var keys = new KeyAssignmentViewModel(rig.Store, rig.Events);
                var home = keys.Assignments.Single(a => a.Function == ControllerFunction.ApplyPresetHome);
                var zoomTele = keys.Assignments.Single(a => a.Function == ControllerFunction.ZoomTele);
                // Home is pressed on ApplyPresetHome and committed when the field loses focus.
                Press(home, "Home");
                home.NotifyFocusLost();

                // Pressing the same key on ZoomTele only marks a conflict; nothing is committed
                // yet.
                Press(zoomTele, "Home");

                // Both rows show an error, and the guidance names the function that holds the key.
                Assert.True(home.IsError && zoomTele.IsError);
                Assert.Equal(string.Format(Resources.err_keyIsAssigned, home.FunctionText), zoomTele.Guidance);
                // The store is unchanged until focus is lost: Home stays on ApplyPresetHome and
                // ZoomTele stays unassigned.
                Assert.Equal("Home+None", KeyText(rig.App, ControllerFunction.ApplyPresetHome));
                Assert.Equal("None+None", KeyText(rig.App, ControllerFunction.ZoomTele));

                // Losing focus moves the key: ZoomTele takes Home, ApplyPresetHome is cleared, and
                // both errors go away.
                zoomTele.NotifyFocusLost();

                Assert.False(home.IsError || zoomTele.IsError);
                Assert.Equal((string.Empty, "Home"), (home.GestureString, zoomTele.GestureString));
                Assert.Equal("None+None", KeyText(rig.App, ControllerFunction.ApplyPresetHome));
                Assert.Equal("Home+None", KeyText(rig.App, ControllerFunction.ZoomTele));
            });
        }

        [Fact]
        public void TheControlSettingWindowExportsTheUserSettingsAndImportsAChosenFile()
        {
            using var rig = new Rig();
            var path = Path.Combine(TemporaryApplicationData.Root, $"export-{Guid.NewGuid():N}.json");
            // The file holds only the user configuration with pan direction set to backward.
            File.WriteAllText(path, """{"ExistUserConfig":true,"ExistPTDirection":true,"UserConfig":{"IsButtonPanDirectionForward":false}}""");
            // Records the dialogs the window asks for instead of showing them.
            var dialogs = new DialogService();
            rig.OnUi(() =>
            {
                // FileChoice makes the import's file dialog return the prepared path.
                var window = new ControlSettingWindowViewModel(rig.Store, rig.Events, dialogs, new FileChoice(path));

                // Export opens the export dialog through the service; import loads the chosen file
                // without going through the dialog service, so only one request is recorded.
                window.OnExportButtonClicked.Execute();
                window.OnImportButtonClicked.Execute();
            });

            var (name, parameters) = Assert.Single(dialogs.Shown);
            Assert.Equal("ExportDialog", name);
            // The window exports only the user settings.
            Assert.Equal((false, true, false),
                (parameters.GetValue<bool>("DoesExportCameraList"), parameters.GetValue<bool>("DoesExportUserConfig"), parameters.GetValue<bool>("DoesExportApplicationConfig")));
            // Loaded, not Done: the window's import only loads the file.
            Assert.Equal(ImportStatus.Loaded, rig.App.ImportConfig.Entity.Status);
            Assert.True(rig.App.ImportConfig.Entity.ExistPTDirection);
        }

        [Fact]
        public void ExportNeedsAFileAndAPartAndAFailureOrAnEarlierSuccessKeepsTheDialogOpen()
        {
            // A plain empty file, so a path below it cannot be created.
            using var rig = new Rig();
            var file = Path.Combine(TemporaryApplicationData.Root, $"file-{Guid.NewGuid():N}");
            File.WriteAllText(file, string.Empty);
            rig.OnUi(() =>
            {
                // A camera-list export dispatched before the dialog opens leaves an earlier
                // success in the store.
                rig.Store.Dispatch(new ExportButtonClickedAction { FilePath = file + ".json", DoesSaveCameraList = true });
                var export = new ExportDialogViewModel(rig.Store);
                var closed = false;
                export.RequestClose += _ => closed = true;
                export.OnDialogOpened(new DialogParameters { { "DoesExportCameraList", true }, { "DoesExportUserConfig", false }, { "DoesExportApplicationConfig", false } });
                // That earlier success is marked as changed, yet the newly opened dialog does not
                // close because of it.
                Assert.True(rig.App.DoesExportSuccess.IsChanged);
                Assert.False(closed);

                // Export needs a file path.
                Assert.False(export.OnExportButtonClicked.CanExecute());
                // A path below a file cannot be written, so this export fails.
                export.FilePath = Path.Combine(file, "export.json");
                Assert.True(export.OnExportButtonClicked.CanExecute());
                // Export also needs at least one part selected; clearing the only one disables it
                // again.
                export.DoesSaveCameraList = false;
                Assert.False(export.OnExportButtonClicked.CanExecute());
                export.DoesSaveCameraList = true;

                export.OnExportButtonClicked.Execute();

                // A failed write shows the save-failure message and leaves the dialog open.
                Assert.Equal(Resources.err_failedSaveFile, export.Message);
                Assert.False(closed);
            });
        }

        [Fact]
        public void ImportingTheCameraListReplacesTheRegisteredCameras()
        {
            using var rig = new Rig();
            var path = Path.Combine(TemporaryApplicationData.Root, $"export-{Guid.NewGuid():N}.json");
            // The file holds only a camera list with one camera named "imported".
            File.WriteAllText(path, """{"ExistCameraList":true,"CameraList":{"Cameras":[{"MacAddress":"00:1E:8F:00:22:01","IpV4":"camera1","CameraName":"imported"}],"Groups":[{"GroupId":0,"IsSelected":true}]}}""");
            rig.OnUi(() =>
            {
                // One camera registered before the import, which the import replaces.
                rig.Store.Dispatch(new UserProfileRestoredAction
                {
                    CameraList = new List<Camera> { new Camera { MacAddress = "00:1E:8F:00:22:02", HostName = "camera2" } },
                    GroupList = new List<Group> { new Group { IsSelected = true } },
                });
                rig.Store.Dispatch(new ImportFileSelectedAction { SelectedFilePath = path });
                var import = new ImportDialogViewModel(rig.Store);
                import.OnDialogOpened(new DialogParameters());
                // Only the camera list is offered checked, because the file holds no user
                // configuration.
                Assert.Equal((true, false), (import.DoesImportCameraList, import.DoesImportKeyAssignment));

                import.OnImportButtonClicked.Execute();
            });

            // After the import only the imported camera remains.
            Assert.Equal(new[] { "imported" }, rig.App.CameraList.Entity.Select(c => c.CameraName));
        }

        [Fact]
        public void TraceCommandsFollowTheTraceStateAndWhetherTheTraceIsRecorded()
        {
            using var rig = new Rig("00:1E:8F:00:20:06");
            rig.RegisterAndPoll(0, "camera");
            TraceConfigDialogViewModel dialog = null!;
            // Order of the flags: start record, stop record, cancel record, prepare, play, cancel
            // play, delete.
            bool[] Enabled() => new[] { dialog.OnStartRecordButtonClicked, dialog.OnStopRecordButtonClicked, dialog.OnCancelRecordButtonClicked, dialog.OnPrepareButtonClicked, dialog.OnPlayButtonClicked, dialog.OnCancelPlayButtonClicked, dialog.OnDeleteButtonClicked }
                .Select(c => c.CanExecute()).ToArray();
            rig.OnUi(() =>
            {
                dialog = new TraceConfigDialogViewModel(rig.Store);
                dialog.OnDialogOpened(new DialogParameters());
                // Nothing is enabled without a selected trace.
                Assert.All(Enabled(), Assert.False);

                // An unrecorded trace can only be recorded.
                dialog.SelectedTrace = dialog.Traces.Single(t => t.Number == 3);
                Assert.Equal(new[] { true, false, false, false, false, false, false }, Enabled());

                // A recorded trace can be recorded again, prepared or deleted.
                dialog.SelectedTrace = dialog.Traces.Single(t => t.Number == 1);
                Assert.Equal(new[] { true, false, false, true, false, false, true }, Enabled());
                dialog.OnPrepareButtonClicked.Execute();
            });
            WaitUntil(() => dialog.TraceState == TraceState.Prepared);
            // Once prepared, prepare, play and delete are enabled.
            Assert.Equal(new[] { false, false, false, true, true, false, true }, Enabled());

            rig.OnUi(() => dialog.OnPlayButtonClicked.Execute());
            WaitUntil(() => dialog.TraceState == TraceState.Playing);
            // While playing, only cancel play and delete are enabled.
            Assert.Equal(new[] { false, false, false, false, false, true, true }, Enabled());

            rig.OnUi(() => dialog.OnCancelPlayButtonClicked.Execute());
            // Cancelling play returns to Idle.
            WaitUntil(() => dialog.TraceState == TraceState.Idle);
        }

        [Fact]
        public void OnlyTheTargetCameraIsControlledWhileTheTraceDialogIsOpen()
        {
            using var rig = new Rig("00:1E:8F:00:20:07", "00:1E:8F:00:20:08");
            rig.RegisterAndPoll(0, "first");
            rig.RegisterAndPoll(1, "second", "localhost");
            // Trace 1 on the second camera gets its own name, so the list shows which camera it
            // came from.
            rig.Servers[1].Set("t.1.name.utf8", "Other sweep");
            string[] Controlled() => rig.App.GroupList.Entity.Single().GroupCameraList.Where(g => g.DoesControl).Select(g => g.MacAddress).ToArray();
            TraceConfigDialogViewModel dialog = null!;
            rig.OnUi(() =>
            {
                // Both cameras are marked for control before the dialog opens.
                rig.Store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = rig.Mac(0) });
                rig.Store.Dispatch(new SelectedCameraControlChangedAction { MacAddress = rig.Mac(1) });
                dialog = new TraceConfigDialogViewModel(rig.Store);
                dialog.OnDialogOpened(new DialogParameters());
            });
            // Cameras are listed in registration order, and the first becomes the target.
            Assert.Equal(new[] { "first", "second" }, dialog.Cameras.Select(c => c.CameraName));
            Assert.Equal(new[] { rig.Mac(0) }, Controlled());

            // Changing the target moves control to that camera alone and reloads the list from its
            // traces.
            rig.OnUi(() => dialog.TargetCamera = dialog.Cameras[1]);
            Assert.Equal(new[] { rig.Mac(1) }, Controlled());
            WaitUntil(() => dialog.Traces.Single(t => t.Number == 1).Name == "Other sweep");

            // Closing restores control of both cameras as it was before the dialog opened.
            rig.OnUi(() => dialog.OnDialogClosed());
            Assert.Equal(new[] { rig.Mac(0), rig.Mac(1) }, Controlled());
        }

        [Fact]
        public void TheTraceDialogOpensWithNoCameraAndForACameraWithoutInformationYet()
        {
            using var rig = new Rig("00:1E:8F:00:20:0B");
            TraceConfigDialogViewModel dialog = null!;
            rig.OnUi(() =>
            {
                dialog = new TraceConfigDialogViewModel(rig.Store);
                dialog.OnDialogOpened(new DialogParameters());
            });
            // With no camera there is no target, no traces and no recording.
            Assert.Null(dialog.TargetCamera);
            Assert.Empty(dialog.Traces);
            Assert.False(dialog.OnStartRecordButtonClicked.CanExecute());
            rig.OnUi(() => dialog.OnDialogClosed());

            // Registered through connect only, with no CameraAddedAction, so no information exists
            // for it yet.
            rig.OnUi(() => rig.Store.Dispatch(new ConnectButtonClickedAction { CameraName = "camera", IPv4Address = "127.0.0.1", UserName = User, Password = Password, Port = (uint)rig.Servers[0].Port }));
            WaitUntil(() => rig.App.CameraList.Entity.Any());
            Assert.False(rig.Store.GetState().InformationState.CameraInformationTable.ContainsKey(rig.Mac(0)));
            rig.OnUi(() =>
            {
                dialog = new TraceConfigDialogViewModel(rig.Store);
                dialog.OnDialogOpened(new DialogParameters());
            });
            // The camera still becomes the target, with an empty trace list.
            Assert.Equal(rig.Mac(0), dialog.TargetCamera!.MacAddress);
            Assert.Empty(dialog.Traces);

            // 情報が届けばそのトレースを一覧にする
            CameraProtocolFactory.Instance.GetCameraProtocol(rig.Mac(0)).OpenSession().Wait();
            rig.OnUi(() =>
            {
                rig.Store.Dispatch(new CameraAddedAction { MacAddress = rig.Mac(0), CameraName = "camera" });
                rig.Store.Dispatch(new ThumbnailUpdatedAction { MacAddress = rig.Mac(0) });
            });
            // The open dialog fills its trace list once the information arrives.
            WaitUntil(() => dialog.Traces.Count > 0);
            rig.OnUi(() => dialog.OnDialogClosed());
        }

        [Fact]
        public void OnlyCamerasThatCanSaveAreListedAndOneThatDoesNotAnswerIsReportedAsFailed()
        {
            using var rig = new Rig("00:1E:8F:00:20:09", "00:1E:8F:00:20:0A");
            // The first camera is polled and can save; the second is only connected, so it has no
            // information.
            rig.RegisterAndPoll(0, "camera");
            rig.OnUi(() => rig.Store.Dispatch(new ConnectButtonClickedAction { CameraName = "not shown", IPv4Address = "localhost", UserName = User, Password = Password, Port = (uint)rig.Servers[1].Port }));
            WaitUntil(() => rig.App.CameraList.Entity.Count == 2);
            SaveSettingDialogViewModel dialog = null!;
            rig.OnUi(() =>
            {
                dialog = new SaveSettingDialogViewModel(rig.Store);
                dialog.OnDialogOpened(new DialogParameters());
            });
            // Only the camera able to save is listed, and save stays disabled until a camera is
            // selected.
            Assert.Equal(new[] { "camera" }, dialog.Cameras.Select(c => c.CameraName));
            Assert.False(dialog.OnSaveButtonClicked.CanExecute());

            // Stopped before saving, so the camera does not answer.
            rig.Servers[0].Stop();
            rig.OnUi(() =>
            {
                dialog.OnSelectionChanged.Execute(dialog.Cameras.ToList());
                dialog.OnSaveButtonClicked.Execute();
            });

            WaitUntil(() => dialog.ResultList.Count == 1);
            // The camera that does not answer is reported with the failure text.
            Assert.Equal($"camera: {Resources.saveFailure}", dialog.ResultList.Single());
        }

        /// <summary>Stands for the dialog service: notes which dialog was asked for and with what.</summary>
        private sealed class DialogService : IDialogService
        {
            /// <summary>
            /// Every ShowDialog and Show call is recorded with its name and parameters; the
            /// callback is never invoked.
            /// </summary>
            public List<(string Name, IDialogParameters Parameters)> Shown { get; } = new();

            public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback) => Shown.Add((name, parameters));

            public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback) => Shown.Add((name, parameters));
        }

        /// <summary>Stands for the file dialog: the user chooses the given file.</summary>
        private sealed class FileChoice(string path) : ICommonFileDialogService
        {
            /// <summary>
            /// Sets the chosen file and returns true, as when the user confirms the choice.
            /// </summary>
            public bool ShowDialog(OpenFileDialogSettings settings)
            {
                settings.FileName = path;
                return true;
            }
        }
    }
}
