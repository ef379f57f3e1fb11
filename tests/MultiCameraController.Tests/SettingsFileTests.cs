/*
 * Checks that settings survive a restart, and checks export, import and key assignment, by driving
 * stores built with StoreFactory and the real FileIO. A module initializer points the local
 * application-data folder at a fresh temporary tree before anything touches FileIO. The test
 * constructor then deletes the three settings files, so each test begins with no saved settings.
 * StartedStore builds a store and dispatches MainWindowLoadedAction, which the assertions treat as
 * the point where saved settings are restored. Persistence is checked by dispatching the saving
 * action on one store, starting a second store and reading its state.
 */
using System.Runtime.CompilerServices;
using MultiCameraController.Actions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using Redux;
using Xunit;

namespace MultiCameraController.Tests
{
    /// <summary>
    /// Points the local application-data folder, where FileIO keeps the settings, at a temporary directory
    /// before any test reaches FileIO (on Linux .NET reads it from XDG_DATA_HOME, which must exist).
    /// </summary>
    internal static class TemporaryApplicationData
    {
        /// <summary>
        /// Each test run gets its own root because a Guid in "N" format (32 hex digits, no hyphens)
        /// is added to the name, so runs that overlap do not share files.
        /// </summary>
        internal static string Root { get; } = Path.Combine(Path.GetTempPath(), "MultiCameraController.Tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// A module initializer runs once when the assembly loads, which is before any test class
        /// or FileIO member is used.
        /// </summary>
        [ModuleInitializer]
        internal static void PointAtTemporaryDirectory()
        {
            Directory.CreateDirectory(Path.Combine(Root, "share"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "share"));
            // The delete is recursive, so the settings files and every export file written under
            // Root go with the folder when the process exits.
            AppDomain.CurrentDomain.ProcessExit += (_, _) => Directory.Delete(Root, true);
        }
    }

    /// <summary>
    /// Disabling parallelization keeps this collection from running alongside others;
    /// SettingsFileTests and StartTests both join it because they delete and write the same
    /// settings files.
    /// </summary>
    [CollectionDefinition(nameof(SettingsFileTests), DisableParallelization = true)]
    public class SettingsFileCollection
    {
    }

    /// <summary>
    /// Saving and restoring the settings, export, import and key assignment, through the store as StoreFactory composes it.
    /// </summary>
    [Collection(nameof(SettingsFileTests))]
    public class SettingsFileTests
    {
        /// <summary>The folder as FileIO names it.</summary>
        private static readonly string SettingsFolder =
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Lumora\CameraMatching\";

        /// <summary>
        /// xUnit makes a new instance for every test, so each test gets its own export file name
        /// under Root, and a file that a test never writes does not exist.
        /// </summary>
        private readonly string _exportPath = Path.Combine(TemporaryApplicationData.Root, $"export-{Guid.NewGuid():N}.json");

        public SettingsFileTests()
        {
            // Clearing these three files lets WithoutFilesTheStartRestoresTheDefaults see a first
            // start, and keeps files written by an earlier test from leaking into the next one.
            foreach (var name in new[] { "CameraList.json", "ApplicationConfig.json", "UserConfig.json" })
            {
                File.Delete(SettingsFolder + name);
            }
        }

        /// <summary>
        /// WPF's Key and ModifierKeys are there only at run time here (the WindowsBase stand-in), so the tests name keys by their text.
        /// </summary>
        private static FunctionKeyAssignment KeyAssignment(ControllerFunction function, string key, string modifierKeys)
        {
            // The key and modifier enum types are read from the second and third constructor
            // parameters, and Enum.Parse turns text into values; for example ("X", "Control")
            // gives the X key with Control. Single throws if the type ever has more than one
            // constructor.
            var parameters = typeof(FunctionKeyAssignment).GetConstructors().Single().GetParameters();
            return (FunctionKeyAssignment)Activator.CreateInstance(
                typeof(FunctionKeyAssignment), function, Enum.Parse(parameters[1].ParameterType, key), Enum.Parse(parameters[2].ParameterType, modifierKeys));
        }

        /// <summary>
        /// Both properties are read through dynamic at run time and formatted by name, so an
        /// assignment of X with Control gives "X+Control".
        /// </summary>
        private static string KeyText(object assignment) => $"{((dynamic)assignment).Key}+{((dynamic)assignment).ModifierKeys}";

        /// <summary>
        /// Single throws unless the state holds exactly one assignment for the function.
        /// </summary>
        private static string KeyText(ApplicationState state, ControllerFunction function) =>
            KeyText(state.FunctionKeyAssignmentList.Entity.Single(a => a.Function == function));

