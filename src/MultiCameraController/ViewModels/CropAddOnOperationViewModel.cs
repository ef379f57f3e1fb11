/*
 * Exposes whether the add-on crop panel is open, plus a nested CropOperationViewModel for its
 * controls that shares the same store. The open flag is mirrored from the store by a subscription
 * made in the constructor, and setting IsVisible only dispatches an action, so the field changes
 * once the store reports the new state.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// アドオン欄の切り出し枠の操作パネルのViewModel
    /// 開閉はアドオン欄の表示状態、中の操作は切り出し枠の操作パネルと同じ
    /// </summary>
    public class CropAddOnOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        private bool _isVisible;

        public CropAddOnOperationViewModel(IStore<State> store)
        {
            _store = store;
            Crop = new CropOperationViewModel(store);

            // The flag is read from GetState rather than from the emitted value, and SetProperty
            // raises IsVisible only when it actually differs.
            store.Select(s => new { s.ApplicationState }).DistinctUntilChanged()
                 .Subscribe(_ => SetProperty(ref _isVisible, _store.GetState().ApplicationState.CameraOperationVisibility.Entity.IsAddonCropOperationVisible, nameof(IsVisible)));
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new CropAddOnOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// 切り出し枠の操作
        /// </summary>
        public CropOperationViewModel Crop { get; }
    }
}
