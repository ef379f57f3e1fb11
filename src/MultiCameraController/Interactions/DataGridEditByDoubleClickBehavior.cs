/*
 * Limits DataGrid cell editing so that an edit started by the mouse goes ahead only on a double
 * click, and typed text never starts one. Edits started any other way are left alone.
 */
using MultiCameraController.Models.States;
using Prism.Commands;
using Microsoft.Xaml.Behaviors;
using System.Windows.Controls;
using System.Windows.Input;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(DataGrid))]
public class DataGridEditByDoubleClickBehavior : Behavior<DataGrid>
{
    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.BeginningEdit += BeginTraceNameEdit;
    }

    private void BeginTraceNameEdit(object? sender, DataGridBeginningEditEventArgs e)
    {
        if (e.EditingEventArgs is MouseButtonEventArgs mouseEventArgs)
        {
            // A single click reports ClickCount 1 and is cancelled, while a double click reports 2
            // and proceeds.
            if (mouseEventArgs.ClickCount < 2)
            {
                e.Cancel = true;
            }
        }
        else if (e.EditingEventArgs is TextCompositionEventArgs)
        {
            e.Cancel = true;
        }
    }
}
