/*
 * Drives moving and resizing of a crop frame shown by a CropFrame control. A left press chooses a
 * CropDragMode from whether the frame is position-fixed and whether the press fell in the 5-pixel
 * border, then sends a MouseDownInfo and captures the mouse. Captured moves send either resize
 * info with the press and current points or a move delta. A release, or capture lost any other
 * way, sends a MouseUpInfo once and clears the mode, while uncaptured moves only set the cursor.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using Microsoft.Xaml.Behaviors;

using MultiCameraController.Models.States;
using MultiCameraController.Views.Extentions;

using Prism.Commands;

namespace MultiCameraController.Interactions;

/// <summary>
/// Payload sent when a crop drag starts, carrying the mode chosen for that drag.
/// </summary>
public class MouseDownInfo
{
    public string MacAddress { get; set; }
    public TargetCrop CurrentTargetCrop { get; set; }
    public CropDragMode CurrentCropDragMode { get; set; }
}

/// <summary>
/// Payload sent when a crop drag ends, whether by release or by losing capture.
/// </summary>
public class MouseUpInfo
{
    public string MacAddress { get; set; }
    public TargetCrop CurrentTargetCrop { get; set; }
    public CropDragMode CurrentCropDragMode { get; set; }
}

/// <summary>
/// Payload for a move drag; Delta is the offset from the press point, not from the previous move.
/// </summary>
public class MouseMoveInfo
{
    public TargetCrop CurrentTargetCrop { get; set; }
    public Point Delta { get; set; }
}

/// <summary>
/// Payload for a resize drag; the edge or corner is recomputed from StartPoint on every move.
/// </summary>
public class MouseSizeChangeInfo
{
    public string MacAddress { get; set; }
    public TargetCrop CurrentTargetCrop { get; set; }
    public Point StartPoint { get; set; }
    public Point EndPoint { get; set; }
    public DragStartDirection CurrentDirection { get; set; }
}

/// <summary>
/// Although the constraint names UserControl, the code casts AssociatedObject to CropFrame for
/// IsFixed and the crop number, so on any other control those casts throw.
/// </summary>
[TypeConstraint(typeof(UserControl))]
public class MouseDragMoveOnCropBehavior : Behavior<UserControl>
{
    public static readonly DependencyProperty OnDragMouseDownCommandProperty =
        DependencyProperty.Register("OnDragMouseDownCommand", typeof(DelegateCommand<MouseDownInfo>), typeof(MouseDragMoveOnCropBehavior));

    public static readonly DependencyProperty OnDragMouseUpCommandProperty =
        DependencyProperty.Register("OnDragMouseUpCommand", typeof(DelegateCommand<MouseUpInfo>), typeof(MouseDragMoveOnCropBehavior));

    public static readonly DependencyProperty OnDragMouseMoveCommandProperty =
        DependencyProperty.Register("OnDragMouseMoveCommand", typeof(DelegateCommand<MouseMoveInfo>), typeof(MouseDragMoveOnCropBehavior));

    public static readonly DependencyProperty OnDragMouseSizeChangeCommandProperty =
        DependencyProperty.Register("OnDragMouseSizeChangeCommand", typeof(DelegateCommand<MouseSizeChangeInfo>), typeof(MouseDragMoveOnCropBehavior));

    public static readonly DependencyProperty MacAddressProperty =
        DependencyProperty.Register("MacAddress", typeof(string), typeof(MouseDragMoveOnCropBehavior));

    public static readonly DependencyProperty DoesControlProperty =
        DependencyProperty.Register("DoesControl", typeof(bool), typeof(MouseDragMoveOnCropBehavior));

    public static readonly DependencyProperty IsSilhouetteModeProperty =
        DependencyProperty.Register("IsSilhouetteMode", typeof(bool), typeof(MouseDragMoveOnCropBehavior));

    public DelegateCommand<MouseDownInfo> OnDragMouseDownCommand
    {
        get => (DelegateCommand<MouseDownInfo>)GetValue(OnDragMouseDownCommandProperty);
        set => SetValue(OnDragMouseDownCommandProperty, value);
    }

    public DelegateCommand<MouseUpInfo> OnDragMouseUpCommand
    {
        get => (DelegateCommand<MouseUpInfo>)GetValue(OnDragMouseUpCommandProperty);
        set => SetValue(OnDragMouseUpCommandProperty, value);
    }

    public DelegateCommand<MouseMoveInfo> OnDragMouseMoveCommand
    {
        get => (DelegateCommand<MouseMoveInfo>)GetValue(OnDragMouseMoveCommandProperty);
        set => SetValue(OnDragMouseMoveCommandProperty, value);
    }

    public DelegateCommand<MouseSizeChangeInfo> OnDragMouseSizeChangeCommand
    {
        get => (DelegateCommand<MouseSizeChangeInfo>)GetValue(OnDragMouseSizeChangeCommandProperty);
        set => SetValue(OnDragMouseSizeChangeCommandProperty, value);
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

    /// <summary>
    /// Mode of the drag in progress. It is set on press and reset to None on release or capture
    /// loss, and while it is None, up events are ignored.
    /// </summary>
    private CropDragMode _cropDragMode;

    /// <summary>
    /// PositionFixのフラグ
    /// PositionFixのときはDragStartDirection.Noneとならないようにするためのフラグ
    /// </summary>
    private bool IsFixed => ((CropFrame)this.AssociatedObject).CurrentCropFigure.IsFixed;

    /// <summary>
    /// Behavior に関連付けられている <see cref="DependencyObject"/> にマウスイベントをアタッチするオーバーライド。
    /// </summary>
    protected override void OnAttached()
    {
        base.OnAttached();
        this.AssociatedObject.MouseLeftButtonDown += OnMouseDown;
        this.AssociatedObject.MouseLeftButtonUp += OnMouseUp;
        this.AssociatedObject.MouseMove += OnMouseMove;
        // The capture-change hook ends a drag when capture goes away without a left-button
        // release.
        this.AssociatedObject.IsMouseCapturedChanged += OnMouseCapturedChanged;
    }

    /// <summary>
    /// ドラッグ終了
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMouseUp(object sender, MouseButtonEventArgs e)
    {
        if (_cropDragMode == CropDragMode.None)
            return;

        var info = new MouseUpInfo();
        info.MacAddress = this.MacAddress;
        info.CurrentTargetCrop = GetCurrentTargetCrop();
        info.CurrentCropDragMode = _cropDragMode;

        // The mode is cleared before capture is released because ReleaseMouseCapture raises
        // IsMouseCapturedChanged. With the mode already None, OnMouseCapturedChanged returns early
        // and no second up command is sent.
        OnDragMouseUpCommand.Execute(info);

        _cropDragMode = CropDragMode.None;

        this.AssociatedObject.ReleaseMouseCapture();
    }

    /// <summary>
    /// マウスキャプチャが解除された際の処理
    /// アプリフォーカスロスト以外で発火することはない
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMouseCapturedChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // アプリフォーカスロスト(キャプチャが解除された場合)
        if (AssociatedObject.IsMouseCaptured != true)
        {
            // The mode is still set only when capture ended without going through OnMouseUp, and
            // the same up payload is sent so the drag is closed once.
            if (_cropDragMode == CropDragMode.None)
                return;

            var info = new MouseUpInfo();
            info.MacAddress = this.MacAddress;
            info.CurrentTargetCrop = GetCurrentTargetCrop();
            info.CurrentCropDragMode = _cropDragMode;
            OnDragMouseUpCommand.Execute(info);
            _cropDragMode = CropDragMode.None;
        }
    }

    /// <summary>
    /// Press position; it is not advanced during the drag, so move deltas and resize end points are
    /// always measured from it.
    /// </summary>
    private Point _startPoint;

    /// <summary>
    /// ドラッグ開始
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Cleared first so that a press rejected by the checks below leaves no drag for the up
        // handler to finish.
        _cropDragMode = CropDragMode.None;

        if (!DoesControl)
            return;

        // シルエットアクティブ時はシルエットのBehaviorが動作
        if (IsSilhouetteMode)
            return;

        _startPoint = e.GetPosition(this.AssociatedObject);

        // A fixed frame is always moved, even when pressed on its border, so it never enters
        // resize mode.
        if (IsFixed == true)
        {
            // PositionFixはリサイズしない
            _cropDragMode = CropDragMode.CropMove;
        }
        else if (CheckDirection(_startPoint) != DragStartDirection.None)
        {
            _cropDragMode = CropDragMode.CropSizeChange;
        }
        else
        {
            _cropDragMode = CropDragMode.CropMove;
        }

        var info = new MouseDownInfo();
        info.MacAddress = this.MacAddress;
        info.CurrentTargetCrop = GetCurrentTargetCrop();
        info.CurrentCropDragMode = _cropDragMode;
        OnDragMouseDownCommand.Execute(info);

        this.AssociatedObject.CaptureMouse();
    }

    /// <summary>
    /// ドラッグ中
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        if (!DoesControl)
            return;

        // シルエットアクティブ時はシルエットのBehaviorが動作
        if (IsSilhouetteMode)
            return;

        if (AssociatedObject.IsMouseCaptured == true)
        {
            var p = e.GetPosition(this.AssociatedObject);

            if (_cropDragMode == CropDragMode.CropSizeChange)
            {
                var info = new MouseSizeChangeInfo();
                info.MacAddress = this.MacAddress;
                info.CurrentTargetCrop = GetCurrentTargetCrop();
                info.StartPoint = _startPoint;
                info.EndPoint = p;
                // The direction is taken again from the press point against the control's current
                // size, so it matches the press-time result while that size is unchanged.
                info.CurrentDirection = this.CheckDirection(this._startPoint);
                OnDragMouseSizeChangeCommand.Execute(info);
                return;
            }

            if (_cropDragMode == CropDragMode.CropMove)
            {
                var info = new MouseMoveInfo();
                info.CurrentTargetCrop = GetCurrentTargetCrop();
                // Cumulative offset: pressing at (10,10) and moving to (15,12) then (20,14) sends
                // (5,2) and then (10,4).
                var delta = p - _startPoint;
                info.Delta = new Point(delta.X, delta.Y);
                OnDragMouseMoveCommand.Execute(info);
                return;
            }
        }
        else
        {
            // ドラッグ開始前の方向確認
            var p = e.GetPosition(this.AssociatedObject);

            // Without capture the pointer is only hovering, so the cursor shows what a press here
            // would start: SizeAll for a fixed frame or the interior, a sizing arrow on the
            // border.
            if (IsFixed)
            {
                AssociatedObject.Cursor = Cursors.SizeAll;
                return;
            }

            switch (CheckDirection(p))
            {
                case DragStartDirection.Left:
                case DragStartDirection.Right:
                    AssociatedObject.Cursor = Cursors.SizeWE;
                    break;
                case DragStartDirection.Top:
                case DragStartDirection.Bottom:
                    AssociatedObject.Cursor = Cursors.SizeNS;
                    break;
                case DragStartDirection.TopLeft:
                case DragStartDirection.BottomRight:
                    AssociatedObject.Cursor = Cursors.SizeNWSE;
                    break;
                case DragStartDirection.TopRight:
                case DragStartDirection.BottomLeft:
                    AssociatedObject.Cursor = Cursors.SizeNESW;
                    break;
                case DragStartDirection.None:
                    AssociatedObject.Cursor = Cursors.SizeAll;
                    return;
            }
        }
    }

    /// <summary>
    /// Classifies a point in control coordinates against a 5-pixel border, testing the four corner
    /// squares before the edges so corners win. For a 100 by 50 control, (97,2) is TopRight,
    /// (50,48) is Bottom because 48 is at least 45, and (50,20) is None.
    /// </summary>
    private DragStartDirection CheckDirection(Point p)
    {
        var cornerLength = 5;
        var length = 5;
        var o = AssociatedObject;

        if (p.X <= cornerLength && p.Y <= length)
        {
            return DragStartDirection.TopLeft;
        }

        if ((o.ActualWidth - cornerLength) <= p.X && p.Y <= length)
        {
            return DragStartDirection.TopRight;
        }

        if (p.X <= cornerLength && (o.ActualHeight - length) <= p.Y)
        {
            return DragStartDirection.BottomLeft;
        }

        if ((o.ActualWidth - cornerLength) <= p.X && (o.ActualHeight - length) <= p.Y)
        {
            return DragStartDirection.BottomRight;
        }

        // On a control narrower than 10 pixels the left and right bands overlap, and Left wins
        // because it is tested first.
        if (p.X <= length)
        {
            return DragStartDirection.Left;
        }

        if ((o.ActualWidth - length) <= p.X)
        {
            return DragStartDirection.Right;
        }

        if (p.Y <= length)
        {
            return DragStartDirection.Top;
        }

        if ((o.ActualHeight - length) <= p.Y)
        {
            return DragStartDirection.Bottom;
        }

        return DragStartDirection.None;
    }

    /// <summary>
    /// Maps the CropFrame's CurrentCropNumber to a TargetCrop: 1 gives Crop1, 2 gives Crop2, and
    /// any other number gives None.
    /// </summary>
    private TargetCrop GetCurrentTargetCrop()
    {
        var cropNumber = ((CropFrame)AssociatedObject).CurrentCropNumber;
        TargetCrop target;

        switch (cropNumber)
        {
            case 1:
                target = TargetCrop.Crop1;
                break;
            case 2:
                target = TargetCrop.Crop2;
                break;
            default:
                target = TargetCrop.None;
                break;
        }

        return target;
    }
}
