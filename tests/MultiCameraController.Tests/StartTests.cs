/*
 * Builds the store and the shell's view models on a UI-thread context in the order the App and the
 * main window XAML create them, then runs the window's Loaded command. The saved application
 * config asks for full screen and a 3x3 layout, and the test checks that this first load reaches
 * the shell and changes the tile list height. The test thread waits on an event with a timeout,
 * and any exception from the posted work is kept and asserted there.
 */
using MultiCameraController.Interactions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;
using Prism.Services.Dialogs;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// 起動: App とメインウィンドウの XAML が作る順に、初期状態のストアから ViewModel を UI スレッドで作る
    /// </summary>
    [Collection(nameof(SettingsFileTests))]
    public class StartTests
    {
        /// <summary>
        /// Throwing with the dialog name makes any dialog opened during startup fail the test
        /// through the captured exception.
        /// </summary>
        private sealed class NoDialogService : IDialogService
        {
            public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback) => throw new InvalidOperationException(name);

            public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback) => throw new InvalidOperationException(name);
        }

        private sealed class NoFileDialog : ICommonFileDialogService
        {
            /// <summary>
            /// Returning false is the cancelled result of a file dialog.
            /// </summary>
            public bool ShowDialog(OpenFileDialogSettings settings) => false;
        }

        [Fact]
        public void TheShellsViewModelsAreMadeFromTheInitialStateAndTheFirstLoadReachesThem()
        {
            // The settings files are cleared as in SettingsFileTests; sharing its collection keeps
            // the two classes from touching this folder at the same time.
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Lumora\CameraMatching\";
            foreach (var name in new[] { "CameraList.json", "ApplicationConfig.json", "UserConfig.json" })
            {
                File.Delete(folder + name);
            }
            // Non-default values (full screen, D3x3) are saved so the load has something visible
            // to deliver to the view models.
            FileIO.Instance.SaveApplicationConfigToJson(new ApplicationConfig { IsFullScreen = true, DisplayType = ImageDisplayType.D3x3 });

            var ui = new UiThreadContext();
            using var done = new ManualResetEventSlim();
            Exception? error = null;
            MainWindowViewModel shell = null!;
            CameraImageListViewModel tiles = null!;
            // The tile list height is read after construction and before Loaded, so the final
            // assertion sees only the change the load causes.
            var heightBeforeLoad = 0.0;
            ui.Post(_ =>
            {
                try
                {
                    // App: IStore<State> は最初に求められた時(シェルの ViewModel)に UI スレッドで作られる
                    var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();
                    shell = new MainWindowViewModel(store);
                    _ = new UserAreaViewModel(store, new NoDialogService(), new NoFileDialog());
                    _ = new CameraListViewModel(store);
                    // CameraOperationArea の操作パネル(PtzfOperation と PtzfAddOnOperation は CameraOperationPTZF を含む)
                    _ = new PtzfOperationViewModel(store);
                    _ = new CameraOperationPTZFViewModel(store);
                    _ = new FocusOperationViewModel(store);
                    _ = new PresetOperationViewModel(store);
                    _ = new TraceOperationViewModel(store);
                    _ = new ExposureOperationViewModel(store);
                    _ = new ExposureDetailOperationViewModel(store);
                    _ = new WhiteBalanceOperationViewModel(store);
                    _ = new WhiteBalanceDetailOperationViewModel(store);
                    _ = new ImageDetailOperationViewModel(store);
                    _ = new CustomPictureOperationViewModel(store);
                    _ = new CropOperationViewModel(store);
                    _ = new MediaRecordingOperationViewModel(store);
                    _ = new OSDMenuOperationViewModel(store);
                    _ = new AssignButtonOperationViewModel(store);
                    _ = new OtherFunctionOperationViewModel(store);
                    _ = new PtzfAddOnOperationViewModel(store);
                    // This is the second CameraOperationPTZF view model, for the instance inside
                    // PtzfAddOnOperation.
                    _ = new CameraOperationPTZFViewModel(store);
                    _ = new CropAddOnOperationViewModel(store);
                    _ = new AutoTrackingOperationViewModel(store);
                    _ = new AutoLoopOperationViewModel(store);
                    tiles = new CameraImageListViewModel(store);
                    heightBeforeLoad = tiles.ListViewHeight;

                    // ウィンドウの Loaded
                    shell.LoadedCommand.Execute();
                }
                catch (Exception e)
                {
                    // The exception is kept and checked with Assert.Null on the test thread,
                    // because a failure inside the posted delegate is not reported there on its
                    // own.
                    error = e;
                }
                // The event is set after the try/catch, so the waiting thread is released whether
                // or not construction threw.
                done.Set();
            }, null);

            // Wait returns false if the posted work does not finish within 10 seconds, and the
            // test fails here instead of hanging.
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
            Assert.Null(error);
            Assert.True(shell.IsFullScreen);
            Assert.NotEqual(heightBeforeLoad, tiles.ListViewHeight);
        }
    }
}
