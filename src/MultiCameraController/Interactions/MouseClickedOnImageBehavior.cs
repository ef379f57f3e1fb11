/*
 * Turns left-button presses on an Image into either a click report or a stream of drag deltas.
 * Every press records its position, and a release that stayed within the system drag thresholds
 * sends a ClickedInfo through OnMouseUpCommand. The press also sends a down command and captures
 * the mouse, but only when DoesControl and IsSilhouetteMode are on and
 * IsLimitControlSilhouetteMode is off. While the mouse is captured, each move sends the offset
 * since the previous move.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors;

using Prism.Commands;

namespace MultiCameraController.Interactions;

/// <summary>
/// Click payload: the press point and the image's rendered size, both floored to whole pixels, plus
/// the bound MacAddress.
/// </summary>
public class ClickedInfo
{
    public Point Position { get; set; }
    public Size ImageSize { get; set; }
    public string MacAddress { get; set; }
}

[TypeConstraint(typeof(Image))]
public class MouseClickedOnImageBehavior : Behavior<Image>
{
    public DelegateCommand<ClickedInfo> OnMouseUpCommand
    {
        get => (DelegateCommand<ClickedInfo>)GetValue(OnMouseUpCommandProperty);
        set => SetValue(OnMouseUpCommandProperty, value);
    }

    public DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseDownInfo> OnMouseDownCommand
    {
        get => (DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseDownInfo>)GetValue(OnMouseDownCommandProperty);
        set => SetValue(OnMouseDownCommandProperty, value);
    }

    public DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseMoveInfo> OnMouseMoveCommand
    {
        get => (DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseMoveInfo>)GetValue(OnMouseMoveCommandProperty);
        set => SetValue(OnMouseMoveCommandProperty, value);
    }

    public string MacAddress
    {
        get => (string)GetValue(MacAddressProperty);
        set => SetValue(MacAddressProperty, value);
    }

    public bool DoesControl
    {
        get => (bool)GetValue(DoesControlProperty);
        set => SetValue(DoesControlProperty, value);
    }

    public bool IsSilhouetteMode
    {
        get => (bool)GetValue(IsSilhouetteModeProperty);
        set => SetValue(IsSilhouetteModeProperty, value);
    }

    public bool IsLimitControlSilhouetteMode
    {
        get => (bool)GetValue(IsLimitControlSilhouetteModeProperty);
        set => SetValue(IsLimitControlSilhouetteModeProperty, value);
    }

    /// <summary>
    /// Last point seen during a drag; it advances on each captured move, so every delta is
    /// incremental.
    /// </summary>
    private Point _startPoint;
    /// <summary>
    /// Point where the button went down; it stays fixed for the release test and is reported as the
    /// click position.
    /// </summary>
    private Point _downPoint;

    public static readonly DependencyProperty OnMouseDownCommandProperty =
        DependencyProperty.Register("OnMouseDownCommand", typeof(DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseDownInfo>), typeof(MouseClickedOnImageBehavior));

    public static readonly DependencyProperty OnMouseUpCommandProperty =
        DependencyProperty.Register("OnMouseUpCommand", typeof(DelegateCommand<ClickedInfo>), typeof(MouseClickedOnImageBehavior));

    public static readonly DependencyProperty OnMouseMoveCommandProperty =
        DependencyProperty.Register("OnMouseMoveCommand", typeof(DelegateCommand<MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseMoveInfo>), typeof(MouseClickedOnImageBehavior));

    public static readonly DependencyProperty MacAddressProperty =
        DependencyProperty.Register("MacAddress", typeof(string), typeof(MouseClickedOnImageBehavior));

    public static readonly DependencyProperty DoesControlProperty =
        DependencyProperty.Register("DoesControl", typeof(bool), typeof(MouseClickedOnImageBehavior));

    public static readonly DependencyProperty IsSilhouetteModeProperty =
        DependencyProperty.Register("IsSilhouetteMode", typeof(bool), typeof(MouseClickedOnImageBehavior));

    public static readonly DependencyProperty IsLimitControlSilhouetteModeProperty =
        DependencyProperty.Register("IsLimitControlSilhouetteMode", typeof(bool), typeof(MouseClickedOnImageBehavior));

    internal void OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        // Compares the release point with the press point. With thresholds of 4, a release 3 and 2
        // pixels away counts as a click, while one 5 pixels across sends nothing.
        var currentPosition = e.GetPosition(AssociatedObject);
        var delta = currentPosition - _downPoint;

        // ドラッグでなくクリックの場合
        if (SystemParameters.MinimumHorizontalDragDistance >= Math.Abs(delta.X) &&
            SystemParameters.MinimumVerticalDragDistance >= Math.Abs(delta.Y))
        {
            var info = new ClickedInfo();
            // The reported position is the press point, not the release point.
            info.Position = new Point(Math.Floor(_downPoint.X), Math.Floor(_downPoint.Y));
            info.ImageSize = new Size(Math.Floor(AssociatedObject.ActualWidth), Math.Floor(AssociatedObject.ActualHeight));
            info.MacAddress = MacAddress;
            if (OnMouseUpCommand.CanExecute(info))
            {
                OnMouseUpCommand.Execute(info);
            }
        }

        // Capture is released after every release, whether it was a click or a drag.
        AssociatedObject.ReleaseMouseCapture();
    }

    protected override void OnAttached()
    {
        base.OnAttached();
        AssociatedObject.MouseLeftButtonDown += OnMouseDown;
        AssociatedObject.MouseLeftButtonUp += OnMouseUp;
        AssociatedObject.MouseMove += OnMouseMove;
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        var pos = e.GetPosition(AssociatedObject);

        if (!DoesControl || !IsSilhouetteMode)
            return;

        if (IsLimitControlSilhouetteMode)
            return;

        // Only moves made while this image holds capture produce deltas, and OnMouseDown takes
        // capture only after every mode check has passed.
        if (AssociatedObject.IsMouseCaptured)
        {
            var info = new MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseMoveInfo();
            // Delta since the previous move: going from (10,10) to (13,11) gives (3,1), and the
            // start point becomes (13,11).
            var delta = pos - _startPoint;
            info.Delta = new Point(delta.X, delta.Y);
            OnMouseMoveCommand.Execute(info);
            _startPoint = pos;
        }
    }

    /// <summary>
    /// ドラッグ開始
    /// </summary>
    private void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Both points are stored before the mode checks, so the click test in OnMouseUp works in
        // every mode.
        _startPoint = e.GetPosition(AssociatedObject);
        _downPoint = _startPoint;

        if (!DoesControl || !IsSilhouetteMode)
            return;

        if (IsLimitControlSilhouetteMode)
            return;

        var info = new MouseDragMoveOnSilhouetteBehavior.SilhouetteMouseDownInfo();
        info.MacAddress = MacAddress;
        info.ClickPoint = _startPoint;
        // Presses on the image itself are always sent with IsSilhouetteClick false.
        info.IsSilhouetteClick = false;
        OnMouseDownCommand.Execute(info);

        // Capturing after the down command keeps move and up events coming to this image even when
        // the pointer leaves it.
        AssociatedObject.CaptureMouse();
    }
}
