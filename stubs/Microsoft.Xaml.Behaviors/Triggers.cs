// Stand-in for the Microsoft.Xaml.Behaviors library, written for MultiCameraController: the trigger pieces that its
// views use (Interaction.Triggers, EventTrigger on a CLR event of the element, InvokeCommandAction).
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Microsoft.Xaml.Behaviors
{
    public static partial class Interaction
    {
        // Registered under another name than "Triggers", so that XAML goes through GetTriggers (see BehaviorCollection).
        private static readonly DependencyProperty TriggerCollectionProperty =
            DependencyProperty.RegisterAttached("TriggerCollection", typeof(TriggerCollection), typeof(Interaction), new PropertyMetadata(null));

        public static TriggerCollection GetTriggers(DependencyObject obj)
        {
            var triggers = (TriggerCollection)obj.GetValue(TriggerCollectionProperty);
            if (triggers == null)
            {
                triggers = new TriggerCollection();
                obj.SetValue(TriggerCollectionProperty, triggers);
                triggers.Attach(obj);
            }

            return triggers;
        }
    }

    /// <summary>
    /// Triggers of one element; attaches each one to the element as it is added.
    /// </summary>
    public sealed class TriggerCollection : FreezableCollection<TriggerBase>
    {
        private DependencyObject _associatedObject;

        public TriggerCollection()
        {
            ((System.Collections.Specialized.INotifyCollectionChanged)this).CollectionChanged += (_, _) => Synchronize();
        }

        internal void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
            Synchronize();
        }

        protected override Freezable CreateInstanceCore()
        {
            return new TriggerCollection();
        }

        private void Synchronize()
        {
            if (_associatedObject == null)
            {
                return;
            }

            foreach (var trigger in this)
            {
                trigger.Attach(_associatedObject);
            }
        }
    }

    /// <summary>
    /// Runs its actions when it fires.
    /// </summary>
    public abstract class TriggerBase : Freezable
    {
        private static readonly DependencyProperty ActionsProperty =
            DependencyProperty.Register("ActionsCollection", typeof(FreezableCollection<TriggerAction>), typeof(TriggerBase), new PropertyMetadata(null));

        protected TriggerBase()
        {
            SetValue(ActionsProperty, new FreezableCollection<TriggerAction>());
        }

        /// <summary>XAML adds the actions here (the content of the trigger).</summary>
        public FreezableCollection<TriggerAction> Actions => (FreezableCollection<TriggerAction>)GetValue(ActionsProperty);

        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// A second Attach is silently ignored here, even for another element, whereas the
        /// library's TriggerBase throws when one trigger is hosted by a second object.
        /// </summary>
        internal void Attach(DependencyObject dependencyObject)
        {
            if (AssociatedObject != null)
            {
                return;
            }

            AssociatedObject = dependencyObject;
            OnAttached();
        }

        protected virtual void OnAttached()
        {
        }

        protected void InvokeActions(object parameter)
        {
            foreach (var action in Actions)
            {
                action.Invoke(parameter);
            }
        }
    }

    /// <summary>
    /// Fires on the CLR event named EventName of the element it is attached to.
    /// </summary>
    [System.Windows.Markup.ContentProperty("Actions")]
    public class EventTrigger : TriggerBase
    {
        /// <summary>
        /// EventName starts as null in this stub, so leaving it unset makes GetEvent throw; in the
        /// library it defaults to Loaded.
        /// </summary>
        public string EventName { get; set; }

        /// <summary>
        /// This stub has no Detach, so the handler is never removed; the library unhooks it when
        /// the trigger detaches.
        /// </summary>
        protected override void OnAttached()
        {
            var eventInfo = AssociatedObject.GetType().GetEvent(EventName, BindingFlags.Public | BindingFlags.Instance)
                ?? throw new InvalidOperationException($"{AssociatedObject.GetType().Name} has no event '{EventName}'.");
            var handler = typeof(EventTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            eventInfo.AddEventHandler(AssociatedObject, Delegate.CreateDelegate(eventInfo.EventHandlerType, this, handler));
        }

        private void OnEvent(object sender, EventArgs e)
        {
            InvokeActions(e);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new EventTrigger();
        }
    }

    /// <summary>
    /// What a trigger does when it fires.
    /// </summary>
    public abstract class TriggerAction : Freezable
    {
        internal void Invoke(object parameter)
        {
            OnInvoke(parameter);
        }

        protected abstract void OnInvoke(object parameter);
    }

    /// <summary>
    /// Executes Command (with CommandParameter) if it can execute.
    /// </summary>
    public sealed class InvokeCommandAction : TriggerAction
    {
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.Register(nameof(Command), typeof(ICommand), typeof(InvokeCommandAction));

        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register(nameof(CommandParameter), typeof(object), typeof(InvokeCommandAction));

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        /// <summary>
        /// The event arguments passed in are ignored; the library can hand them to the command when
        /// PassEventArgsToCommand is set, which this stub lacks.
        /// </summary>
        protected override void OnInvoke(object parameter)
        {
            if (Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }

        protected override Freezable CreateInstanceCore()
        {
            return new InvokeCommandAction();
        }
    }
}
