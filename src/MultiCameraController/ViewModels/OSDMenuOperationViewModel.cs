/*
 * Shows the OSD menu panel for the first controlled camera of the selected group that has
 * information, and sends user input through the store. Button presses dispatch
 * OSDButtonClickedAction, choosing a menu type dispatches OSDTypeChangeAction, and toggling an
 * output dispatches the opposite of that output's shown on-screen mode. StateChanged runs on each
 * change of the application or information state. It copies the menu type and the per-output
 * on-screen list only when the camera or those values change, and it enables the buttons last.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;
using static MultiCameraController.Models.States.OSD;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// OSDメニューの操作パネル(メニューの操作ボタン、メニューの種類、出力ごとのオンスクリーン表示)のViewModel
    /// 操作対象のカメラの先頭の値を表示し、操作は操作対象のカメラ全てに送る
    /// </summary>
    public class OSDMenuOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseOSDMenu;
        private MenuType _menuType;
        private List<KeyValuePair<int, OnScreen>> _onScreenList = new List<KeyValuePair<int, OnScreen>>();

        public OSDMenuOperationViewModel(IStore<State> store)
        {
            _store = store;

            // Only the menu buttons depend on CanUseOSDMenu. The on-screen toggle below has no
            // CanExecute.
            OnOSDButtonClicked = new DelegateCommand<OSDCommand>(
                value => _store.Dispatch(new OSDButtonClickedAction { Value = value }),
                _ => CanUseOSDMenu).ObservesProperty(() => CanUseOSDMenu);
            // The new mode is taken from the list on screen, not from the store. An output shown
            // as On is sent Off, and any other mode is sent On. A number missing from the list
            // yields the default OnScreen value, which is compared the same way.
            OnOnScreenClicked = new DelegateCommand<int?>(number => _store.Dispatch(new OnOSDVisibilityChangedAction
            {
                OutputNumber = number.Value,
                Mode = OnScreenList.FirstOrDefault(o => o.Key == number).Value == OnScreen.On ? OnScreen.Off : OnScreen.On,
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
            set => _store.Dispatch(new OSDMenuOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// OSDメニューを使えるか
        /// </summary>
        public bool CanUseOSDMenu
        {
            get => _canUseOSDMenu;
            private set => SetProperty(ref _canUseOSDMenu, value);
        }

        /// <summary>
        /// OSDメニューの操作ボタン(上下左右、決定、キャンセル)を押した時
        /// </summary>
        public DelegateCommand<OSDCommand> OnOSDButtonClicked { get; }

        /// <summary>
        /// OSDメニューの種類(選ぶとカメラに送る)
        /// </summary>
        public MenuType MenuType
        {
            get => _menuType;
            // Nothing is stored here. StateChanged sets _menuType once the camera's reported menu
            // type is in the state.
            set => _store.Dispatch(new OSDTypeChangeAction { Type = value });
        }

        /// <summary>
        /// 出力ごとのオンスクリーン表示(出力番号、表示)
        /// </summary>
        public List<KeyValuePair<int, OnScreen>> OnScreenList
        {
            get => _onScreenList;
            private set => SetProperty(ref _onScreenList, value);
        }

        /// <summary>
        /// 出力のオンスクリーン表示を切り替えた時(出力番号)
        /// </summary>
        public DelegateCommand<int?> OnOnScreenClicked { get; }

        private void StateChanged()
        {
            var state = _store.GetState();
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsOSDMenuOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            // The indexer finds the entry, because the camera was picked only if the same state's
            // table contains its address.
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            // 表示するカメラ・カメラの値が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{info.OSDMenu.Entity.CurrentOSDMenuType}|" + string.Join("|", info.OSDMenu.Entity.CurrentOSDList.OrderBy(o => o.Key).Select(o => $"{o.Key}:{o.Value}"));
            // Rebuilding only on a new key leaves the menu type selection and the toggles alone
            // while other parts of the state change.
            if (info is not null && shownValues != _shownValues)
            {
                // Set through the backing field so the MenuType setter does not dispatch a menu
                // change back to the camera.
                SetProperty(ref _menuType, info.OSDMenu.Entity.CurrentOSDMenuType, nameof(MenuType));
                OnScreenList = info.OSDMenu.Entity.CurrentOSDList.OrderBy(o => o.Key).ToList();
            }

            _shownValues = shownValues;

            // 値を表示してから、操作できるかを変える
            CanUseOSDMenu = info is not null && info.CanUseOSDMenu.Entity;
        }
    }
}
