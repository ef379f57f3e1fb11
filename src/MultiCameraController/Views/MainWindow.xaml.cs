/*
 * Shell window code-behind that forwards Loaded and Closing to the view model's commands; nothing
 * is sent while DataContext is not a MainWindowViewModel.
 */
using System.Windows;
using MultiCameraController.ViewModels;

namespace MultiCameraController.Views
{
    /// <summary>
    /// メインウィンドウ(シェル)
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as MainWindowViewModel)?.LoadedCommand.Execute();
            Closing += (s, e) => (DataContext as MainWindowViewModel)?.ClosingCommand.Execute();
        }
    }
}
