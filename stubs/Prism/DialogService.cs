// Stand-in for the Prism library, written for MultiCameraController: holds only the members the program calls.
using System.Windows;
using System.Windows.Data;
using Prism.DryIoc;
using Prism.Mvvm;

namespace Prism.Services.Dialogs
{
    /// <summary>
    /// Builds the view registered under a name and its IDialogAware view model, shows the view in a
    /// Window (the view itself if it is one) and hands the result to the callback when it closes.
    /// </summary>
    internal sealed class DialogService : IDialogService
    {
        private readonly DryIocContainerExtension _container;

        public DialogService(DryIocContainerExtension container)
        {
            _container = container;
        }

        public void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            Show(name, parameters, callback, true);
        }

        public void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback)
        {
            Show(name, parameters, callback, false);
        }

        private void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback, bool isModal)
        {
            var viewType = _container.GetDialogViewType(name)
                ?? throw new InvalidOperationException($"No dialog is registered under the name '{name}'.");
            var view = (FrameworkElement)_container.Resolve(viewType);

            // AutoWireViewModel in the view's XAML may already have set its view model.
            if (view.DataContext is not IDialogAware viewModel)
            {
                viewModel = (IDialogAware)_container.Resolve(ViewModelLocator.GetViewModelType(viewType));
                view.DataContext = viewModel;
            }

            // A view that is itself a Window is shown as it is here, whereas Prism always sets the
            // view as the content of its own dialog window, which fails for a Window view.
            var window = view as Window;
            if (window == null)
            {
                window = new Window
                {
                    Content = view,
                    DataContext = viewModel,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                };
                window.SetBinding(Window.TitleProperty, new Binding(nameof(IDialogAware.Title)) { Source = viewModel, Mode = BindingMode.OneWay });
            }

            var owner = Application.Current?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive) ?? Application.Current?.MainWindow;
            if (owner != null && owner != window && owner.IsVisible)
            {
                window.Owner = owner;
            }

            IDialogResult result = null;
            void OnRequestClose(IDialogResult requested)
            {
                result = requested;
                window.Close();
            }

            viewModel.RequestClose += OnRequestClose;
            window.Closing += (_, e) =>
            {
                if (!viewModel.CanCloseDialog())
                {
                    e.Cancel = true;
                    result = null;
                }
            };
            window.Closed += (_, _) =>
            {
                viewModel.RequestClose -= OnRequestClose;
                viewModel.OnDialogClosed();
                callback?.Invoke(result ?? new DialogResult());
            };

            viewModel.OnDialogOpened(parameters ?? new DialogParameters());
            if (isModal)
            {
                window.ShowDialog();
            }
            else
            {
                window.Show();
            }
        }
    }
}
