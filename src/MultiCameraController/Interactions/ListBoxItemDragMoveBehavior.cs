/*
 * Lets the user reorder ListBox items by dragging, using drop and mouse handlers added to the item
 * container style. A mouse-down records a start point, unless the item holds a controlled camera
 * whose click mode reserves the press for image interaction. Moving past the system drag distance
 * with the left button down starts a drag. A drop on a different item sends the old and new
 * indexes to the bound command.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MultiCameraController.ViewModels;
using Prism.Commands;
using Microsoft.Xaml.Behaviors;
using System.Linq;
using MultiCameraController.Models.States;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(ListBox))]
public class ListBoxItemDragMoveBehavior : Behavior<ListBox>
{
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command), typeof(DelegateCommand<ChangedOrder>), typeof(ListBoxItemDragMoveBehavior));

    public DelegateCommand<ChangedOrder> Command
    {
        get => (DelegateCommand<ChangedOrder>)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    /// <summary>
    /// This is the press position relative to the item. Null means no drag may start: before any
    /// press, after a drop, or after a press reserved for camera interaction.
    /// </summary>
    Point? _startPoint;

    /// <summary>
    /// Buffer filled by ResultCallback during one hit test and cleared at the start of each test.
    /// </summary>
    List<FrameworkElement> _hitResults = new();

    protected override void OnAttached()
    {
        base.OnAttached();

        // The existing container style is changed in place and reassigned, so the ListBox needs an
        // ItemContainerStyle set before this behavior attaches.
        AssociatedObject.ItemContainerStyle = CreateDragableStyle(AssociatedObject.ItemContainerStyle);
    }

    private Style CreateDragableStyle(Style defaultStyle)
    {
        defaultStyle.Setters.Add(new Setter(UIElement.AllowDropProperty, true));

        defaultStyle.Setters.Add(new EventSetter(ListBoxItem.PreviewMouseLeftButtonDownEvent, (MouseButtonEventHandler)OnMouseDown));
        defaultStyle.Setters.Add(new EventSetter(ListBoxItem.PreviewMouseMoveEvent, (MouseEventHandler)OnMouseMove));
        defaultStyle.Setters.Add(new EventSetter(UIElement.DropEvent, (DragEventHandler)OnDrop));

        return defaultStyle;
    }

    private void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is ListBoxItem item)
        {
            _startPoint = e.GetPosition(item);
            if (item.Content is MonitoredCamera camera)
            {
                if (camera.DoesControl)
                {
                    // In Silhouette mode, any press on a controlled camera blocks dragging. In
                    // Crop mode, only a press on an element tagged as a crop does, so the rest of
                    // the item can still be dragged.
                    if (((camera.ClickImageMode == ClickImageMode.Crop && IsHitCrop(item, _startPoint.Value))
                                || camera.ClickImageMode == ClickImageMode.Silhouette))
                    {
                        _startPoint = null;
                    }
                }
            }
        }
    }

    private bool IsHitCrop(ListBoxItem item, Point p)
    {
        if (item.Content is MonitoredCamera camera)
        {
            if (camera.DoesControl && IsHitCropTag(item, _startPoint.Value, CropTag.Crop1))
            {
                return true;
            }
            if (camera.DoesControl && IsHitCropTag(item, _startPoint.Value, CropTag.Crop2))
            {
                return true;
            }
        }
        return false;
    }

    private bool IsHitCropTag(ListBoxItem item, Point p, string targetTag)
    {
        _hitResults.Clear();
        VisualTreeHelper.HitTest(
                item,
                new HitTestFilterCallback(FilterCallback),
                new HitTestResultCallback(ResultCallback),
                new PointHitTestParameters(p));
        if(_hitResults.Any(c => c.Tag?.ToString() == targetTag))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Filters the HitTest target.
    /// This method also filters invisible element.
    /// </summary>
    /// <param name="target">context target</param>
    /// <returns>result behavior</returns>
    private HitTestFilterBehavior FilterCallback(DependencyObject target)
    {
        if (target is FrameworkElement cameraFrame)
        {
            if (cameraFrame.Visibility != Visibility.Visible || cameraFrame.Opacity <= 0)
            {
                // Hidden or fully transparent elements and their children are skipped, so an
                // invisible crop marker cannot block a drag.
                return HitTestFilterBehavior.ContinueSkipSelfAndChildren;
            }
        }

        return HitTestFilterBehavior.Continue;
    }

    private HitTestResultBehavior ResultCallback(HitTestResult result)
    {
        _hitResults.Add(result.VisualHit as FrameworkElement);

        return HitTestResultBehavior.Continue;
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (sender is ListBoxItem item && _startPoint != null && e.LeftButton == MouseButtonState.Pressed
            && IsDragStartable(_startPoint.Value, e.GetPosition(item)))
        {
            item.IsSelected = true;
            // DoDragDrop blocks until the drag ends. The item's DataContext is the payload that
            // OnDrop retrieves by type.
            DragDrop.DoDragDrop(item, item.DataContext, DragDropEffects.Move);
        }
    }

    private void OnDrop(object sender, DragEventArgs e)
    {
        if (sender is ListBoxItem dest && AssociatedObject.SelectedItem is not null)
        {
            var list = dest.DataContext;
            var items = AssociatedObject.Items;
            // The payload is read using the drop target's runtime type as the format, so data of
            // another type yields index -1.
            var source = items.IndexOf(e.Data.GetData(list.GetType()));
            var target = items.IndexOf(list);

            AssociatedObject.SelectedItem = null;
            _startPoint = null;
            e.Handled = true;

            // Example: dragging the item at index 0 onto index 2 executes ChangedOrder(0, 2);
            // dropping an item onto itself sends nothing.
            if (source != target)
            {
                Command.Execute(new ChangedOrder(source, target));
            }
        }
    }

    private bool IsDragStartable(Point s, Point e)
    {
        var diff = e - s;

        // A drag starts only when the movement exceeds the system minimum on either axis, so a
        // small jitter during a click does not start one.
        return SystemParameters.MinimumHorizontalDragDistance < Math.Abs(diff.X) ||
               SystemParameters.MinimumVerticalDragDistance < Math.Abs(diff.Y);
    }
}

/// <summary>
/// Old and new item indexes of a drag reorder, as passed to the bound command.
/// </summary>
public class ChangedOrder
{
    public ChangedOrder(int from, int to)
    {
        From = from;
        To = to;
    }

    public int From { get; }
    public int To { get; }
}
