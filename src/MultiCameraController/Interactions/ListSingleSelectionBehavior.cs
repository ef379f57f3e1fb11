/*
 * Forwards a ListBox's current single selection to a bound command whenever the selection changes,
 * calling Execute only when CanExecute accepts the item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Xaml.Behaviors;

using Prism.Commands;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(System.Windows.Controls.ListBox))]
public class ListSingleSelectionBehavior : Behavior<ListBox>
{
    public DelegateCommand<object> Command
    {
        get => (DelegateCommand<object>)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.SelectionChanged += OnSelectionChanged;
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ListBox listBox)
        {
            // SelectedItem is null once the selection is cleared, and that null goes to CanExecute
            // and Execute like any other item.
            var item = listBox.SelectedItem;
            if (Command.CanExecute(item))
            {
                Command.Execute(item);
            }
        }
    }

    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register("Command", typeof(DelegateCommand<object>), typeof(ListSingleSelectionBehavior));
}
