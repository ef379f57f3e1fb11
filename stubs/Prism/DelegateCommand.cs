// Stand-in for the Prism library, written for MultiCameraController: holds only the members the program calls.
using System.Linq.Expressions;

namespace Prism.Commands
{
    /// <summary>
    /// A command without a parameter that calls the given delegates.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute()
        {
            _executeMethod();
        }

        public bool CanExecute()
        {
            return _canExecuteMethod();
        }

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            // Observing the same property name a second time is ignored here, where Prism throws
            // ArgumentException.
            ObservesPropertyCore(propertyExpression);
            return this;
        }

        protected override void ExecuteCore(object parameter) => Execute();

        protected override bool CanExecuteCore(object parameter) => CanExecute();
    }

    /// <summary>
    /// A command with a parameter of type T that calls the given delegates.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod)
            : this(executeMethod, _ => true)
        {
        }

        /// <summary>
        /// Prism rejects a T that is a non-nullable value type with InvalidCastException; this stub
        /// accepts any T.
        /// </summary>
        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter)
        {
            _executeMethod(parameter);
        }

        public bool CanExecute(T parameter)
        {
            return _canExecuteMethod(parameter);
        }

        public DelegateCommand<T> ObservesProperty<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            ObservesPropertyCore(propertyExpression);
            return this;
        }

        protected override void ExecuteCore(object parameter) => Execute(parameter == null ? default : (T)parameter);

        protected override bool CanExecuteCore(object parameter) => CanExecute(parameter == null ? default : (T)parameter);
    }
}
