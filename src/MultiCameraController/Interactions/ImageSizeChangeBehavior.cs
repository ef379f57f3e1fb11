/*
 * Reports an Image's rendered size to a bound command each time layout changes it, so the view
 * model can track the dimensions shown on screen.
 */
using MultiCameraController.Models.States;
using Prism.Commands;
using Microsoft.Xaml.Behaviors;
using System.Windows;
using System.Windows.Controls;

namespace MultiCameraController.Interactions;

public class ImageSizeChangeBehavior : Behavior<Image>
{
    public static readonly DependencyProperty CommandProperty =
        DependencyProperty.Register(nameof(Command), typeof(DelegateCommand<ActualSize>), typeof(ImageSizeChangeBehavior));

    public DelegateCommand<ActualSize> Command
    {
        get => (DelegateCommand<ActualSize>)GetValue(CommandProperty);
        set => SetValue(CommandProperty, value);
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.SizeChanged += OnSizeChanged;
    }

    private void OnSizeChanged(object sender, SizeChangedEventArgs e)
    {
        // A new ActualSize is built for each event, so each change reaches the command as its own
        // object.
        var actualSize = new ActualSize()
        {
            Height = AssociatedObject.ActualHeight,
            Width = AssociatedObject.ActualWidth,
        };
        // The command is optional: if nothing is bound, or CanExecute refuses, the size change is
        // ignored.
        if (Command != null && Command.CanExecute(actualSize)) Command.Execute(actualSize);
    }
}
