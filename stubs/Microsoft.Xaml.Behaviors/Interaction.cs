// Stand-in for the Microsoft.Xaml.Behaviors library, written for MultiCameraController: holds only the members the program calls.
using System.Collections.Specialized;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>
    /// The attached Interaction.Behaviors collection: XAML adds behaviours to GetBehaviors(element),
    /// and each one is attached to the element as it is added.
    /// </summary>
    public static partial class Interaction
    {
        // Registered under another name than "Behaviors", so that XAML goes through GetBehaviors,
        // which creates the collection, rather than reading the (empty) property directly.
        private static readonly DependencyProperty BehaviorCollectionProperty =
            DependencyProperty.RegisterAttached("BehaviorCollection", typeof(BehaviorCollection), typeof(Interaction), new PropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorCollectionProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection();
                obj.SetValue(BehaviorCollectionProperty, behaviors);
                behaviors.Attach(obj);
            }

            return behaviors;
        }
    }

    /// <summary>
    /// Behaviours of one element; attaches those added and detaches those removed.
    /// </summary>
    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly List<Behavior> _attached = new List<Behavior>();

        public BehaviorCollection()
        {
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        public DependencyObject AssociatedObject { get; private set; }

        internal void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            Synchronize();
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection();
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Synchronize();
        }

        private void Synchronize()
        {
            foreach (var removed in _attached.Where(b => !Contains(b)).ToList())
            {
                removed.Detach();
                _attached.Remove(removed);
            }

            if (AssociatedObject == null)
            {
                return;
            }

            foreach (var added in this.Where(b => !_attached.Contains(b)).ToList())
            {
                added.Attach(AssociatedObject);
                _attached.Add(added);
            }
        }
    }
}
