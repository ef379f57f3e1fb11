/*
 * Forwards key presses and releases on a UserControl to two bound commands as KeyInfo values.
 * Key-down is caught at the preview stage. A first press that the down command accepts is marked
 * handled before the command runs, while auto-repeated arrow keys are swallowed without running
 * any command. Alt+F4 is always let through again at the end.
 */
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;
using System.Windows.Input;
using Prism.Commands;
using System;
using System.Windows;
using System.Reactive;
using System.Linq;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(UserControl))]
public class KeyDownUpBehaviorUserControl : Behavior<UserControl>
{
    public static readonly DependencyProperty KeyDownCommandProperty =
        DependencyProperty.Register(nameof(KeyDownCommand), typeof(DelegateCommand<KeyInfo>), typeof(KeyDownUpBehaviorUserControl));

    public DelegateCommand<KeyInfo> KeyDownCommand
    {
        get => (DelegateCommand<KeyInfo>)GetValue(KeyDownCommandProperty);
        set => SetValue(KeyDownCommandProperty, value);
    }
    
    public static readonly DependencyProperty KeyUpCommandProperty =
        DependencyProperty.Register(nameof(KeyUpCommand), typeof(DelegateCommand<KeyInfo>), typeof(KeyDownUpBehaviorUserControl));

    public DelegateCommand<KeyInfo> KeyUpCommand
    {
        get => (DelegateCommand<KeyInfo>)GetValue(KeyUpCommandProperty);
        set => SetValue(KeyUpCommandProperty, value);
    }

    /// <summary>
    /// Only these arrow keys have their auto-repeat swallowed, even when the down command rejects
    /// them; other repeated keys pass on.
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

        // CanExecute is checked before IsRepeat, so the command is also asked about repeats, but a
        // repeat is never executed.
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
        if (e.SystemKey == Key.F4 && keyInfo.ModifierKeys == ModifierKeys.Alt)
        {
            // With Alt held, WPF reports F4 in SystemKey while e.Key is Key.System. This check
            // therefore runs after the branches above and overrides whatever Handled value they
            // set.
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

        if (KeyUpCommand.CanExecute(keyInfo))
        {
            KeyUpCommand.Execute(keyInfo);
        }
    }
}
