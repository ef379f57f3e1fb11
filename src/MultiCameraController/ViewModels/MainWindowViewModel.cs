using MultiCameraController.Actions;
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
        private readonly IStore<State> _store;

        public MainWindowViewModel(IStore<State> store)
        {
            _store = store;
            LoadedCommand = new DelegateCommand(() => _store.Dispatch(new MainWindowLoadedAction()));
            ClosingCommand = new DelegateCommand(() => _store.Dispatch(new MainWindowClosingAction()));
        }

        /// <summary>
        /// ウィンドウの表示完了時
        /// </summary>
        public DelegateCommand LoadedCommand { get; }

        /// <summary>
        /// ウィンドウを閉じる時
        /// </summary>
        public DelegateCommand ClosingCommand { get; }
    }
}
