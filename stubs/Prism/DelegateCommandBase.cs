// Stand-in for the Prism library, written for MultiCameraController: holds only the members the program calls.
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Common part of DelegateCommand and DelegateCommand&lt;T&gt;: CanExecuteChanged, IsActive and the
    /// observed properties.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand, IActiveAware
    {
        private readonly SynchronizationContext _synchronizationContext = SynchronizationContext.Current;
        private readonly HashSet<string> _observedProperties = new HashSet<string>();
        private bool _isActive;

        public event EventHandler CanExecuteChanged;

        public event EventHandler IsActiveChanged;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                if (_isActive == value)
                {
                    return;
                }

                _isActive = value;
                IsActiveChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raises CanExecuteChanged, on the thread that created the command when it had a synchronization context.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
            {
                return;
            }

            if (_synchronizationContext != null && _synchronizationContext != SynchronizationContext.Current)
            {
                _synchronizationContext.Post(_ => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        void ICommand.Execute(object parameter) => ExecuteCore(parameter);

        bool ICommand.CanExecute(object parameter) => CanExecuteCore(parameter);

        protected abstract void ExecuteCore(object parameter);

        protected abstract bool CanExecuteCore(object parameter);

        /// <summary>
        /// Raises CanExecuteChanged whenever the owner of the property named by () => Property raises
        /// PropertyChanged for it.
        /// </summary>
        protected void ObservesPropertyCore<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression.Body is not MemberExpression member
                || member.Expression is not ConstantExpression owner
                || owner.Value is not INotifyPropertyChanged notifier)
            {
                throw new ArgumentException("The expression must be () => Property of an object that implements INotifyPropertyChanged.", nameof(propertyExpression));
            }

            var propertyName = member.Member.Name;
            if (!_observedProperties.Add(propertyName))
            {
                return;
            }

            notifier.PropertyChanged += (_, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == propertyName)
                {
                    RaiseCanExecuteChanged();
                }
            };
        }
    }
}
