/*
 * Shell view model that turns key presses into controller functions and mirrors window-level flags
 * from the store. Key events go through a FunctionKeyAssignmentList built from the store's current
 * assignments: KeyDown looks up the function and runs its action, and KeyUp stops a pan, tilt,
 * zoom or focus operation. A subscription to ApplicationState calls StateChanged whenever that
 * slice changes, which refreshes the assignments and the full-screen and area-visibility flags.
 * The toggle commands only dispatch actions and rely on that path to update the view.
 */
using System.Reactive.Linq;
using MultiCameraController.Actions;
using MultiCameraController.Interactions;
using MultiCameraController.Models.States;
using Prism.Commands;
using Prism.Mvvm;
using Redux;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// メインウィンドウ(シェル)のViewModel
    /// </summary>
    public class MainWindowViewModel : BindableBase
    {
        /// <summary>
        /// Source of all displayed state and target of every action dispatched here.
        /// </summary>
        private readonly IStore<State> _store;

        /// <summary>
        /// キー割り当て(押されたキーから機能を探し、機能の操作を決める)
        /// </summary>
        private readonly FunctionKeyAssignmentList _functionKeyAssignmentList;

        /// <summary>
        /// The first field tracks a held pan/tilt/zoom/focus key; the other three copy store values
        /// in StateChanged.
        /// </summary>
        private bool _isPTZFkeyPressed;
        private bool _isFullScreen;
        private bool _isCameraListAreaVisible;
        private bool _isCameraOperationAreaVisible;

        public MainWindowViewModel(IStore<State> store)
        {
            _store = store;
            // Seeded with the assignments present at construction; StateChanged replaces them
            // whenever the state changes.
            _functionKeyAssignmentList = new FunctionKeyAssignmentList(store, store.GetState().ApplicationState.FunctionKeyAssignmentList.Entity, true);
            LoadedCommand = new DelegateCommand(() => _store.Dispatch(new MainWindowLoadedAction()));
            ClosingCommand = new DelegateCommand(() => _store.Dispatch(new MainWindowClosingAction()));
            // CanExecute filters keys. A key press whose SearchFunction result is None is not
            // executed, and a key release runs only for keys that CheckPTZFKey recognises.
            KeyDownCommand = new DelegateCommand<KeyInfo>(KeyDown, info => _functionKeyAssignmentList.SearchFunction(info) != ControllerFunction.None);
            KeyUpCommand = new DelegateCommand<KeyInfo>(KeyUp, info => _functionKeyAssignmentList.CheckPTZFKey(info) != ControllerFunction.None);
            OnCameraListAreaVisibilityClicked = new DelegateCommand(() => _store.Dispatch(new ChangeCameraListAreaVisibilityAction()));
            OnCameraOperationAreaVisibilityClicked = new DelegateCommand(() => _store.Dispatch(new ChangeCameraOperationAreaVisibilityAction()));

            // DistinctUntilChanged drops emissions whose ApplicationState equals the previous one,
            // so StateChanged runs only when that slice differs.
            _store
                .Select(state => state.ApplicationState)
                .DistinctUntilChanged()
                .Subscribe(_ => StateChanged());
        }

        /// <summary>
        /// ウィンドウの表示完了時
        /// </summary>
        public DelegateCommand LoadedCommand { get; }

        /// <summary>
        /// ウィンドウを閉じる時
        /// </summary>
        public DelegateCommand ClosingCommand { get; }

        /// <summary>
        /// キーが押された時(割り当てられた機能があるキーのみ)
        /// </summary>
        public DelegateCommand<KeyInfo> KeyDownCommand { get; }

        /// <summary>
        /// キーが離された時(パン・チルト・ズーム・フォーカスのキーのみ)
        /// </summary>
        public DelegateCommand<KeyInfo> KeyUpCommand { get; }

        /// <summary>
        /// カメラ一覧の表示・非表示の切り替え
        /// </summary>
        public DelegateCommand OnCameraListAreaVisibilityClicked { get; }

        /// <summary>
        /// カメラ操作エリアの表示・非表示の切り替え
        /// </summary>
        public DelegateCommand OnCameraOperationAreaVisibilityClicked { get; }

        /// <summary>
        /// パン・チルト・ズーム・フォーカスのキーが押されているか
        /// </summary>
        public bool IsPTZFkeyPressed
        {
            get => _isPTZFkeyPressed;
            set => SetProperty(ref _isPTZFkeyPressed, value);
        }

        /// <summary>
        /// フルスクリーン表示か
        /// </summary>
        public bool IsFullScreen
        {
            get => _isFullScreen;
            set => SetProperty(ref _isFullScreen, value);
        }

        /// <summary>
        /// カメラ一覧を表示するか
        /// </summary>
        public bool IsCameraListAreaVisible
        {
            get => _isCameraListAreaVisible;
            set => SetProperty(ref _isCameraListAreaVisible, value);
        }

        /// <summary>
        /// カメラ操作エリアを表示するか
        /// </summary>
        public bool IsCameraOperationAreaVisible
        {
            get => _isCameraOperationAreaVisible;
            set => SetProperty(ref _isCameraOperationAreaVisible, value);
        }

        /// <summary>
        /// 押されたキーに割り当てられた機能を実行する
        /// </summary>
        private void KeyDown(KeyInfo info)
        {
            // When the function belongs to a pan/tilt/zoom/focus key, the pressed flag is set
            // before the action runs.
            var function = _functionKeyAssignmentList.SearchFunction(info);
            if (_functionKeyAssignmentList.IsKeyForPTZF(function))
            {
                IsPTZFkeyPressed = true;
            }

            // IdentifyAction returns a delegate for the function, which is invoked at once.
            _functionKeyAssignmentList.IdentifyAction(function)();
        }

        /// <summary>
        /// 離されたパン・チルト・ズーム・フォーカスのキーの操作を止める(修飾キーは先に離されていてもよい)
        /// </summary>
        private void KeyUp(KeyInfo info)
        {
            // The pressed flag is cleared before the stop action runs.
            var function = _functionKeyAssignmentList.CheckPTZFKey(info);
            IsPTZFkeyPressed = false;
            // The true argument asks for the release behaviour, which per the summary stops the
            // operation, rather than the press behaviour.
            _functionKeyAssignmentList.IdentifyAction(function, true)();
        }

        private void StateChanged()
        {
            var appState = _store.GetState().ApplicationState;

            // Assignments are refreshed first so that edited keys apply to the next key press
            // without rebuilding the list.
            _functionKeyAssignmentList.Assignments = appState.FunctionKeyAssignmentList.Entity;
            // SetProperty raises PropertyChanged only for values that actually changed.
            IsFullScreen = appState.IsFullScreen.Entity;
            IsCameraListAreaVisible = appState.CameraListAreaVisibility.Entity;
            IsCameraOperationAreaVisible = appState.CameraOperationAreaVisibility.Entity;
        }
    }
}
