/*
 * Drives the crop panel for a single controlled camera. Whenever the application or information
 * state changes, StateChanged re-reads the store and takes the controlled cameras of the selected
 * group. It works on one only when exactly one is controlled, copying that camera's crop operation
 * and crop size into bindable properties. The slider and output buttons dispatch actions carrying
 * the selected crop, the scale or the output number. User-facing setters dispatch instead of
 * storing, so every shown value comes back through the store. A second subscription feeds the size
 * of a crop being dragged on the video into Scale. _macAddress keeps the camera found by the last
 * StateChanged so the setters can address it.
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
    /// 切り出し枠(クロップ)の操作パネル(操作する枠、枠の表示、枠の倍率、出力ごとの映像)のViewModel
    /// 切り出し枠は操作対象のカメラが1台の時に、そのカメラに対して操作する
    /// </summary>
    public class CropOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 操作しているカメラ
        /// </summary>
        private string _macAddress = string.Empty;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseCrop;
        private bool _canUseCrop1;
        private bool _canUseCrop2;
        private TargetCrop _selectedTargetCrop;
        private bool _isVisibleCrop1;
        private bool _isVisibleCrop2;
        private bool _canChangeScale;
        /// <summary>
        /// Scale and MaxScale start at 1 so the slider has a valid range before any crop has been
        /// shown.
        /// </summary>
        private double _scale = 1;
        private double _maxScale = 1;
        private List<KeyValuePair<int, OutputSourceCrop>> _outputSourceCropList = new List<KeyValuePair<int, OutputSourceCrop>>();

        public CropOperationViewModel(IStore<State> store)
        {
            _store = store;

            // Both slider commands send the current SelectedTargetCrop and Scale. Changing is used
            // while dragging and Changed for the final value. Both are disabled while
            // CanChangeScale is false, for example when the selected crop has a fixed size.
            OnScaleValueChanging = new DelegateCommand(
                () => _store.Dispatch(new CropSliderValueChangingAction { SelectedTargetCrop = SelectedTargetCrop, Scale = Scale }),
                () => CanChangeScale).ObservesProperty(() => CanChangeScale);
            OnScaleValueChanged = new DelegateCommand(
                () => _store.Dispatch(new CropSliderValueChangedAction { SelectedTargetCrop = SelectedTargetCrop, Scale = Scale }),
                () => CanChangeScale).ObservesProperty(() => CanChangeScale);
            // The three output commands differ only in the OutputSourceCrop they send with the
            // output number bound as the parameter.
            OnOutputOverviewClicked = new DelegateCommand<int?>(output => DispatchOutputSourceCrop(output.Value, OutputSourceCrop.Overview));
            OnOutputCrop1Clicked = new DelegateCommand<int?>(output => DispatchOutputSourceCrop(output.Value, OutputSourceCrop.Crop1));
            OnOutputCrop2Clicked = new DelegateCommand<int?>(output => DispatchOutputSourceCrop(output.Value, OutputSourceCrop.Crop2));

            // Emissions where both states equal the previous ones are filtered out, so unrelated
            // store updates do not rebuild the panel.
            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());

            // 映像の上で枠の大きさを変えている時はその倍率を表示する
            store.Select(s => s.ApplicationState.CurrentCropSizeChangeOperation.Entity).DistinctUntilChanged().Skip(1)
                 .Subscribe(scale => Scale = scale);
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new CropOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// 切り出し枠を操作できるか(操作対象のカメラが1台で、切り出し枠を持つ時)
        /// </summary>
        public bool CanUseCrop
        {
            get => _canUseCrop;
            private set => SetProperty(ref _canUseCrop, value);
        }

        /// <summary>
        /// 切り出し枠1を使えるか
        /// </summary>
        public bool CanUseCrop1
        {
            get => _canUseCrop1;
            private set => SetProperty(ref _canUseCrop1, value);
        }

        /// <summary>
        /// 切り出し枠2を使えるか
        /// </summary>
        public bool CanUseCrop2
        {
            get => _canUseCrop2;
            private set => SetProperty(ref _canUseCrop2, value);
        }

        /// <summary>
        /// 操作する切り出し枠(選ぶと操作対象を変える)
        /// </summary>
        public TargetCrop SelectedTargetCrop
        {
            get => _selectedTargetCrop;
            // Sends the camera found by the last StateChanged. With zero or several controlled
            // cameras, the action carries an empty address.
            set => _store.Dispatch(new TargetCropButtonClickedAction { MacAddress = _macAddress, SelectedTargetCrop = value });
        }

        /// <summary>
        /// 切り出し枠1を表示するか(切り替えると表示を変える)
        /// </summary>
        public bool IsVisibleCrop1
        {
            get => _isVisibleCrop1;
            // Visibility of crop 1 and crop 2 is toggled per crop. The checkbox shows the new
            // value only after StateChanged reads it back from the crop operation.
            set => _store.Dispatch(new VisibleCropButtonClickedAction { MacAddress = _macAddress, SelectedTargetCrop = TargetCrop.Crop1, IsVisible = value });
        }

        /// <summary>
        /// 切り出し枠2を表示するか(切り替えると表示を変える)
        /// </summary>
        public bool IsVisibleCrop2
        {
            get => _isVisibleCrop2;
            set => _store.Dispatch(new VisibleCropButtonClickedAction { MacAddress = _macAddress, SelectedTargetCrop = TargetCrop.Crop2, IsVisible = value });
        }

        /// <summary>
        /// 操作する切り出し枠の倍率を変えられるか(大きさが固定でない時)
        /// </summary>
        public bool CanChangeScale
        {
            get => _canChangeScale;
            private set => SetProperty(ref _canChangeScale, value);
        }

        /// <summary>
        /// 倍率のスライダーの値(最大幅 / 枠の幅)
        /// </summary>
        public double Scale
        {
            get => _scale;
            // The setter is public because the slider writes it two-way. The value reaches the
            // store only when one of the scale commands runs.
            set => SetProperty(ref _scale, value);
        }

        /// <summary>
        /// 倍率の最大値(最大幅 / 最小幅)
        /// </summary>
        public double MaxScale
        {
            get => _maxScale;
            private set => SetProperty(ref _maxScale, value);
        }

        /// <summary>
        /// 倍率のスライダーを動かしている時
        /// </summary>
        public DelegateCommand OnScaleValueChanging { get; }

        /// <summary>
        /// 倍率のスライダーの値が決まった時
        /// </summary>
        public DelegateCommand OnScaleValueChanged { get; }

        /// <summary>
        /// 出力ごとの映像(出力番号、全体・切り出し枠1・切り出し枠2)
        /// </summary>
        public List<KeyValuePair<int, OutputSourceCrop>> OutputSourceCropList
        {
            get => _outputSourceCropList;
            private set => SetProperty(ref _outputSourceCropList, value);
        }

        /// <summary>
        /// 出力の映像に全体を選んだ時(出力番号)
        /// </summary>
        public DelegateCommand<int?> OnOutputOverviewClicked { get; }

        /// <summary>
        /// 出力の映像に切り出し枠1を選んだ時(出力番号)
        /// </summary>
        public DelegateCommand<int?> OnOutputCrop1Clicked { get; }

        /// <summary>
        /// 出力の映像に切り出し枠2を選んだ時(出力番号)
        /// </summary>
        public DelegateCommand<int?> OnOutputCrop2Clicked { get; }

        private void DispatchOutputSourceCrop(int output, OutputSourceCrop crop)
        {
            _store.Dispatch(new OutputSourceCropButtonClickedAction { OutputNumber = output, SelectedOutputSourceCrop = crop });
        }

        private void StateChanged()
        {
            var state = _store.GetState();
            var appState = state.ApplicationState;
            // Set through the backing field so the IsVisible setter, which dispatches, is not run.
            SetProperty(ref _isVisible, appState.CameraOperationVisibility.Entity.IsCropOperationVisible, nameof(IsVisible));

            // 操作対象のカメラが1台の時だけ、そのカメラの切り出し枠を操作する
            var controlled = appState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .Where(c => c.DoesControl).Select(c => c.MacAddress).ToList() ?? new List<string>();
            // Only a list of exactly one controlled camera yields an address; none, or two or
            // more, give an empty string.
            var macAddress = controlled.Count == 1 ? controlled[0] : string.Empty;
            var info = state.InformationState.CameraInformationTable.GetValueOrDefault(macAddress);
            var operation = appState.CropOperationList.Entity.FirstOrDefault(c => c.MacAddress == macAddress);

            // Crop is usable only when the camera has information, the application state holds a
            // crop operation for it, and the camera reports crop support.
            var canUseCrop = info is not null && operation is not null && info.CanUseCrop.Entity;
            // These values are written into the backing fields with explicit notifications,
            // because their setters would dispatch actions back to the store.
            SetProperty(ref _selectedTargetCrop, operation?.SelectedTargetCrop ?? TargetCrop.None, nameof(SelectedTargetCrop));
            SetProperty(ref _isVisibleCrop1, operation?.IsVisibleCrop1 ?? false, nameof(IsVisibleCrop1));
            SetProperty(ref _isVisibleCrop2, operation?.IsVisibleCrop2 ?? false, nameof(IsVisibleCrop2));
            Crop? crop = null;
            // Crop1 maps to key 1 of the camera's crop list and any other selected crop to key 2.
            // When the key is absent, crop stays null and the scale slider stays disabled.
            if (canUseCrop && SelectedTargetCrop != TargetCrop.None)
            {
                info!.CropList.Entity.TryGetValue(SelectedTargetCrop == TargetCrop.Crop1 ? 1 : 2, out crop);
            }

            // 操作するカメラ・枠、カメラの枠や出力の映像が変わった時に表示し直す
            _macAddress = macAddress;
            // A change to any of these, such as a new width reported by the camera, resets Scale
            // and MaxScale. A state change that leaves them all equal leaves the slider where the
            // user put it.
            var shownValues = info is null ? string.Empty : $"{macAddress}|{SelectedTargetCrop}|{crop?.Width}|{crop?.WidthMin}|{crop?.WidthMax}|"
                + string.Join("|", info.CurrentOutputSourceCropList.Entity.OrderBy(o => o.Key).Select(o => $"{o.Key}:{o.Value}"));
            if (info is not null && shownValues != _shownValues)
            {
                if (crop is not null)
                {
                    // Scale is the maximum width divided by the current width. For WidthMin 480,
                    // WidthMax 1920 and Width 960, MaxScale is 4 and Scale is 2, so a smaller crop
                    // gives a larger scale.
                    MaxScale = (double)crop.WidthMax / crop.WidthMin;
                    Scale = (double)crop.WidthMax / crop.Width;
                }
                // Sorted by output number so the order on screen does not depend on the
                // dictionary's order.
                OutputSourceCropList = info.CurrentOutputSourceCropList.Entity.OrderBy(o => o.Key).ToList();
            }

            _shownValues = shownValues;

            // 値を表示してから、操作できるかを変える
            CanUseCrop = canUseCrop;
            // The null-forgiving operator is reached only when CanUseCrop is true, and canUseCrop
            // already required operation to be non-null.
            CanUseCrop1 = CanUseCrop && operation!.CanUseCrop1;
            CanUseCrop2 = CanUseCrop && operation!.CanUseCrop2;
            // The scale slider is enabled only when a crop entry was found for the selected crop
            // and its size is not fixed.
            CanChangeScale = crop is not null && !crop.IsFixed;
        }
    }
}
