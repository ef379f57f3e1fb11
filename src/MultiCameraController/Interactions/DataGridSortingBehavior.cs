/*
 * Replaces the DataGrid's own sorting with a bound command. When a column header is clicked, the
 * behavior works out the next direction, shows it on the column, and passes the column's sort path
 * and that direction to the command. It then marks the event handled.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using MultiCameraController.Models.States;
using Prism.Commands;
using Microsoft.Xaml.Behaviors;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(DataGrid))]
public class DataGridSortingBehavior : Behavior<DataGrid>
{
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command), typeof(DelegateCommand<ListSortInfomation>), typeof(DataGridSortingBehavior));

    public DelegateCommand<ListSortInfomation> Command
    {
        get => (DelegateCommand<ListSortInfomation>)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.Sorting += OnSortingChanged;
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();
        AssociatedObject.Sorting -= OnSortingChanged;
    }

    private void OnSortingChanged(object? sender, DataGridSortingEventArgs e)
    {
        // The direction toggles: Ascending becomes Descending, while both Descending and no
        // direction yet (null) become Ascending, so the first click on a column sorts ascending.
        var listSortInfomation = new ListSortInfomation()
        {
            SortPath = e.Column.SortMemberPath,
            SortDirection =
                 e.Column.SortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending
        };

        e.Column.SortDirection = listSortInfomation.SortDirection;
        if (Command.CanExecute(listSortInfomation)) Command.Execute(listSortInfomation);

        // Marking the event handled stops the grid from applying a sort of its own, so row order
        // comes only from whatever the command does.
        e.Handled = true;
    }
}
