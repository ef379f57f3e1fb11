// Stand-in for the Prism library (Prism.DryIoc), written for MultiCameraController: holds only the members the program calls.
using System.Windows;
using DryIoc;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace Prism.DryIoc
{
    /// <summary>
    /// The program's Application: on start it builds the container, registers Prism's services
    /// (IEventAggregator, IDialogService, the container itself), calls RegisterTypes, then creates
    /// and shows the shell.
    /// </summary>
    public abstract class PrismApplication : Application
    {
        public IContainerProvider Container { get; private set; }

        protected abstract Window CreateShell();

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new DryIocContainerExtension();
            Container = container;
            container.RegisterInstance<IContainerRegistry>(container);
            container.RegisterInstance<IContainerProvider>(container);
            container.RegisterInstance<IContainer>(container.Instance);
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterInstance<IDialogService>(new DialogService(container));
            ViewModelLocator.ViewModelFactory = container.Resolve;

            RegisterTypes(container);

            var shell = CreateShell();
            if (shell != null)
            {
                MainWindow = shell;
                shell.Show();
            }
        }
    }
}
