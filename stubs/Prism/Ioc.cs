// Stand-in for the Prism library, written for MultiCameraController: holds only the members the program calls.
using Prism.Services.Dialogs;

namespace Prism.Ioc
{
    /// <summary>
    /// Where the start registers the program's types.
    /// </summary>
    public interface IContainerRegistry
    {
        /// <summary>A new TTo each time TFrom is asked for.</summary>
        IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom;

        /// <summary>A new T each time T is asked for.</summary>
        IContainerRegistry Register<T>();

        /// <summary>One TTo, made the first time TFrom is asked for.</summary>
        IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom;

        /// <summary>One T, made the first time T is asked for.</summary>
        IContainerRegistry RegisterSingleton<T>();

        /// <summary>One T, made by the factory the first time T is asked for.</summary>
        IContainerRegistry RegisterSingleton<T>(Func<IContainerProvider, T> factoryMethod);

        /// <summary>The given object each time T is asked for.</summary>
        IContainerRegistry RegisterInstance<T>(T instance);

        /// <summary>
        /// Registers the view TView for IDialogService under the name (by default the view's class name),
        /// with TViewModel as its DataContext.
        /// </summary>
        IContainerRegistry RegisterDialog<TView, TViewModel>(string name = null)
            where TViewModel : IDialogAware;
    }

    /// <summary>
    /// Builds the registered types.
    /// </summary>
    public interface IContainerProvider
    {
        T Resolve<T>();

        object Resolve(Type type);
    }
}
