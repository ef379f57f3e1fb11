// Stand-in for the Prism library, written for MultiCameraController: holds only the members the program calls.
using System.ComponentModel;
using System.Windows;

namespace Prism.Mvvm
{
    /// <summary>
    /// Sets a view's DataContext to its view model: the one registered for the view, else the type
    /// named by the convention Views.X -> ViewModels.XViewModel (Views.XView -> ViewModels.XViewModel).
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly DependencyProperty AutoWireViewModelProperty =
            DependencyProperty.RegisterAttached("AutoWireViewModel", typeof(bool), typeof(ViewModelLocator),
                new PropertyMetadata(false, OnAutoWireViewModelChanged));

        private static readonly Dictionary<Type, Type> RegisteredViewModels = new Dictionary<Type, Type>();

        /// <summary>
        /// Builds a view model of the given type; PrismApplication sets it to resolve through the container.
        /// </summary>
        internal static Func<Type, object> ViewModelFactory { get; set; } = Activator.CreateInstance;

        public static bool GetAutoWireViewModel(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoWireViewModelProperty);
        }

        public static void SetAutoWireViewModel(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoWireViewModelProperty, value);
        }

        internal static void Register(Type viewType, Type viewModelType)
        {
            lock (RegisteredViewModels)
            {
                RegisteredViewModels[viewType] = viewModelType;
            }
        }

        internal static Type GetViewModelType(Type viewType)
        {
            lock (RegisteredViewModels)
            {
                if (RegisteredViewModels.TryGetValue(viewType, out var registered))
                {
                    return registered;
                }
            }

            var name = viewType.FullName.Replace(".Views.", ".ViewModels.");
            name += name.EndsWith("View", StringComparison.Ordinal) ? "Model" : "ViewModel";
            return viewType.Assembly.GetType(name);
        }

        private static void OnAutoWireViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(bool)e.NewValue || DesignerProperties.GetIsInDesignMode(d) || d is not FrameworkElement view)
            {
                return;
            }

            var viewModelType = GetViewModelType(view.GetType())
                ?? throw new InvalidOperationException($"No view model found for the view {view.GetType().FullName}.");
            view.DataContext = ViewModelFactory(viewModelType);
        }
    }
}
