/*
 * Backs the import dialog, where the user picks which sections of an already loaded settings file
 * to take in. The Exist* properties read the loaded file from the store on every access.
 * OnDialogOpened ticks each section the file contains. The import command dispatches two actions
 * in a fixed order and then closes the dialog with OK. Cancel closes with an empty result and
 * dispatches nothing.
 */
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// インポートダイアログ(読み込んだファイルにある設定から取り込むものを選ぶ)
    /// </summary>
    public class ImportDialogViewModel : BindableBase, IDialogAware
    {
        /// <summary>
        /// Store that holds the loaded file; this class only reads it and dispatches actions to it.
        /// </summary>
        private readonly IStore<State> _store;
        /// <summary>
        /// Checkbox states, one per section; they start false until OnDialogOpened copies the
        /// Exist* values into them.
        /// </summary>
        private bool _doesImportCameraList;
        private bool _doesImportKeyAssignment;
        private bool _doesImportJoystickKeyAssignment;
        private bool _doesImportPTDirection;
        private bool _doesImportApplicationConfig;
        /// <summary>
        /// Commands are created on first access and cached. The import command is enabled only
        /// while at least one checkbox is ticked, and ObservesProperty re-checks that after each
        /// checkbox change.
        /// </summary>
        private DelegateCommand? _onImportButtonClicked;
        private DelegateCommand? _onCancelButtonClicked;

        public ImportDialogViewModel(IStore<State> store)
        {
            _store = store;
        }

        /// <summary>
        /// Raised by the commands to ask the dialog service to close; the null check covers the
        /// case where nothing has subscribed.
        /// </summary>
        public event Action<IDialogResult> RequestClose;

        public string Title => Properties.Resources.import;

        /// <summary>
        /// 読み込んだファイル
        /// </summary>
        private ImportConfig Loaded => _store.GetState().ApplicationState.ImportConfig.Entity;

        /// <summary>
        /// These Exist* values raise no PropertyChanged, so the view sees them as they are when it
        /// reads them.
        /// </summary>
        public bool ExistCameraList => Loaded.ExistCameraList;

        public bool ExistKeyAssignment => Loaded.ExistKeyAssignment;

        public bool ExistJoystickKeyAssignment => Loaded.ExistJoystickKeyAssignment;

        public bool ExistPTDirection => Loaded.ExistPTDirection;

        public bool ExistApplicationConfig => Loaded.ExistApplicationConfig;

        public bool DoesImportCameraList
        {
            get => _doesImportCameraList;
            set => SetProperty(ref _doesImportCameraList, value);
        }

        public bool DoesImportKeyAssignment
        {
            get => _doesImportKeyAssignment;
            set => SetProperty(ref _doesImportKeyAssignment, value);
        }

        public bool DoesImportJoystickKeyAssignment
        {
            get => _doesImportJoystickKeyAssignment;
            set => SetProperty(ref _doesImportJoystickKeyAssignment, value);
        }

        public bool DoesImportPTDirection
        {
            get => _doesImportPTDirection;
            set => SetProperty(ref _doesImportPTDirection, value);
        }

        public bool DoesImportApplicationConfig
        {
            get => _doesImportApplicationConfig;
            set => SetProperty(ref _doesImportApplicationConfig, value);
        }

        /// <summary>
        /// 選んだ設定を取り込む(カメラリストを取り込むときは今のカメラリストを空にしてから)
        /// </summary>
        public DelegateCommand OnImportButtonClicked =>
            _onImportButtonClicked ?? (_onImportButtonClicked = new DelegateCommand(() =>
                {
                    // ImportButtonClickedAction carries only the camera-list choice and is
                    // dispatched before the full selection. Whatever it triggers, which per the
                    // summary is emptying the current camera list, therefore happens before
                    // ImportConfigReadyAction applies the selection.
                    _store.Dispatch(new ImportButtonClickedAction { DoesImportCameraList = DoesImportCameraList });
                    _store.Dispatch(new ImportConfigReadyAction
                    {
                        DoesImportCameraList = DoesImportCameraList,
                        DoesImportKeyAssignment = DoesImportKeyAssignment,
                        DoesImportJoystickKeyAssignment = DoesImportJoystickKeyAssignment,
                        DoesImportPTDirection = DoesImportPTDirection,
                        DoesImportApplicationConfig = DoesImportApplicationConfig,
                    });
                    // The dialog closes with OK only after both dispatches have returned.
                    RequestClose?.Invoke(new DialogResult(ButtonResult.OK));
                },
                () => DoesImportCameraList || DoesImportKeyAssignment || DoesImportJoystickKeyAssignment || DoesImportPTDirection || DoesImportApplicationConfig)
                .ObservesProperty(() => DoesImportCameraList)
                .ObservesProperty(() => DoesImportKeyAssignment)
                .ObservesProperty(() => DoesImportJoystickKeyAssignment)
                .ObservesProperty(() => DoesImportPTDirection)
                .ObservesProperty(() => DoesImportApplicationConfig));

        /// <summary>
        /// Cancel returns a result with no button value and leaves the store untouched.
        /// </summary>
        public DelegateCommand OnCancelButtonClicked =>
            _onCancelButtonClicked ?? (_onCancelButtonClicked = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult())));

        /// <summary>
        /// Closing is never blocked.
        /// </summary>
        public bool CanCloseDialog() => true;

        /// <summary>
        /// ファイルにある設定を最初から選んでおく
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            // Tick exactly the sections the file has; the parameters are not used. Each assignment
            // re-evaluates the import command. For example, a file holding only a camera list and
            // a key assignment opens with those two boxes ticked and the command enabled.
            DoesImportCameraList = ExistCameraList;
            DoesImportKeyAssignment = ExistKeyAssignment;
            DoesImportJoystickKeyAssignment = ExistJoystickKeyAssignment;
            DoesImportPTDirection = ExistPTDirection;
            DoesImportApplicationConfig = ExistApplicationConfig;
        }

        /// <summary>
        /// Nothing is released or reset on close.
        /// </summary>
        public void OnDialogClosed()
        {
        }
    }
}
