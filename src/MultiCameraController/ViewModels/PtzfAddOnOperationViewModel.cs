/*
 * Mirrors one flag from the Redux store, whether the add-on PTZF panel is open, and sends open and
 * close requests back as actions.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// アドオン欄のパン・チルト・ズーム・フォーカスの操作パネルの開閉(中身はCameraOperationPTZF)のViewModel
    /// </summary>
    public class PtzfAddOnOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        private bool _isVisible;

        public PtzfAddOnOperationViewModel(IStore<State> store)
        {
            _store = store;

            // Wrapping ApplicationState lets DistinctUntilChanged fire only when that state
            // changes. The field is then set directly, which avoids the dispatching setter.
            store.Select(s => new { s.ApplicationState }).DistinctUntilChanged()
                 .Subscribe(_ => SetProperty(ref _isVisible, _store.GetState().ApplicationState.CameraOperationVisibility.Entity.IsAddonPtzfOperationVisible, nameof(IsVisible)));
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            // Only dispatches; the shown value follows once the store reports it.
            set => _store.Dispatch(new PtzfAddOnOperationVisibilityChangedAction { IsVisible = value });
        }
    }
}