        private static IStore<State> StartedStore()
        {
            // The first factory argument is null, and the real FileIO, camera protocol factory and
            // process runner are passed in, so settings go to disk.
            var store = new StoreFactory(null, FileIO.Instance, CameraProtocolFactory.Instance, ExecuteProcess.Instance).CreateStore();
            store.Dispatch(new MainWindowLoadedAction());
            return store;
        }

        [Fact]
        public void WhatTheMainWindowSavesOnClosingIsRestoredOnTheNextStart()
        {
            // GroupId 2 and UserConfigId 5 are written before the first start, so asserting them
            // after the restart shows they were loaded and then written back on closing.
            FileIO.Instance.SaveApplicationConfigToJson(new ApplicationConfig { GroupId = 2, UserConfigId = 5 });
            var first = StartedStore();
            first.Dispatch(new LayoutChangedAction { DisplayType = ImageDisplayType.D3x3 });
            first.Dispatch(new FullScreenModeClickedAction { IsFullScreen = true });
            first.Dispatch(new ButtonTiltDirectionChangedAction { IsDirectionForward = false });
            first.Dispatch(new KeyAssignmentChangedAction { Assignment = KeyAssignment(ControllerFunction.ZoomTele, "X", "Control") });
            // Closing is the step that saves; the changes dispatched above reach the second store
            // only through the files it writes.
            first.Dispatch(new MainWindowClosingAction());

            // A new store only knows what it reads from disk, so each assertion below checks a
            // value that was saved.
            var state = StartedStore().GetState().ApplicationState;

            Assert.Equal(ImageDisplayType.D3x3, state.DisplayType.Entity);
            Assert.True(state.IsFullScreen.Entity);
            Assert.Equal(2, state.GroupId.Entity);
            Assert.Equal(5, state.UserConfigId.Entity);
            Assert.False(state.IsButtonTiltDirectionForward.Entity);
            Assert.Equal("X+Control", KeyText(state, ControllerFunction.ZoomTele));
        }

        [Fact]
        public void WithoutFilesTheStartRestoresTheDefaults()
        {
            var state = StartedStore().GetState().ApplicationState;

            // The deleted files still count as a restore, which is why IsUserProfileRestored is
            // true.
            Assert.True(state.IsUserProfileRestored.Entity);
            Assert.Empty(state.CameraList.Entity);
            var group = Assert.Single(state.GroupList.Entity);
            Assert.Equal((0, true), (group.GroupId, group.IsSelected));
            Assert.Equal(ImageDisplayType.D2x2, state.DisplayType.Entity);
            // The sequences are compared in order as (function, key text) pairs, so both the
            // defaults and their ordering must match.
            Assert.Equal(
                FunctionKeyAssignment.CreateDefalutAssignments().Select(a => (a.Function, KeyText(a))),
                state.FunctionKeyAssignmentList.Entity.Select(a => (a.Function, KeyText(a))));
        }

        [Fact]
        public void ExportWritesTheChosenPartsOfTheState()
        {
            var store = StartedStore();
            // PanLeft is moved to Z with no modifier, so the exported file must carry a value that
            // differs from the default.
            store.Dispatch(new KeyAssignmentChangedAction { Assignment = KeyAssignment(ControllerFunction.PanLeft, "Z", "None") });

            // Only DoesSaveKeyAssignment is set, so only the key assignment part should be flagged
            // in the file.
            store.Dispatch(new ExportButtonClickedAction { FilePath = _exportPath, DoesSaveKeyAssignment = true });

            // IsChanged on DoesExportSuccess is the success signal; the failing export test below
            // expects it to stay false.
            Assert.True(store.GetState().ApplicationState.DoesExportSuccess.IsChanged);
            var exported = FileIO.Instance.LoadImportFileFromJson(_exportPath);
            Assert.True(exported.ExistKeyAssignment);
            Assert.False(exported.ExistCameraList || exported.ExistApplicationConfig || exported.ExistJoystickKeyAssignment);
            Assert.Equal("Z+None", KeyText(exported.UserConfig.KeyAssignment.Single(k => k.Function == ControllerFunction.PanLeft)));
        }

