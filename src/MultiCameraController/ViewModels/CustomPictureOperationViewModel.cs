using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// カスタムピクチャーの操作パネル(カスタムピクチャーの選択、プロテクト)のViewModel
    /// 操作対象のカメラの先頭のカスタムピクチャーを表示し、変更は操作対象のカメラ全てに送る
    /// </summary>
    public class CustomPictureOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseCustomPicture;
        private List<ObservableCustomPicture> _customPictureList = new List<ObservableCustomPicture>();
        private ObservableCustomPicture? _selectedCustomPicture;

        public CustomPictureOperationViewModel(IStore<State> store)
        {
            _store = store;

            OnProtectClicked = new DelegateCommand<ObservableCustomPicture>(item => _store.Dispatch(new CustomPictureProtectChangeAction
            {
                Value = item.Number,
                Mode = item.IsProtect ? CustomPictureProtectMode.On : CustomPictureProtectMode.Off,
            }));

            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            set => _store.Dispatch(new CustomPictureVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// カスタムピクチャーを使えるか
        /// </summary>
        public bool CanUseCustomPicture
        {
            get => _canUseCustomPicture;
            private set => SetProperty(ref _canUseCustomPicture, value);
        }

        /// <summary>
        /// カスタムピクチャーのリスト
        /// </summary>
        public List<ObservableCustomPicture> CustomPictureList
        {
            get => _customPictureList;
            private set => SetProperty(ref _customPictureList, value);
        }

        /// <summary>
        /// 選択中のカスタムピクチャー(選ぶとカメラに送る)
        /// </summary>
        public ObservableCustomPicture? SelectedCustomPicture
        {
            get => _selectedCustomPicture;
            set
            {
                if (value is not null)
                {
                    _store.Dispatch(new CustomPictureChangeAction { Value = value.Number });
                }
            }
        }

        /// <summary>
        /// カスタムピクチャーのプロテクトを切り替えた時(切り替えた後の状態を送る)
        /// </summary>
        public DelegateCommand<ObservableCustomPicture> OnProtectClicked { get; }

        private void StateChanged()
        {
            var state = _store.GetState();
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsCustomPictureOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            CanUseCustomPicture = info is not null && info.CanUseCustomPicture.Entity;

            // 表示するカメラ・カメラの値が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{info.CustomPicture.Entity.CurrentCustomPictureValue}|"
                + string.Join("|", info.CustomPicture.Entity.CustomPictureList.Select(c => $"{c.Number}:{c.Name}:{c.Protect}"));
            if (info is null || shownValues == _shownValues)
            {
                _shownValues = shownValues;
                return;
            }

            _shownValues = shownValues;
            var customPicture = info.CustomPicture.Entity;
            CustomPictureList = customPicture.CustomPictureList
                .Select(c => new ObservableCustomPicture(c.Number, c.Name, c.Protect != CustomPictureProtectMode.Off))
                .ToList();
            SetProperty(ref _selectedCustomPicture, CustomPictureList.FirstOrDefault(c => c.Number == customPicture.CurrentCustomPictureValue), nameof(SelectedCustomPicture));
        }
    }
}
