/*
 * Backs the wiper panel by copying two values from the Redux store: whether the panel is open and
 * whether a wiper can be used. The copy is refreshed whenever the application or information state
 * changes. The panel's open setter and the wiper button only dispatch actions, so the store
 * decides what is shown.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// その他の機能(ワイパー)の操作パネルのViewModel
    /// </summary>
    public class OtherFunctionOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        private bool _isVisible;
        private bool _canUseWiper;

        public OtherFunctionOperationViewModel(IStore<State> store)
        {
            _store = store;

            // ObservesProperty re-evaluates CanExecute each time CanUseWiper raises a change, so
            // the button enables as soon as StateChanged finds a camera with a wiper.
            OnWiperClicked = new DelegateCommand(() => _store.Dispatch(new WiperExecutedAction()), () => CanUseWiper)
                .ObservesProperty(() => CanUseWiper);

            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            // The value is not stored here; _isVisible changes only when StateChanged reads the
            // new visibility back from the store.
            set => _store.Dispatch(new OtherFunctionOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// ワイパーを使えるか(操作対象のカメラのいずれかがワイパーを持つ)
        /// </summary>
        public bool CanUseWiper
        {
            get => _canUseWiper;
            private set => SetProperty(ref _canUseWiper, value);
        }

        /// <summary>
        /// ワイパーのボタンを押した時
        /// </summary>
        public DelegateCommand OnWiperClicked { get; }

        private void StateChanged()
        {
            var state = _store.GetState();
            // Writes the field directly with the property name, so mirroring the store does not go
            // through the dispatching setter.
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsOtherFunctionOperationVisible, nameof(IsVisible));

            var controlled = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .Where(c => c.DoesControl).Select(c => c.MacAddress).ToList() ?? new List<string>();
            // True when at least one controlled camera of the selected group has information that
            // reports a wiper. With no selected group the list is empty, so the result is false.
            CanUseWiper = state.InformationState.CameraInformationTable.Any(i => controlled.Contains(i.Key) && i.Value.CanUseWiper.Entity);
        }
    }
}
