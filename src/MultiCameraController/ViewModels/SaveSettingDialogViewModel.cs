/*
 * Runs the save-settings dialog. On opening it lists cameras whose information reports save
 * support and subscribes to information changes. The save button remembers which cameras were
 * asked and dispatches one action for all of them. Each later state change turns newly reported
 * results for those cameras into "name: success/failure" lines. Closing disposes the subscription,
 * so OnDialogOpened must have run first.
 */
using System.Collections;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// 設定保存ダイアログ(選んだカメラに今の設定を保存させ、その結果を出す)
    /// </summary>
    public class SaveSettingDialogViewModel : BindableBase, IDialogAware
    {
        private readonly IStore<State> _store;
        private List<Camera> _cameras = new List<Camera>();
        private List<string> _selectedMacAddresses = new List<string>();
        /// <summary>
        /// The cameras of the most recent save request; results from any other camera are ignored.
        /// </summary>
        private List<string> _savedMacAddresses = new List<string>();
        /// <summary>
        /// Keyed by MAC address, so a camera that reports again replaces its own line instead of
        /// adding a second one.
        /// </summary>
        private readonly Dictionary<string, string> _results = new Dictionary<string, string>();
        private ObservableCollection<string> _resultList = new ObservableCollection<string>();
        private DelegateCommand<IList>? _onSelectionChanged;
        private DelegateCommand? _onSaveButtonClicked;
        private DelegateCommand? _onCloseButtonClicked;
        private IDisposable? _unsubscriber;

        public SaveSettingDialogViewModel(IStore<State> store)
        {
            _store = store;
        }

        public event Action<IDialogResult> RequestClose;

        public string Title => Properties.Resources.saveSettingTitle;

        /// <summary>
        /// 設定を保存できるカメラ
        /// </summary>
        public List<Camera> Cameras
        {
            get => _cameras;
            set => SetProperty(ref _cameras, value);
        }

        /// <summary>
        /// 選んだカメラのMACアドレス
        /// </summary>
        public List<string> SelectedMacAddresses
        {
            get => _selectedMacAddresses;
            set => SetProperty(ref _selectedMacAddresses, value);
        }

        /// <summary>
        /// 保存の結果(カメラ名: 成功/失敗)
        /// </summary>
        public ObservableCollection<string> ResultList
        {
            get => _resultList;
            set => SetProperty(ref _resultList, value);
        }

        /// <summary>
        /// 一覧で選んだカメラ(ListSelectionBehavior)
        /// </summary>
        public DelegateCommand<IList> OnSelectionChanged =>
            _onSelectionChanged ?? (_onSelectionChanged = new DelegateCommand<IList>(list =>
                SelectedMacAddresses = list.Cast<Camera>().Select(c => c.MacAddress).ToList()));

        /// <summary>
        /// 選んだカメラに設定を保存させる(1台以上選んでいるとき)
        /// </summary>
        public DelegateCommand OnSaveButtonClicked =>
            _onSaveButtonClicked ?? (_onSaveButtonClicked = new DelegateCommand(() =>
                {
                    // Keeps the same list reference; OnSelectionChanged builds a new list on each
                    // selection change, so later selections do not alter this one.
                    _savedMacAddresses = SelectedMacAddresses;
                    _results.Clear();
                    // Both the stored results and the shown list are cleared before dispatching,
                    // so results of an earlier save do not mix with this one.
                    ResultList = new ObservableCollection<string>();
                    _store.Dispatch(new SaveSettingSaveButtonClickedAction { MacAddressList = SelectedMacAddresses });
                },
                () => SelectedMacAddresses.Count > 0)
                .ObservesProperty(() => SelectedMacAddresses));

        /// <summary>
        /// Closes with a DialogResult created without arguments.
        /// </summary>
        public DelegateCommand OnCloseButtonClicked =>
            _onCloseButtonClicked ?? (_onCloseButtonClicked = new DelegateCommand(() => RequestClose?.Invoke(new DialogResult())));

        public bool CanCloseDialog() => true;

        /// <summary>
        /// 設定の保存ができるカメラを一覧にする
        /// </summary>
        public void OnDialogOpened(IDialogParameters parameters)
        {
            var state = _store.GetState();
            // A camera is left out if it has no entry in the information table, or if its save
            // flag is false.
            Cameras = state.ApplicationState.CameraList.Entity
                .Where(c => state.InformationState.CameraInformationTable.TryGetValue(c.MacAddress, out var info) && info.CanUseSaveSetting.Entity)
                .ToList();
            // The subscriber receives the whole State, but the anonymous key makes it fire only
            // when InformationState differs.
            _unsubscriber = _store
                .DistinctUntilChanged(state => new { state.InformationState })
                .Subscribe(StateChanged);
        }

        public void OnDialogClosed()
        {
            // Ends the subscription made in OnDialogOpened; results that arrive after closing are
            // not handled.
            _unsubscriber.Dispose();
        }

        /// <summary>
        /// 保存させたカメラの結果が届いたら結果を出す
        /// </summary>
        private void StateChanged(State state)
        {
            // A camera counts only if it was in the last request, has information, has its result
            // marked changed in this state, and that result is not None.
            var received = state.ApplicationState.CameraList.Entity
                .Where(c => _savedMacAddresses.Contains(c.MacAddress)
                    && state.InformationState.CameraInformationTable.TryGetValue(c.MacAddress, out var info)
                    && info.CurrentResultSave.IsChanged
                    && info.CurrentResultSave.Entity != ResultSave.None)
                .ToList();

            foreach (var camera in received)
            {
                var result = state.InformationState.CameraInformationTable[camera.MacAddress].CurrentResultSave.Entity;
                // Any result other than Success is shown as a failure.
                _results[camera.MacAddress] = $"{camera.CameraName}: {(result == ResultSave.Success ? Properties.Resources.saveSuccess : Properties.Resources.saveFailure)}";
            }

            // The shown list is replaced only when something new arrived, which avoids rebinding
            // on unrelated changes.
            if (received.Count > 0)
            {
                ResultList = new ObservableCollection<string>(_results.Values);
            }
        }
    }
}
