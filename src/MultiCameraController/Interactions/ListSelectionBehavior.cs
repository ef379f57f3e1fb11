/*
 * Caps how many items a ListBox may have selected and reports the selection to a bound command.
 * Each SelectionChanged first asks CanExecute with the live SelectedItems list. It then either
 * trims one entry beyond the cap or passes the whole list to Execute.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using Microsoft.Xaml.Behaviors;

using Prism.Commands;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(System.Windows.Controls.ListBox))]
public class ListSelectionBehavior : Behavior<ListBox>
{
    public DelegateCommand<IList> Command
    {
        get => (DelegateCommand<IList>)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    /// <summary>
    /// Cap used while MaxSelectionValue is not set; it is registered as that property's metadata
    /// default.
    /// </summary>
    private const int DefaultValue = 999;

    public int MaxSelectionValue
    {
        get => (int)GetValue(MaxSelectionValueProperty);
        set => SetValue(MaxSelectionValueProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();

        AssociatedObject.SelectionChanged += OnSelectionChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        AssociatedObject.SelectionChanged -= OnSelectionChanged;
    }

    private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (sender is ListBox listBox && Command.CanExecute(listBox.SelectedItems))
        {
            // With a cap of 3 and a fourth item selected, the count 4 exceeds 3 and the entry at
            // index 3 is removed. That removal raises SelectionChanged again, and on re-entry the
            // count of 3 reaches Execute.
            if (listBox.SelectedItems.Count > MaxSelectionValue)
            {
                listBox.SelectedItems.RemoveAt(MaxSelectionValue);
            }
            else
            {
                Command.Execute(listBox.SelectedItems);
            }
        }
    }

    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register("Command", typeof(DelegateCommand<IList>), typeof(ListSelectionBehavior));

    public static readonly DependencyProperty MaxSelectionValueProperty =
        DependencyProperty.Register("MaxSelectionValue", typeof(int), typeof(ListSelectionBehavior),
            new PropertyMetadata(DefaultValue));
}
