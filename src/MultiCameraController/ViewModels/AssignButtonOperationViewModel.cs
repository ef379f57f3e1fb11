/*
 * Keeps the assign-button panel in step with the Redux store. Each change of the application or
 * information state runs StateChanged, which reads the whole state again and picks the first
 * controlled camera in the selected group that has information. It rebuilds the button list only
 * when that camera, its button range or its button names change. Clicks go out as
 * AssignButtonClickedAction carrying the button number. Visibility is written by dispatching an
 * action and read back from the state, so the view never sets the backing fields itself.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Dependency;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// アサインボタンの操作パネルのViewModel
    /// 操作対象のカメラの先頭のアサインボタンを表示し、押したボタンは操作対象のカメラ全てに送る
    /// </summary>
    public class AssignButtonOperationViewModel : BindableBase
    {
        private readonly IStore<State> _store;

        /// <summary>
        /// 表示しているカメラと値(カメラか値が変わった時だけ表示し直し、操作中のスライダーを戻さない)
        /// </summary>
        private string _shownValues = string.Empty;

        private bool _isVisible;
        private bool _canUseAssignButton;
        private List<KeyValuePair<int, string>> _assignButtonList = new List<KeyValuePair<int, string>>();

        public AssignButtonOperationViewModel(IStore<State> store)
        {
            _store = store;

            // The command is enabled only while CanUseAssignButton is true. ObservesProperty
            // re-evaluates that whenever the property changes, so the buttons grey out as soon as
            // StateChanged clears it.
            OnAssignButtonClicked = new DelegateCommand<int?>(
                number => _store.Dispatch(new AssignButtonClickedAction { Number = number.Value }),
                _ => CanUseAssignButton).ObservesProperty(() => CanUseAssignButton);

            // DistinctUntilChanged compares the anonymous pair member by member, so StateChanged
            // runs only when one of the two states differs from the previous emission.
            store.Select(s => new { s.ApplicationState, s.InformationState }).DistinctUntilChanged()
                 .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// パネルを開いているか
        /// </summary>
        public bool IsVisible
        {
            get => _isVisible;
            // The setter stores nothing. The reducer decides the new visibility, and StateChanged
            // copies the result into _isVisible.
            set => _store.Dispatch(new AssignButtonOperationVisibilityChangedAction { IsVisible = value });
        }

        /// <summary>
        /// アサインボタンを使えるか
        /// </summary>
        public bool CanUseAssignButton
        {
            get => _canUseAssignButton;
            private set => SetProperty(ref _canUseAssignButton, value);
        }

        /// <summary>
        /// アサインボタン(番号、名前)のリスト
        /// </summary>
        public List<KeyValuePair<int, string>> AssignButtonList
        {
            get => _assignButtonList;
            private set => SetProperty(ref _assignButtonList, value);
        }

        /// <summary>
        /// アサインボタンを押した時(ボタンの番号)
        /// </summary>
        public DelegateCommand<int?> OnAssignButtonClicked { get; }

        private void StateChanged()
        {
            var state = _store.GetState();
            // Writes the backing field and raises the IsVisible notification directly, because
            // going through the setter would dispatch the visibility action again.
            SetProperty(ref _isVisible, state.ApplicationState.CameraOperationVisibility.Entity.IsAssignButtonOperationVisible, nameof(IsVisible));

            // 操作対象のカメラのうち、情報のある先頭のカメラ
            var macAddress = state.ApplicationState.GroupList.Entity.FirstOrDefault(g => g.IsSelected)?.GroupCameraList
                .FirstOrDefault(c => c.DoesControl && state.InformationState.CameraInformationTable.ContainsKey(c.MacAddress))?.MacAddress;
            var info = macAddress is null ? null : state.InformationState.CameraInformationTable[macAddress];

            // 表示するカメラ・カメラの値が変わった時に表示し直す
            var shownValues = info is null ? string.Empty : $"{macAddress}|{info.AssignButton.Entity.Min}|{info.AssignButton.Entity.Max}|"
                + string.Join("|", info.AssignButton.Entity.Name.OrderBy(n => n.Key).Select(n => $"{n.Key}:{n.Value}"));
            // The list holds one entry per number from Min to Max inclusive. For example, Min 1
            // and Max 4 give 1, 2, 3 and 4, and a number with no name falls back to its own text.
            // Math.Max keeps the count at zero when Max is below Min, since Enumerable.Range
            // throws on a negative count.
            if (info is not null && shownValues != _shownValues)
            {
                var assignButton = info.AssignButton.Entity;
                AssignButtonList = Enumerable.Range(assignButton.Min, Math.Max(0, assignButton.Max - assignButton.Min + 1))
                    .Select(n => new KeyValuePair<int, string>(n, assignButton.Name.TryGetValue(n, out var name) ? name : n.ToString()))
                    .ToList();
            }

            // Stored even when no camera is found. The empty key then makes the list rebuild when
            // a camera with the same values comes back.
            _shownValues = shownValues;

            // 値を表示してから、操作できるかを変える
            CanUseAssignButton = info is not null && InformationViewDependencyList.Instance.CheckDependency(info, ViewDependencyFunction.AssignButton) == CanUseStatus.Enable;
        }
    }
}
