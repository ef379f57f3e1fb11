/*
 * Prism application startup on the DryIoc container. RegisterTypes registers existing service
 * instances, builds the Redux stores through one shared StoreFactory, registers dialogs with their
 * view models (mostly under explicit names), and makes some color-matching view models singletons.
 * CreateShell then resolves MainWindow from that container, so the window and its dependencies get
 * these registrations.
 */
using System.Windows;
using CameraDiscoveryCore;
using CameraDiscoveryCore.Models.States;
using MultiCameraController.Interactions;
using MultiCameraController.Models.Middlewares;
using MultiCameraController.Models.States;
using MultiCameraController.ViewModels;
using MultiCameraController.Views;
using Prism.DryIoc;
using Prism.Ioc;
using Redux;

namespace MultiCameraController
{
    /// <summary>
    /// アプリケーションの起動
    /// </summary>
    public partial class App : PrismApplication
    {
        /// <summary>
        /// シェルとなるウィンドウを作成する
        /// </summary>
        protected override Window CreateShell()
        {
            // Resolving through the container, rather than constructing the window directly, lets
            // MainWindow receive the services and stores registered in RegisterTypes.
            return Container.Resolve<MainWindow>();
        }

        /// <summary>
        /// 型を登録する
        /// </summary>
        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            // These services are registered as instances, so the container hands out the existing
            // objects instead of constructing new ones.
            containerRegistry.RegisterInstance<ICameraProtocolFactory>(CameraProtocolFactory.Instance);
            containerRegistry.RegisterInstance<IExecuteProcess>(ExecuteProcess.Instance);
            containerRegistry.RegisterInstance<IFileIO>(FileIO.Instance);
            // StoreFactory is a singleton, so every store lambda below uses the same factory
            // object.
            containerRegistry.RegisterSingleton<StoreFactory>();
            // The main State store is created once by the factory. The color-matching store below
            // is built from this same instance.
            containerRegistry.RegisterSingleton<IStore<State>>(c => c.Resolve<StoreFactory>().CreateStore());
            // The color-matching store is created from the resolved main store and then passed to
            // ColorMatching.AskMessages. Whatever that call returns is the singleton that
            // consumers receive.
            containerRegistry.RegisterSingleton<IStore<ColorMatchingState>>(c => ColorMatching.AskMessages(c.Resolve<StoreFactory>().CreateColorMatchingStore(c.Resolve<IStore<State>>())));
            // The discovery store is built with a new DiscoverySetting. As a singleton, this
            // lambda runs only on the first resolve.
            containerRegistry.RegisterSingleton<IStore<DiscoveryState>>(c => c.Resolve<StoreFactory>().CreateDiscoveryStore(new DiscoverySetting()));
            containerRegistry.RegisterSingleton<ICommonFileDialogService, CommonFileDialogService>();
            containerRegistry.RegisterDialog<VersionDialog, VersionDialogViewModel>("VersionDialog");
            // No name is given here, so Prism registers this dialog under its default name, which
            // is the view type's name.
            containerRegistry.RegisterDialog<FindCameraDialog, FindCameraDialogViewModel>();
            containerRegistry.RegisterDialog<CameraManagementDialog, CameraManagementDialogViewModel>("CameraManagementDialog");
            containerRegistry.RegisterDialog<ControlSettingWindow, ControlSettingWindowViewModel>("ControlSettingWindow");
            containerRegistry.RegisterDialog<ExportDialog, ExportDialogViewModel>("ExportDialog");
            containerRegistry.RegisterDialog<ImportDialog, ImportDialogViewModel>("ImportDialog");
            containerRegistry.RegisterDialog<TraceConfigDialog, TraceConfigDialogViewModel>("TraceConfigDialog");
            containerRegistry.RegisterDialog<SaveSettingDialog, SaveSettingDialogViewModel>("SaveSettingDialog");
            // These view models are singletons, so every view that resolves one shares the same
            // instance and its state.
            containerRegistry.RegisterSingleton<ColorMatchingViewModel>();
            containerRegistry.RegisterSingleton<ColorMatchingCameraListViewModel>();
            containerRegistry.RegisterSingleton<ColorMatchingCameraManagerViewModel>();
            containerRegistry.RegisterSingleton<LutSettingViewModel>();
            containerRegistry.RegisterDialog<LUTSimulateWindow, LUTSimulateWindowViewModel>("LUTSimulateWindow");
            containerRegistry.RegisterDialog<CameraLogin, CameraLoginViewModel>("CameraLogin");
        }
    }
}
