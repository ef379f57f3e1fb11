/*
 * When any mouse button is pressed on a thumbnail Image, marks the preset or trace it shows as
 * selected and shows its tooltip. Which one is chosen depends on the type of the image's
 * DataContext.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors;

using MultiCameraController.ViewModels;

using Prism.Commands;

namespace MultiCameraController.Interactions;

[TypeConstraint(typeof(Image))]
public class MouseDownOnthumbnailBehavior : Behavior<Image>
{
    public static readonly DependencyProperty OnMouseDownCommandProperty =
        DependencyProperty.Register("OnMouseDownCommand", typeof(DelegateCommand<ClickedInfo>), typeof(MouseDownOnthumbnailBehavior));

    public DelegateCommand<ClickedInfo> OnMouseDownCommand
    {
        get => (DelegateCommand<ClickedInfo>)GetValue(OnMouseDownCommandProperty);
        set => SetValue(OnMouseDownCommandProperty, value);
    }

    internal void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        if (sender is Image image)
        {
            if (image.DataContext is ObservablePreset preset)
            {
                preset.IsSelected = true;
                preset.VisibleTooltip();
                // Returning here means a preset context is never also tested as a trace.
                return;
            }

            if (image.DataContext is ObservableTrace trace)
            {
                trace.IsSelected = true;
                trace.VisibleTooltip();
            }
        }
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        // PreviewMouseDown is the tunnelling event, raised for every mouse button before any
        // bubbling MouseDown handlers on the image run.
        AssociatedObject.PreviewMouseDown += OnMouseDown;
    }
}
