/*
 * Drives a Prism dialog that lists cameras found through a Redux discovery store. Opening the
 * dialog dispatches a find request if the store allows finding. Store change notifications then
 * update the re-search button state and rebuild the list, leaving out iOS devices and cameras
 * whose MAC address already appears in the application store's registered camera list. OK is
 * enabled only for a selected camera with one specific model name, and closing returns that
 * camera's IPv4 address under "SelectedItem". The constructor subscribes to StateChanged and
 * OnDialogClosed unsubscribes.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using CameraDiscoveryCore.Actions;
using CameraDiscoveryCore.Models.States;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Redux;

namespace MultiCameraController.ViewModels
{
    public class FindCameraDialogViewModel : BindableBase, IDialogAware
    {
        private readonly IStore<DiscoveryState> _discoveryStore;
        private readonly IStore<State> _store;
        private ObservableCollection<ObservableDiscoveredCamera> _cameraList = new ObservableCollection<ObservableDiscoveredCamera>();
        private DelegateCommand _onCancelButtonClicked;
        private DelegateCommand _onOkButtonClicked;
        private DelegateCommand _reSearchButtonClicked;
        private ObservableDiscoveredCamera _selectedCamera;
        private bool _canReSearchClick;

        public FindCameraDialogViewModel(IStore<DiscoveryState> discoveryStore, IStore<State> store)
        {
            _discoveryStore = discoveryStore;
            _store = store;
            // This subscription is paired with the removal in OnDialogClosed, and the handler runs
            // on every store change in between.
            _discoveryStore.StateChanged += DiscoveryStateChanged;
        }

        public event Action<IDialogResult> RequestClose;
        public ObservableDiscoveredCamera SelectedCamera
        {
            get => _selectedCamera;
            set => SetProperty(ref _selectedCamera, value);
        }

        public ObservableCollection<ObservableDiscoveredCamera> CameraList
        {
            get => _cameraList;
            set => SetProperty(ref _cameraList, value);
        }

        /// <summary>
        /// False while nothing is selected; the OK command re-evaluates this whenever
        /// SelectedCamera raises PropertyChanged.
        /// </summary>
        public bool CanOK => SelectedCamera != null && SelectedCamera.ModelName == "CR-N700";

        public bool CanReSearchClick
        {
            get => _canReSearchClick;
            set => SetProperty(ref _canReSearchClick, value);
        }

        public string Title => Properties.Resources.searchCamera;

        public DelegateCommand OnCancelButtonClicked =>
            _onCancelButtonClicked ?? (_onCancelButtonClicked = new DelegateCommand(() => { CloseDialog(false); }));

        public DelegateCommand OnOkButtonClicked =>
            _onOkButtonClicked ?? (_onOkButtonClicked =
                new DelegateCommand(() => { CloseDialog(true); }, () => CanOK).ObservesProperty(() => SelectedCamera));

        public DelegateCommand ReSearchButtonClicked =>
            _reSearchButtonClicked ?? (_reSearchButtonClicked =
                new DelegateCommand(() =>
                    {
                        DispatchFindCameraRequestAction();
                    }, () => CanReSearchClick)
                    .ObservesProperty(() => CanReSearchClick));

        public bool CanCloseDialog() => true;

        public void OnDialogClosed() => _discoveryStore.StateChanged -= DiscoveryStateChanged;

        public void OnDialogOpened(IDialogParameters parameters) => DispatchFindCameraRequestAction();

        private void DispatchFindCameraRequestAction()
        {
            var currentState = _discoveryStore.GetState();
            // A request is dispatched only when the store reports that finding is allowed;
            // otherwise both opening and re-search do nothing.
            if (currentState.CanFind.Entity)
            {
                var dispatchAction = new FindCameraRequestAction();
                _discoveryStore.Dispatch(dispatchAction);
            }
        }

        private void DiscoveryStateChanged()
        {
            var state = _discoveryStore.GetState();
            // Only parts flagged IsChanged are copied, so unrelated store changes leave the bound
            // properties untouched.
            if (state.CanFind.IsChanged)
            {
                CanReSearchClick = state.CanFind.Entity;
            }

            if (state.CameraInfoList.IsChanged)
            {
                // The whole collection is replaced rather than edited, so the setter raises
                // PropertyChanged for the list; SelectedCamera is not reset here.
                CameraList = ExtractCameraList();
            }
        }

        private ObservableCollection<ObservableDiscoveredCamera> ExtractCameraList()
        {
            var discoveryState = _discoveryStore.GetState();
            var registeredCamera = _store.GetState().ApplicationState.CameraList.Entity;

            var cameraList = discoveryState.CameraInfoList.Entity
                .Where(c => c.Device != Device.iOS)
                .Where(c => !registeredCamera.Any(r => ObservableDiscoveredCamera.ConvertMacAddressToDisplayFormat(r.MacAddress) == ObservableDiscoveredCamera.ConvertMacAddressToDisplayFormat(c.MacAddress)))
                .Select(c => new ObservableDiscoveredCamera(c));
            return new ObservableCollection<ObservableDiscoveredCamera>(cameraList.ToList());
        }

        private void CloseDialog(bool isOK)
        {
            // Cancel also sends the address of any selected camera; an empty string stands for no
            // selection, and the button result is either OK or None.
            var param = new DialogParameters { { "SelectedItem", SelectedCamera == null ? string.Empty : SelectedCamera.IPv4Address } };
            RequestClose?.Invoke(new DialogResult(isOK ? ButtonResult.OK : ButtonResult.None, param));
        }
    }
}
