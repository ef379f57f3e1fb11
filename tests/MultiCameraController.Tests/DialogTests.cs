using System.Collections;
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

        /// <summary>The store as the start composes it, cameras (stand-ins) and the "all" group restored as on a start.</summary>
        private sealed class Rig : IDisposable
        {
            public IStore<State> Store { get; }
            public List<CameraServer> Servers { get; } = new();
            public EventAggregator Events { get; } = new();

            public Rig(params string[] macAddresses)
            {
                SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
                Store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();
                foreach (var mac in macAddresses)
                {
                    var server = new CameraServer(new CameraServerOptions { MacAddress = mac, User = User, Password = Password });
                    server.Start();
                    Servers.Add(server);
                }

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
                Store.Dispatch(new ConnectButtonClickedAction { CameraName = name, IPv4Address = "127.0.0.1", UserName = User, Password = Password, Port = (uint)Servers[camera].Port });
                WaitUntil(() => App.CameraList.Entity.Any(c => c.MacAddress == Mac(camera)));
                CameraProtocolFactory.Instance.GetCameraProtocol(Mac(camera)).OpenSession().Wait();
                Store.Dispatch(new CameraAddedAction { MacAddress = Mac(camera), CameraName = name });
                Store.Dispatch(new ThumbnailUpdatedAction { MacAddress = Mac(camera) });
                WaitUntil(() => Info(camera).TraceList.Entity.Trace.Count > 0 && Info(camera).CanUseSaveSetting.Entity);
            }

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
            _ = new CameraListViewModel(rig.Store);
            var closed = false;
            rig.Events.GetEvent<PubSubEvent<CameraManagementDialogEvent>>().Subscribe(_ => closed = true);
            var dialog = new CameraManagementDialogViewModel(rig.Store, rig.Events);
            dialog.OnDialogOpened(new DialogParameters());

            // the program keys cameras by host name, so the second stand-in is named by another one
            foreach (var (name, host, server) in new[] { ("B camera", "127.0.0.1", rig.Servers[0]), ("C camera", "localhost", rig.Servers[1]) })
            {
                (dialog.CameraName, dialog.IPv4Address, dialog.UserName, dialog.Password, dialog.Port) = (name, host, User, Password, (uint)server.Port);
                dialog.OnConnectButtonClicked.Execute();
                WaitUntil(() => dialog.Cameras.Any(c => c.CameraName == name));
            }

            dialog.OnSortChanged.Execute(new ListSortInfomation { SortPath = nameof(ObservableCamera.CameraName), SortDirection = System.ComponentModel.ListSortDirection.Descending });
            Assert.Equal(new[] { "C camera", "B camera" }, dialog.Cameras.Select(c => c.CameraName));

            dialog.SelectedCamera = dialog.Cameras.Single(c => c.CameraName == "B camera");
            Assert.Equal((rig.Servers[0].Port, User, "127.0.0.1"), ((int)dialog.Port, dialog.UserName, dialog.IPv4Address));
            dialog.CameraName = "D camera";
            dialog.OnEditButtonClicked.Execute();
            WaitUntil(() => dialog.Cameras.Any(c => c.CameraName == "D camera"));
            Assert.Equal(new[] { "D camera", "C camera" }, dialog.Cameras.Select(c => c.CameraName));
            Assert.Equal("D camera", dialog.SelectedCamera!.CameraName);

            dialog.OnDeleteButtonClicked.Execute();
            Assert.Equal(new[] { "C camera" }, dialog.Cameras.Select(c => c.CameraName));

            dialog.OnDialogClosed();
            Assert.True(closed);
            Assert.Equal(nameof(ObservableCamera.CameraName), FileIO.Instance.LoadApplicationConfigFromJson().CameraManagementListSort.SortPath);
            Assert.Equal(new[] { rig.Mac(1) }, FileIO.Instance.LoadCameraListFromJson().Cameras.Select(c => c.MacAddress));
        }
    }
}