        [Fact]
        public void ImportLoadsTheFileAndTheConfirmedPartsReplaceTheState()
        {
            // The enum names are written in lower case and the test expects them to be read as
            // TiltUp, Tab and None. The file also flags an application config with d1x1.
            File.WriteAllText(_exportPath, """
                {"ExistUserConfig":true,"UserConfig":{"KeyAssignment":[{"Function":"tiltUp","Key":"tab","ModifierKeys":"none"}]},
                 "ExistApplicationConfig":true,"ApplicationConfig":{"DisplayType":"d1x1"}}
                """);
            var store = StartedStore();

            store.Dispatch(new ImportFileSelectedAction { SelectedFilePath = _exportPath });
            Assert.Equal(ImportStatus.Loaded, store.GetState().ApplicationState.ImportConfig.Entity.Status);

            // Only the key assignment is confirmed, so the display type in the file must not be
            // applied; the state keeps the default D2x2.
            store.Dispatch(new ImportConfigReadyAction { DoesImportKeyAssignment = true });

            var state = store.GetState().ApplicationState;
            Assert.Equal(ImportStatus.Done, state.ImportConfig.Entity.Status);
            Assert.Equal("Tab+None", KeyText(state, ControllerFunction.TiltUp));
            Assert.Equal(ImageDisplayType.D2x2, state.DisplayType.Entity);
        }

        [Fact]
        public void KeyAndJoystickAssignmentsChangedInTheSettingWindowPersist()
        {
            var first = StartedStore();
            first.Dispatch(new KeyAssignmentChangedAction { Assignment = KeyAssignment(ControllerFunction.PanRight, "NumPad6", "Shift") });
            first.Dispatch(new JoystickKeyAssignmentDeviceTypeChangedAction { SelectedDeviceType = JoystickKeyAssignmentDeviceType.Type2, IsCustom = true, JoystickKeyAssignmentList = [] });
            first.Dispatch(new ControlSetingWindowClosedAction());

            var state = StartedStore().GetState().ApplicationState;

            Assert.Equal("NumPad6+Shift", KeyText(state, ControllerFunction.PanRight));
            Assert.Equal(JoystickKeyAssignmentDeviceType.Type2, state.JoystickKeyAssignmentSelectedDeviceType.Entity);
            Assert.True(state.JoystickKeyAssignmentIsButtonCustom.Entity);
        }

        /// <summary>
        /// Each input either is not JSON, flags no part, or flags one part holding a value the
        /// import must reject, so no valid part is left to load.
        /// </summary>
        [Theory]
        [InlineData("not json")]
        [InlineData("{}")]
        [InlineData("""{"ExistUserConfig":true,"UserConfig":{"KeyAssignment":[{"Function":9999}]}}""")]
        [InlineData("""{"ExistUserConfig":true,"UserConfig":{"JoystickKeyAssignmentSelectedDeviceType":9}}""")]
        [InlineData("""{"ExistUserConfig":true,"UserConfig":{"JoystickKeyAssignment":[{"Function":0}]}}""")]
        [InlineData("""{"ExistUserConfig":true,"UserConfig":{"JoystickKeyAssignmentCustomList":[{"DeviceType":9}]}}""")]
        [InlineData("""{"ExistApplicationConfig":true,"ApplicationConfig":{"DisplayType":99}}""")]
        [InlineData("""{"ExistCameraList":true,"CameraList":{"Cameras":[{"Protocol":7}]}}""")]
        public void AnImportFileThatIsBrokenOrHasNothingValidGivesTheLoadFailureMessage(string content)
        {
            File.WriteAllText(_exportPath, content);
            var store = StartedStore();

            store.Dispatch(new ImportFileSelectedAction { SelectedFilePath = _exportPath });

            var state = store.GetState().ApplicationState;
            Assert.Equal((MessageType.Error, Resources.err_failedLoadFile), (state.Message.Entity.MessageType, state.Message.Entity.Sentence));
            // A failed load must not move the import to Loaded, so a later ImportConfigReadyAction
            // has nothing to apply.
            Assert.NotEqual(ImportStatus.Loaded, state.ImportConfig.Entity.Status);
        }

        [Fact]
        public void AnImportFileThatIsNotThereGivesTheLoadFailureMessage()
        {
            var store = StartedStore();

            // Nothing was written to this instance's export path, so the selected file does not
            // exist.
            store.Dispatch(new ImportFileSelectedAction { SelectedFilePath = _exportPath });

            Assert.Equal(Resources.err_failedLoadFile, store.GetState().ApplicationState.Message.Entity.Sentence);
        }

        [Fact]
        public void AnExportToAPlaceThatCannotBeWrittenGivesTheSaveFailureMessage()
        {
            // A file is placed where the export's parent folder would be, so writing export.json
            // under it must fail.
            File.WriteAllText(_exportPath, string.Empty);
            var store = StartedStore();

            store.Dispatch(new ExportButtonClickedAction { FilePath = Path.Combine(_exportPath, "export.json"), DoesSaveKeyAssignment = true });

            Assert.Equal(Resources.err_failedSaveFile, store.GetState().ApplicationState.Message.Entity.Sentence);
            Assert.False(store.GetState().ApplicationState.DoesExportSuccess.IsChanged);
        }
    }
}
