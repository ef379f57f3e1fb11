/*
 * Takes over digit and x/z key input in a TextBox. For these keys the behavior writes the
 * character itself at the caret, replacing any selection, and marks both key-down and key-up as
 * handled so no later handler sees them. All other keys pass through unchanged.
 */
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MultiCameraController.Interactions;

public class KeyDownUpSnatchBehavior : Behavior<TextBox>
{
    /// <summary>
    /// Top-row and numpad digits 1 to 9 map to the same character. Zero is not in the map, so the 0
    /// keys are typed normally.
    /// </summary>
    private Dictionary<Key, string> _keyToChar = new Dictionary<Key, string>
    {
        { Key.D1, "1" },
        { Key.D2, "2" },
        { Key.D3, "3" },
        { Key.D4, "4" },
        { Key.D5, "5" },
        { Key.D6, "6" },
        { Key.D7, "7" },
        { Key.D8, "8" },
        { Key.D9, "9" },
        { Key.NumPad1, "1" },
        { Key.NumPad2, "2" },
        { Key.NumPad3, "3" },
        { Key.NumPad4, "4" },
        { Key.NumPad5, "5" },
        { Key.NumPad6, "6" },
        { Key.NumPad7, "7" },
        { Key.NumPad8, "8" },
        { Key.NumPad9, "9" },
        { Key.X, "x" },
        { Key.Z, "z" },
    };

    public static string ApplyCapital(string c, ModifierKeys modifier, bool capsLocked)
    {
        Dictionary<string, string> targetLetters = new()
        {
            {"x", "X" },
            {"z", "Z" },
        };

        // Upper case is chosen when exactly one of Caps Lock and Shift is on. For example, 'x'
        // with Shift and no Caps Lock gives 'X', and with both gives 'x'.
        if (targetLetters.Keys.Contains(c) && capsLocked ^ (modifier & ModifierKeys.Shift) > 0)
        {
            return targetLetters[c];
        }
        return c;
    }

    /// <summary>
    /// e.Keyが数字かアルファベットの場合、post関数（キーイベントを受け取って処理する）を呼んで
    /// キーイベントの送信抑制。
    /// post関数はnullでもOK（キーイベントの送信抑制のみ）
    /// </summary>
    private KeyEventHandler SnatchKey(Action<object, KeyEventArgs> post)
    {
        return (sender, e) =>
        {
            if (_keyToChar.Keys.Contains(e.Key))
            {
                post?.Invoke(sender, e);
                e.Handled = true;
            }
        };
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        // 押下中の処理
        AssociatedObject.KeyDown += SnatchKey(
            (sender, e) =>
            {
                var textBox = sender as TextBox;
                var s = textBox.SelectionStart;
                // Capital処理
                textBox.Text = textBox.Text.Remove(s, textBox.SelectionLength).Insert(s,
                    ApplyCapital(_keyToChar[e.Key], e.KeyboardDevice.Modifiers,
                    System.Console.CapsLock));
                // The caret moves one place past the insertion point, because each mapped key
                // inserts exactly one character.
                textBox.Select(s + 1, 0);
            });
        // 送信停止のみ行い、処理は行わない
        AssociatedObject.KeyUp += SnatchKey(null);
    }
}
