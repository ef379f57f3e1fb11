// Stand-in for the Prism library, written for MultiCameraController: holds only the members the program calls.
using System.Collections;

namespace Prism.Services.Dialogs
{
    public enum ButtonResult
    {
        None = 0,
        OK = 1,
    }

    public interface IDialogParameters
    {
        void Add(string key, object value);

        bool ContainsKey(string key);

        /// <summary>
        /// The value under the key, or default(T) when there is none.
        /// </summary>
        T GetValue<T>(string key);

        bool TryGetValue<T>(string key, out T value);
    }

    /// <summary>
    /// Named values handed to a dialog when it opens, or back from it when it closes.
    /// </summary>
    public class DialogParameters : IDialogParameters, IEnumerable<KeyValuePair<string, object>>
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void Add(string key, object value)
        {
            _values.Add(key, value);
        }

        public bool ContainsKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public T GetValue<T>(string key)
        {
            return TryGetValue(key, out T value) ? value : default;
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            if (_values.TryGetValue(key, out var stored))
            {
                if (stored is T typed)
                {
                    value = typed;
                    return true;
                }

                if (stored == null && default(T) == null)
                {
                    value = default;
                    return true;
                }

                if (stored is IConvertible)
                {
                    var targetType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                    value = (T)Convert.ChangeType(stored, targetType);
                    return true;
                }

                throw new InvalidCastException($"The dialog parameter '{key}' is a {stored.GetType()}, not a {typeof(T)}.");
            }

            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public interface IDialogResult
    {
        ButtonResult Result { get; }

        IDialogParameters Parameters { get; }
    }

    public class DialogResult : IDialogResult
    {
        public DialogResult()
            : this(ButtonResult.None)
        {
        }

        public DialogResult(ButtonResult result)
            : this(result, new DialogParameters())
        {
        }

        public DialogResult(ButtonResult result, IDialogParameters parameters)
        {
            Result = result;
            Parameters = parameters ?? new DialogParameters();
        }

        public ButtonResult Result { get; }

        public IDialogParameters Parameters { get; }
    }

    /// <summary>
    /// A view model shown by IDialogService. It asks to close by raising RequestClose.
    /// </summary>
    public interface IDialogAware
    {
        string Title { get; }

        event Action<IDialogResult> RequestClose;

        bool CanCloseDialog();

        void OnDialogClosed();

        void OnDialogOpened(IDialogParameters parameters);
    }

    public interface IDialogService
    {
        /// <summary>
        /// Shows the dialog registered under the name and returns when it has closed; the callback gets its result.
        /// </summary>
        void ShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback);

        /// <summary>
        /// Shows the dialog registered under the name and returns at once; the callback gets its result when it closes.
        /// </summary>
        void Show(string name, IDialogParameters parameters, Action<IDialogResult> callback);
    }
}
