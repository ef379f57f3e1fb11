using System.Collections.Concurrent;
using CameraStandIn;
using MultiCameraController.Actions;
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
            private readonly BlockingCollection<(SendOrPostCallback Callback, object? State)> _queue = new();

            public UiThread()
            {
                new Thread(() =>
                {
                    SetSynchronizationContext(this);
                    foreach (var (callback, state) in _queue.GetConsumingEnumerable())
                    {
                        callback(state);
                    }
                }) { IsBackground = true }.Start();
            }

            public override void Post(SendOrPostCallback d, object? state) => _queue.Add((d, state));

            public override void Send(SendOrPostCallback d, object? state)
            {
                using var done = new ManualResetEventSlim();
                Post(s => { d(s); done.Set(); }, state);
                done.Wait();
            }
        }

        /// <summary>The store as the start composes it, cameras (stand-ins) and the "all" group restored as on a start.</summary>
        private sealed class Rig : IDisposable
        {
            public IStore<State> Store { get; }
            public List<CameraServer> Servers { get; } = new();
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

                SynchronizationContext.SetSynchronizationContext(Ui);
                Store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();

                Store.Dispatch(new UserProfileRestoredAction
                {
                    CameraList = new List<Camera>(),
                    GroupList = new List<Group> { new Group { GroupId = Group.AllGroupId, IsSelected = true } },
                });
            }

            public ApplicationState App => Store.GetState().ApplicationState;

            public CameraInformation Info(int camera) => Store.GetState().InformationState.CameraInformationTable[Mac(camera)];

            public string Mac(int camera) => Servers[camera].Get("s.hardware.address")!;

            /// <summary>Registers the camera and starts its information as showing it does.</summary>
            public void RegisterAndPoll(int camera, string name)
            {
                OnUi(() => Store.Dispatch(new ConnectButtonClickedAction { CameraName = name, IPv4Address = "127.0.0.1", UserName = User, Password = Password, Port = (uint)Servers[camera].Port }));
                WaitUntil(() => App.CameraList.Entity.Any(c => c.MacAddress == Mac(camera)));
                CameraProtocolFactory.Instance.GetCameraProtocol(Mac(camera)).OpenSession().Wait();
                OnUi(() =>
                {
                    Store.Dispatch(new CameraAddedAction { MacAddress = Mac(camera), CameraName = name });
                    Store.Dispatch(new ThumbnailUpdatedAction { MacAddress = Mac(camera) });
                });
                WaitUntil(() => Info(camera).TraceList.Entity.Trace.Count > 0 && Info(camera).CanUseSaveSetting.Entity);
            }

            /// <summary>Does what a view does: on the UI thread.</summary>
            public void OnUi(Action action) => Ui.Send(_ => action(), null);

            public void Dispose() => Servers.ForEach(s => s.Dispose());
        }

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
            var keyProperty = row.GetType().GetProperty("Key")!;
            var modifierProperty = row.GetType().GetProperty("ModifierKeys")!;
            keyProperty.SetValue(row, Enum.Parse(keyProperty.PropertyType, key));
            modifierProperty.SetValue(row, Enum.Parse(modifierProperty.PropertyType, modifierKeys));
        }

        private static string KeyText(ApplicationState state, ControllerFunction function)
        {
            dynamic assignment = state.FunctionKeyAssignmentList.Entity.Single(a => a.Function == function);
            return $"{assignment.Key}+{assignment.ModifierKeys}";
        }

        [Fact]
        public void CamerasAreRegisteredEditedSortedAndDeletedInTheCameraManagementDialog()
        {
            using var rig = new Rig("00:1E:8F:00:20:01", "00:1E:8F:00:20:02");
            // as the main window's camera list (CameraListViewModel) does, an added camera gets its information
            var shown = new HashSet<string>();
            rig.Store.Subscribe(state =>
            {
                foreach (var camera in state.ApplicationState.CameraList.Entity.Where(c => shown.Add(c.MacAddress)).ToList())
                {
                    rig.Store.Dispatch(new CameraAddedAction { MacAddress = camera.MacAddress });
                }
            });
            var closed = false;
            rig.Events.GetEvent<PubSubEvent<CameraManagementDialogEvent>>().Subscribe(_ => closed = true);
            CameraManagementDialogViewModel dialog = null!;
            rig.OnUi(() =>
            {
                dialog = new CameraManagementDialogViewModel(rig.Store, rig.Events);
                dialog.OnDialogOpened(new DialogParameters());
            });

            // the program keys cameras by host name, so the second stand-in is named by another one
            foreach (var (name, host, server) in new[] { ("B camera", "127.0.0.1", rig.Servers[0]), ("C camera", "localhost", rig.Servers[1]) })
            {
                rig.OnUi(() =>
                {
                    (dialog.CameraName, dialog.IPv4Address, dialog.UserName, dialog.Password, dialog.Port) = (name, host, User, Password, (uint)server.Port);
                    dialog.OnConnectButtonClicked.Execute();
                });
                WaitUntil(() => dialog.Cameras.Any(c => c.CameraName == name));
            }

            rig.OnUi(() => dialog.OnSortChanged.Execute(new ListSortInfomation { SortPath = nameof(ObservableCamera.CameraName), SortDirection = System.ComponentModel.ListSortDirection.Descending }));
            Assert.Equal(new[] { "C camera", "B camera" }, dialog.Cameras.Select(c => c.CameraName));

            rig.OnUi(() => dialog.SelectedCamera = dialog.Cameras.Single(c => c.CameraName == "B camera"));
            Assert.Equal((rig.Servers[0].Port, User, "127.0.0.1"), ((int)dialog.Port, dialog.UserName, dialog.IPv4Address));
            rig.OnUi(() =>
            {
                dialog.CameraName = "D camera";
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
                var window = new ControlSettingWindowViewModel(rig.Store, rig.Events, null, null);
                window.OnDialogOpened(new DialogParameters());
                var keys = new KeyAssignmentViewModel(rig.Store, rig.Events);
                Assert.True(rig.App.IsControlSettingWindowOpening.Entity);

                Press(keys.Assignments.Single(a => a.Function == ControllerFunction.ZoomTele), "X", "Control");
                window.IsButtonPanDirectionForward = false;
                window.IsJoystickZoomDirectionForward = false;
                window.SelectedDeviceType = JoystickKeyAssignmentDeviceType.Type2;
                window.IsButtonCustom = true;
                window.IsButtonCameraControl = true;

                Assert.Equal("X+Control", KeyText(rig.App, ControllerFunction.ZoomTele));
                Assert.Equal((false, false), (rig.App.IsButtonPanDirectionForward.Entity, rig.App.IsJoystickZoomDirectionForward.Entity));
                Assert.Equal((JoystickKeyAssignmentDeviceType.Type2, true, true), (window.SelectedDeviceType, window.IsButtonCustom, window.IsButtonCameraControl));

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
            var path = Path.Combine(TemporaryApplicationData.Root, $"export-{Guid.NewGuid():N}.json");
            rig.OnUi(() =>
            {
                rig.Store.Dispatch(new ButtonTiltDirectionChangedAction { IsDirectionForward = false });
                var export = new ExportDialogViewModel(rig.Store);
                IDialogResult? exportResult = null;
                export.RequestClose += r => exportResult = r;
                export.OnDialogOpened(new DialogParameters { { "DoesExportCameraList", false }, { "DoesExportUserConfig", true }, { "DoesExportApplicationConfig", false } });
                Assert.Equal((false, true, true, true, false),
                    (export.DoesSaveCameraList, export.DoesSaveKeyAssignment, export.DoesSaveJoystickKeyAssignment, export.DoesSavePTDirection, export.DoesSaveApplicationConfig));

                export.FilePath = path;
                export.OnExportButtonClicked.Execute();
                Assert.Equal(ButtonResult.OK, exportResult!.Result);

                // the menu's import (UserAreaViewModel) loads the chosen file, then opens the import dialog
                rig.Store.Dispatch(new ButtonTiltDirectionChangedAction { IsDirectionForward = true });
                rig.Store.Dispatch(new ImportFileSelectedAction { SelectedFilePath = path });
                var import = new ImportDialogViewModel(rig.Store);
                import.OnDialogOpened(new DialogParameters());
                Assert.Equal((false, true, true, true, false),
                    (import.DoesImportCameraList, import.DoesImportKeyAssignment, import.DoesImportJoystickKeyAssignment, import.DoesImportPTDirection, import.DoesImportApplicationConfig));

                import.DoesImportKeyAssignment = false;
                import.OnImportButtonClicked.Execute();
            });

            Assert.False(rig.App.IsButtonTiltDirectionForward.Entity);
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
                dialog.OnDialogOpened(new DialogParameters());
            });
            Assert.Equal(rig.Mac(0), dialog.TargetCamera!.MacAddress);
            Assert.True(rig.App.IsTraceConfigDialogOpening.Entity);
            Assert.Equal(new[] { rig.Mac(0) }, rig.App.GroupList.Entity.Single().GroupCameraList.Where(g => g.DoesControl).Select(g => g.MacAddress));
            ObservableTrace Second() => dialog.Traces.Single(t => t.Number == 2);

            rig.OnUi(() =>
            {
                dialog.SelectedTrace = Second();
                dialog.OnStartRecordButtonClicked.Execute();
            });
            WaitUntil(() => dialog.TraceState == TraceState.Recording);
            rig.OnUi(() => dialog.OnStopRecordButtonClicked.Execute());
            WaitUntil(() => Second().IsRecord);

            rig.OnUi(() => Second().Name = "Sweep back");
            WaitUntil(() => rig.Servers[0].Get("t.2.name.utf8") == "Sweep back");

            rig.OnUi(() =>
            {
                dialog.SelectedTrace = Second();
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
            WaitUntil(() => !Second().IsRecord);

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
                dialog.OnSelectionChanged.Execute(dialog.Cameras.ToList());
                dialog.OnSaveButtonClicked.Execute();
            });

            WaitUntil(() => dialog.ResultList.Count == 1);
            Assert.Equal($"camera: {Resources.saveSuccess}", dialog.ResultList.Single());
            Assert.Contains(rig.Servers[0].Requests, r => r.Contains("s.action=save"));
        }
    }
}
