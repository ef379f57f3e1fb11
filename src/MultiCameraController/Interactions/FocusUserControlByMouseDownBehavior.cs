/*
 * Gives keyboard focus to a UserControl whenever a mouse button is pressed over it, so that
 * keyboard events are then routed to it.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Xaml.Behaviors;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(UserControl))]
public class FocusUserControlByMouseDownBehavior : Behavior<UserControl>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.MouseDown += FocusOnUserControl;
    }

    private void FocusOnUserControl(object sender, RoutedEventArgs e)
    {
        (sender as UserControl).Focus();
    }
}
