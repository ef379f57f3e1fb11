/*
 * Turns left-button drags on the attached element into three bound commands: a press command with
 * the start point, a move command with incremental deltas, and a release command with the camera's
 * MAC address. Mouse capture serves as the drag state. The press captures only when control is
 * allowed and silhouette mode is on without the limit mode, and move and release act only while
 * the element holds capture. _startPoint is shared between the handlers and advanced after every
 * move, so each delta is relative to the previous event, not to the drag start.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

using Microsoft.Xaml.Behaviors;

using Prism.Commands;

namespace MultiCameraController.Interactions
{
    /// <summary>
    /// 自動追尾のシルエットをドラッグして動かすBehavior
    /// 位置はシルエットを載せている要素(映像の上のCanvas)に対する座標で渡す
    /// </summary>
    [TypeConstraint(typeof(FrameworkElement))]
    public class MouseDragMoveOnSilhouetteBehavior : Behavior<FrameworkElement>
    {
        /// <summary>
        /// ドラッグ開始の情報
        /// </summary>
        public class SilhouetteMouseDownInfo
        {
            public string MacAddress { get; set; }
            public Point ClickPoint { get; set; }
            /// <summary>
            /// OnMouseDown always sets this to true.
            /// </summary>
            public bool IsSilhouetteClick { get; set; }
        }

        /// <summary>
        /// ドラッグ中の移動量
        /// </summary>
        public class SilhouetteMouseMoveInfo
        {
            /// <summary>
            /// Movement since the previous move event (or since the press), measured in the parent
            /// element's coordinates.
            /// </summary>
            public Point Delta { get; set; }
        }

        /// <summary>
        /// ドラッグ終了の情報
        /// </summary>
        public class SilhouetteMouseUpInfo
        {
            public string MacAddress { get; set; }
        }

        /// <summary>
        /// Each command is invoked directly from its handler, so each must be bound whenever its
        /// event can pass the handler's checks.
        /// </summary>
        public static readonly DependencyProperty OnDragMouseDownCommandProperty =
            DependencyProperty.Register("OnDragMouseDownCommand", typeof(DelegateCommand<SilhouetteMouseDownInfo>), typeof(MouseDragMoveOnSilhouetteBehavior));

        public static readonly DependencyProperty OnDragMouseMoveCommandProperty =
            DependencyProperty.Register("OnDragMouseMoveCommand", typeof(DelegateCommand<SilhouetteMouseMoveInfo>), typeof(MouseDragMoveOnSilhouetteBehavior));

        public static readonly DependencyProperty OnDragMouseUpCommandProperty =
            DependencyProperty.Register("OnDragMouseUpCommand", typeof(DelegateCommand<SilhouetteMouseUpInfo>), typeof(MouseDragMoveOnSilhouetteBehavior));

        public static readonly DependencyProperty MacAddressProperty =
            DependencyProperty.Register("MacAddress", typeof(string), typeof(MouseDragMoveOnSilhouetteBehavior));

        /// <summary>
        /// Drag start requires DoesControl and IsSilhouetteMode to be true and
        /// IsLimitControlSilhouetteMode to be false. These are read only when the button is
        /// pressed.
        /// </summary>
        public static readonly DependencyProperty DoesControlProperty =
            DependencyProperty.Register("DoesControl", typeof(bool), typeof(MouseDragMoveOnSilhouetteBehavior));

        public static readonly DependencyProperty IsSilhouetteModeProperty =
            DependencyProperty.Register("IsSilhouetteMode", typeof(bool), typeof(MouseDragMoveOnSilhouetteBehavior));

        public static readonly DependencyProperty IsLimitControlSilhouetteModeProperty =
            DependencyProperty.Register("IsLimitControlSilhouetteMode", typeof(bool), typeof(MouseDragMoveOnSilhouetteBehavior));

        public DelegateCommand<SilhouetteMouseDownInfo> OnDragMouseDownCommand
        {
            get => (DelegateCommand<SilhouetteMouseDownInfo>)GetValue(OnDragMouseDownCommandProperty);
            set => SetValue(OnDragMouseDownCommandProperty, value);
        }

        public DelegateCommand<SilhouetteMouseMoveInfo> OnDragMouseMoveCommand
        {
            get => (DelegateCommand<SilhouetteMouseMoveInfo>)GetValue(OnDragMouseMoveCommandProperty);
            set => SetValue(OnDragMouseMoveCommandProperty, value);
        }

        public DelegateCommand<SilhouetteMouseUpInfo> OnDragMouseUpCommand
        {
            get => (DelegateCommand<SilhouetteMouseUpInfo>)GetValue(OnDragMouseUpCommandProperty);
            set => SetValue(OnDragMouseUpCommandProperty, value);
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
        /// Last pointer position seen, in the parent's coordinates. It is set on press and advanced
        /// after every move.
        /// </summary>
        private Point _startPoint;

        /// <summary>
        /// Subscribes the three handlers to the associated element. OnDetaching removes the same
        /// handlers, so none runs after the behavior is detached.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.MouseLeftButtonDown += OnMouseDown;
            AssociatedObject.MouseMove += OnMouseMove;
            AssociatedObject.MouseLeftButtonUp += OnMouseUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.MouseLeftButtonDown -= OnMouseDown;
            AssociatedObject.MouseMove -= OnMouseMove;
            AssociatedObject.MouseLeftButtonUp -= OnMouseUp;
        }

        /// <summary>
        /// シルエットを載せている要素に対するマウス位置
        /// </summary>
        private Point GetPosition(MouseEventArgs e)
        {
            // Positions are measured against the visual parent that holds the silhouette. If there
            // is no parent, or the parent is not an IInputElement, the element itself is used.
            // Measured against the moving element, coordinates would shift whenever the silhouette
            // moves.
            return e.GetPosition(VisualTreeHelper.GetParent(AssociatedObject) as IInputElement ?? AssociatedObject);
        }

        /// <summary>
        /// ドラッグ開始
        /// </summary>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // With any other combination of the three flags, the event is left unhandled, so it
            // continues to route to other handlers and no drag starts.
            if (!DoesControl || !IsSilhouetteMode || IsLimitControlSilhouetteMode)
                return;

            _startPoint = GetPosition(e);

            var info = new SilhouetteMouseDownInfo();
            info.MacAddress = MacAddress;
            info.ClickPoint = _startPoint;
            info.IsSilhouetteClick = true;
            // The press command runs before capture is taken, with the same point that becomes the
            // first reference for deltas.
            OnDragMouseDownCommand.Execute(info);

            // Capture keeps move and release events coming to this element even after the pointer
            // leaves it. IsMouseCaptured is the flag the other two handlers test.
            AssociatedObject.CaptureMouse();
            // Marks the press handled so it stops routing up to ancestor elements.
            e.Handled = true;
        }

        /// <summary>
        /// ドラッグ中
        /// </summary>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves without capture, such as hovering or moves after capture is lost, are ignored.
            if (!AssociatedObject.IsMouseCaptured)
                return;

            var pos = GetPosition(e);
            var info = new SilhouetteMouseMoveInfo();
            // Example: a press at (100, 50) followed by moves to (104, 53) and (110, 53) produces
            // deltas (4, 3) and then (6, 0).
            var delta = pos - _startPoint;
            // Subtracting two Points gives a Vector, which is turned back into a Point because
            // Delta is declared as a Point.
            info.Delta = new Point(delta.X, delta.Y);
            OnDragMouseMoveCommand.Execute(info);
            // Advancing the reference point makes each delta incremental. A receiver that needs
            // the total displacement has to sum the deltas.
            _startPoint = pos;
        }

        /// <summary>
        /// ドラッグ終了
        /// </summary>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A release without an accepted press holds no capture, so it does nothing and is left
            // unhandled.
            if (!AssociatedObject.IsMouseCaptured)
                return;

            // Capture is released before the release command runs, so IsMouseCaptured is already
            // false during that command and later moves are ignored.
            AssociatedObject.ReleaseMouseCapture();

            var info = new SilhouetteMouseUpInfo();
            info.MacAddress = MacAddress;
            // The release info carries only the MAC address and no final position, so the last
            // move delta is the final position update.
            OnDragMouseUpCommand.Execute(info);
            e.Handled = true;
        }
    }
}
