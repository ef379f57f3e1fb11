/*
 * Provides an IsFullScreen attached property that switches the hosting window to borderless
 * maximized mode when it is set to true, and back when it is set to false. On entry it saves the
 * window's style, state and topmost flag in a second attached property on the same object, and on
 * exit it reads them back. The target can be the window itself or any element inside it.
 */
using System.Windows;

namespace MultiCameraController.Interactions;

public class FullScreenAttachedBehavior
{
    public static readonly DependencyProperty IsFullScreenProperty = DependencyProperty.RegisterAttached(
        "IsFullScreen", typeof(bool), typeof(FullScreenAttachedBehavior),
        new PropertyMetadata(false, OnIsFullScreenChanged));

    public static bool GetIsFullScreen(DependencyObject obj)
    {
        return (bool)obj.GetValue(IsFullScreenProperty);
    }

    public static void SetIsFullScreen(DependencyObject obj, bool value)
    {
        obj.SetValue(IsFullScreenProperty, value);
    }


    #region 全画面表示で使用

    public static readonly DependencyProperty OldValueProperty = DependencyProperty.RegisterAttached(
        "OldValue", typeof(BackupState), typeof(FullScreenAttachedBehavior), new PropertyMetadata(null));

    private static BackupState GetOldValue(DependencyObject obj)
    {
        return (BackupState)obj.GetValue(OldValueProperty);
    }

    private static void SetOldValue(DependencyObject obj, BackupState value)
    {
        obj.SetValue(OldValueProperty, value);
    }

    private static void OnIsFullScreenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var win = d as Window;
        win ??= Window.GetWindow(d);

        if ((bool)e.NewValue)
        {
            var oldValue = new BackupState
            {
                WindowStyle = win.WindowStyle,
                WindowState = win.WindowState,
                TopMost = win.Topmost
            };

            SetOldValue(d, oldValue);

            win.Topmost = true;

            win.WindowStyle = WindowStyle.None;
            // If the window was already maximized, setting Maximized again would change nothing.
            // Going through Minimized first makes a real state change happen with the borderless
            // style in place.
            win.WindowState = WindowState.Minimized;
            win.WindowState = WindowState.Maximized;

            win.Topmost = false;
        }
        else
        {
            // The backup is read from the same object d that received true, so the property has to
            // be cleared on that same element.
            var oldValue = GetOldValue(d);

            win.WindowStyle = WindowStyle.SingleBorderWindow;
            win.WindowState = oldValue.WindowState;
            win.Topmost = oldValue.TopMost;
        }
    }

    public class BackupState
    {
        public WindowStyle WindowStyle { get; set; }
        public WindowState WindowState { get; set; }
        public bool TopMost { get; set; }
    }

    #endregion
}
