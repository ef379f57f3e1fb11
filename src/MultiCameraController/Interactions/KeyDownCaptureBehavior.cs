/*
 * Turns a TextBox into a shortcut recorder. Each key press that is not a repeat, and is not Tab or
 * a bare modifier key, is written together with the current modifiers into the two-way Key and
 * Modifier properties. All keys except Tab are marked handled at the preview stage, so the text
 * box receives no typed characters, and Tab can still move focus.
 */
using Prism.Commands;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(TextBox))]
public class KeyDownCaptureBehavior : Behavior<TextBox>
{
    public static readonly DependencyProperty KeyProperty =
        DependencyProperty.Register(nameof(Key), typeof(Key), typeof(KeyDownCaptureBehavior),
        new FrameworkPropertyMetadata(Key.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public static readonly DependencyProperty ModifierProperty =
        DependencyProperty.Register(nameof(Modifier), typeof(ModifierKeys), typeof(KeyDownCaptureBehavior),
        new FrameworkPropertyMetadata(ModifierKeys.None, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    /// <summary>
    /// Modifier keys pressed alone are never recorded, so pressing Ctrl before a letter does not
    /// overwrite the capture with Ctrl itself. Key.System is also skipped, and it is what e.Key
    /// holds while Alt is down.
    /// </summary>
    readonly Key[] _ignoreKeys = { Key.Tab, Key.LeftCtrl, Key.RightCtrl, Key.LeftShift, Key.RightShift, Key.LeftAlt, Key.RightAlt, Key.System };

    public Key Key
    {
        get => (Key)GetValue(KeyProperty);
        set => SetValue(KeyProperty, value);
    }    

    public ModifierKeys Modifier
    {
        get => (ModifierKeys)GetValue(ModifierProperty);
        set => SetValue(ModifierProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.PreviewKeyDown += OnKeyDown;
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        if (e.IsRepeat == false && _ignoreKeys.Contains(e.Key) == false)
        {
            Key = e.Key;
            Modifier = Keyboard.Modifiers;
        }

        //バインディングのあるボタンを押下で起動するとExecuteが複数回動くのが気になるので同様の設定を行うのは止めます
        //アクセラレータキーの発動が抑止されます。マイナビの資料に 
        //DataGridにRowEditBeginningイベント（入力開始イベント）にハンドラを指定して、
        //特定のキーの入力を抑止する方法では、「アクセラレータキーの発動が抑止されるため」、
        //エンドユーザー様が「マッピングしているアクセラレータキーを入力した場合に」一部機能が使用できません。
        //とありました
        //なお、VSではControl+Sで保存はされていました
        //https://social.msdn.microsoft.com/Forums/ja-JP/e88c3b3d-fafb-45fc-a97b-1badb91817f9/ctrls?forum=wpfja
        if (e.Key != Key.Tab)
        {
            e.Handled = true;
        }
    }
}
