// Stand-in for the Prism library (Prism.DryIoc), written for MultiCameraController: holds only the members the program calls.
using System.Windows;
using DryIoc;
using Prism.Ioc;
using Prism.Mvvm;
using Prism.Services.Dialogs;

namespace Prism.DryIoc
{
    /// <summary>
    /// IContainerRegistry and IContainerProvider over the DryIoc-style container; also keeps the dialogs by name.
    /// </summary>
    internal sealed class DryIocContainerExtension : IContainerRegistry, IContainerProvider
    {
        private readonly Dictionary<string, Type> _dialogs = new Dictionary<string, Type>();

        public Container Instance { get; } = new Container();

        public IContainerRegistry Register<TFrom, TTo>() where TTo : TFrom
        {
            Instance.Register(typeof(TFrom), typeof(TTo), false);
            return this;
        }

        public IContainerRegistry Register<T>()
        {
            Instance.Register(typeof(T), typeof(T), false);
            return this;
        }

        public IContainerRegistry RegisterSingleton<TFrom, TTo>() where TTo : TFrom
        {
            Instance.Register(typeof(TFrom), typeof(TTo), true);
            return this;
        }

        public IContainerRegistry RegisterSingleton<T>()
        {
            Instance.Register(typeof(T), typeof(T), true);
            return this;
        }

        public IContainerRegistry RegisterSingleton<T>(Func<IContainerProvider, T> factoryMethod)
        {
            Instance.RegisterFactory(typeof(T), () => factoryMethod(this));
            return this;
        }

        public IContainerRegistry RegisterInstance<T>(T instance)
        {
            Instance.RegisterInstance(typeof(T), instance);
            return this;
        }

        public IContainerRegistry RegisterDialog<TView, TViewModel>(string name = null)
            where TViewModel : IDialogAware
        {
            lock (_dialogs)
            {
                _dialogs[name ?? typeof(TView).Name] = typeof(TView);
            }

            ViewModelLocator.Register(typeof(TView), typeof(TViewModel));
            return this;
        }

        public T Resolve<T>() => Instance.Resolve<T>();

        public object Resolve(Type type) => Instance.Resolve(type);

        /// <summary>
        /// The view registered under the name, or null.
        /// </summary>
        public Type GetDialogViewType(string name)
        {
            lock (_dialogs)
            {
                return _dialogs.TryGetValue(name, out var viewType) ? viewType : null;
            }
        }
    }

    public static class ContainerExtensions
    {
        /// <summary>
        /// The DryIoc container under Prism's registry.
        /// </summary>
        public static IContainer GetContainer(this IContainerRegistry containerRegistry)
        {
            // A registry that is not a DryIocContainerExtension throws ArgumentException in this
            // stub, while Prism.DryIoc casts it to its container extension, so there such a
            // registry fails with InvalidCastException instead.
            return (containerRegistry as DryIocContainerExtension
                ?? throw new ArgumentException("The registry is not the one PrismApplication made.", nameof(containerRegistry))).Instance;
        }

        /// <summary>
        /// The DryIoc container under Prism's provider.
        /// </summary>
        public static IContainer GetContainer(this IContainerProvider containerProvider)
        {
            return (containerProvider as DryIocContainerExtension
                ?? throw new ArgumentException("The provider is not the one PrismApplication made.", nameof(containerProvider))).Instance;
        }
    }
}
