/*
 * Window-level key handling: key-down goes through the preview stage to a down command and key-up
 * goes to an up command, both as KeyInfo values. First presses that the command accepts are marked
 * handled, and repeated arrow keys are swallowed. The bound IsPTZFkeyPressed flag decides whether
 * Alt+F4 is released again at the end: while the flag is true, Alt+F4 keeps whatever Handled value
 * the earlier branches set.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Xaml.Behaviors;
using Prism.Commands;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(Window))]
public class KeyDownUpBehaviorWindow : Behavior<Window>
{
    /// <summary>
    /// This is registered with default metadata, so it starts as false and binds one-way unless the
    /// binding says otherwise.
    /// </summary>
    public static readonly DependencyProperty IsPTZFkeyPressedProperty =
        DependencyProperty.Register(nameof(IsPTZFkeyPressed), typeof(bool), typeof(KeyDownUpBehaviorWindow));

    public bool IsPTZFkeyPressed
    {
        get => (bool)GetValue(IsPTZFkeyPressedProperty);
        set => SetValue(IsPTZFkeyPressedProperty, value);
    }

    public static readonly DependencyProperty KeyDownCommandProperty =
        DependencyProperty.Register(nameof(KeyDownCommand), typeof(DelegateCommand<KeyInfo>), typeof(KeyDownUpBehaviorWindow));

    public DelegateCommand<KeyInfo> KeyDownCommand
    {
        get => (DelegateCommand<KeyInfo>)GetValue(KeyDownCommandProperty);
        set => SetValue(KeyDownCommandProperty, value);
    }
    
    public static readonly DependencyProperty KeyUpCommandProperty =
        DependencyProperty.Register(nameof(KeyUpCommand), typeof(DelegateCommand<KeyInfo>), typeof(KeyDownUpBehaviorWindow));

    public DelegateCommand<KeyInfo> KeyUpCommand
    {
        get => (DelegateCommand<KeyInfo>)GetValue(KeyUpCommandProperty);
        set => SetValue(KeyUpCommandProperty, value);
    }

    /// <summary>
    /// Only these keys have their auto-repeat swallowed when the command does not execute them.
    /// </summary>
    readonly Key[] _haveMeaningKeys =
    {
        Key.Right,
        Key.Left,
        Key.Up,
        Key.Down,
    };

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.PreviewKeyDown += OnKeyDown;
        AssociatedObject.KeyUp += OnKeyUp;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.PreviewKeyDown -= OnKeyDown;
        AssociatedObject.KeyUp -= OnKeyUp;
    }

    private void OnKeyDown(object sender, KeyEventArgs e)
    {
        var keyInfo = new KeyInfo()
        {
            Key = e.Key,
            ModifierKeys = e.KeyboardDevice.Modifiers
        };

        // A first press that the command accepts is marked handled before Execute runs. A repeat
        // is never executed, even when CanExecute returns true.
        if (KeyDownCommand.CanExecute(keyInfo) && e.IsRepeat == false)
        {
            e.Handled = true; //上書きされたくないので処理を止める
            KeyDownCommand.Execute(keyInfo);
        }
        else if(e.IsRepeat && _haveMeaningKeys.Contains(keyInfo.Key))
        {
            //ビデオ停止・一時停止中に矢印キーを押すとパトランプが変わるので、停止する
            //矢印キーは通過したい事も多いので矢印キーのみの停止にしている
            e.Handled = true;
        }

        //Alt+F4は通過させる
        //F(21)キー押下中はControl + SystemKey + Leftになる
        if (e.SystemKey == Key.F4 && keyInfo.ModifierKeys == ModifierKeys.Alt
            && !IsPTZFkeyPressed)
        {
            // Example: an Alt+F4 that the down command accepts is first marked handled, then reset
            // to unhandled here, unless IsPTZFkeyPressed is true, in which case it stays handled.
            e.Handled = false;
        }
    }

    private void OnKeyUp(object? sender, KeyEventArgs e)
    {
        var keyInfo = new KeyInfo()
        {
            Key = e.Key,
            ModifierKeys = e.KeyboardDevice.Modifiers
        };

        // Releases run the up command whenever it accepts the key; the key-up event is never
        // marked handled.
        if (KeyUpCommand.CanExecute(keyInfo))
        {
            KeyUpCommand.Execute(keyInfo);
        }
    }
}
