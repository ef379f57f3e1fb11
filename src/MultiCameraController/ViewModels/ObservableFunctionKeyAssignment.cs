/*
 * Editable row of the key assignment list that pairs a fixed controller function with a key and
 * its modifiers. Setting Key or ModifierKeys raises change notification for GestureString, the
 * text the view shows. IsChanged compares Key with PreviousKey, which is set here only at
 * construction, so IsChanged stays true after an edit until something outside resets PreviousKey.
 * IsError and Guidance are set from outside to flag a clash with another function, and FocusLost
 * lets a listener react when the input box loses focus.
 */
using System.Windows.Input;
using MultiCameraController.Models.States;
using MultiCameraController.Properties;
using Prism.Mvvm;

namespace MultiCameraController.ViewModels
{
    /// <summary>
    /// キーアサイン一覧の1行(操作と割り当てたキー)
    /// </summary>
    public class ObservableFunctionKeyAssignment : BindableBase
    {
        /// <summary>
        /// キー
        /// </summary>
        private Key _key;

        /// <summary>
        /// 修飾キー
        /// </summary>
        private ModifierKeys _modifierKeys;

        /// <summary>
        /// エラーか
        /// </summary>
        private bool _isError;

        /// <summary>
        /// 案内文
        /// </summary>
        private string _guidance = string.Empty;

        /// <summary>
        /// 入力欄からフォーカスが外れた
        /// </summary>
        public event Action? FocusLost;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="function">操作</param>
        /// <param name="key">キー</param>
        /// <param name="modifierKeys">修飾キー</param>
        public ObservableFunctionKeyAssignment(ControllerFunction function, Key key, ModifierKeys modifierKeys)
        {
            Function = function;
            _key = key;
            _modifierKeys = modifierKeys;
            // Starts equal to Key, so a new row reports IsChanged as false.
            PreviousKey = key;
        }

        /// <summary>
        /// 操作
        /// </summary>
        public ControllerFunction Function { get; }

        /// <summary>
        /// 操作の表示名
        /// </summary>
        public string FunctionText => Resources.ResourceManager.GetString($"function{Function}", Resources.Culture);

        /// <summary>
        /// キー(入力されるとキーの表示が変わる)
        /// </summary>
        public Key Key
        {
            get => _key;
            // The notification is raised under GestureString, not Key, so the display text
            // refreshes while bindings on Key itself get no notification.
            set => SetProperty(ref _key, value, nameof(GestureString));
        }

        /// <summary>
        /// 修飾キー(入力されるとキーの表示が変わる)
        /// </summary>
        public ModifierKeys ModifierKeys
        {
            get => _modifierKeys;
            // GestureString lists the modifiers in Ctrl, Shift, Alt order followed by the key
            // name. For example, Shift and Control with A gives "Ctrl+Shift+A". The result is
            // empty whenever Key is None, whatever the modifiers are.
            set => SetProperty(ref _modifierKeys, value, nameof(GestureString));
        }

        /// <summary>
        /// 最後に確定したキー
        /// </summary>
        public Key PreviousKey { get; set; }

        /// <summary>
        /// 最後に確定してからキーが変わったか
        /// </summary>
        public bool IsChanged => Key != PreviousKey;

        /// <summary>
        /// キーの表示(例: Ctrl+Shift+A)
        /// </summary>
        public string GestureString => Key == Key.None
            ? string.Empty
            : string.Join("+", new[] { (ModifierKeys.Control, "Ctrl"), (ModifierKeys.Shift, "Shift"), (ModifierKeys.Alt, "Alt") }
                .Where(m => ModifierKeys.HasFlag(m.Item1))
                .Select(m => m.Item2)
                .Append(Key.ToString()));

        /// <summary>
        /// 他の操作と同じキーか(エラーでなくなると案内文を消す)
        /// </summary>
        public bool IsError
        {
            get => _isError;
            set
            {
                // Clearing the error also clears Guidance; setting it to true leaves Guidance for
                // the caller to fill in.
                SetProperty(ref _isError, value);
                if (!value)
                {
                    Guidance = string.Empty;
                }
            }
        }

        /// <summary>
        /// 案内文
        /// </summary>
        public string Guidance
        {
            get => _guidance;
            set => SetProperty(ref _guidance, value);
        }

        /// <summary>
        /// 入力欄からフォーカスが外れたことを知らせる
        /// </summary>
        public void NotifyFocusLost()
        {
            // With no subscriber, the null-conditional call does nothing.
            FocusLost?.Invoke();
        }
    }
}
