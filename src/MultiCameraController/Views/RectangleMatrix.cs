/*
 * Draws and edits a grid of square cells over a displayed image on a WPF canvas, and keeps that
 * grid in sync with a bound cell array in image pixel coordinates. A first left drag spans an
 * outline whose corners hold the corner cells. Later drags move the whole grid, move one inner
 * cell within a limited range, or pull a corner, which re-places all cells through an OpenCV
 * perspective transform from an axis-aligned reference box. Canvas positions in
 * RectanglesInfoToDraw are multiplied by _scale to publish RectanglesInfo, and incoming arrays are
 * divided by it. Mouse events are also forwarded to bound commands.
 */
using MultiCameraController.Models.States;
using OpenCvSharp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Point = System.Drawing.Point;

namespace MultiCameraController.Views
{
    /// <summary>
    /// Several methods index Children directly, so its layout is fixed. Children 0 to 3 are the
    /// black outline lines, 4 to 7 are the white outline lines drawn over them, and from 8 on each
    /// entry of RectanglesInfoToDraw adds four lines in array order. Entry k therefore owns
    /// children 8 + 4k to 11 + 4k.
    /// </summary>
    public class RectangleMatrix : Canvas
    {
        /// <summary>
        /// Default for the integer properties, and the coordinate used when a right click resets
        /// the stored press and release points.
        /// </summary>
        private const int DefaultValue = 0;
        /// <summary>
        /// Largest distance, in canvas units, between a press and an outline corner for that corner
        /// to be grabbed. Both the press-time check and SetMovePoint use it.
        /// </summary>
        private const int SelectRectangleEdgeWidth = 50;
        /// <summary>
        /// Set while the left button is held after a press outside measure mode; mouse-move
        /// handling does nothing without it.
        /// </summary>
        private bool _isDrag = false;
        /// <summary>
        /// False until a grid exists, and while false a drag spans a new outline. It becomes true
        /// on release or leave once children exist, or when the bound array supplies rectangles;
        /// after that, drags edit the grid instead.
        /// </summary>
        private bool _isDrawing = false;
        /// <summary>
        /// Corner nearest the press, if within SelectRectangleEdgeWidth, found on left press. A
        /// corner drag only starts when this is not None.
        /// </summary>
        private SelectedEdge _nowSelectedEdge = SelectedEdge.None;
        /// <summary>
        /// Corner latched by SetMovePoint on the first corner-drag move and cleared on release or
        /// leave. One drag therefore keeps moving the same corner even when the cursor comes near
        /// another corner.
        /// </summary>
        private SelectedEdge _selectedEdge = SelectedEdge.None;
        private bool _moveMacbethChart = false;
        /// <summary>
        /// Last move position that was handled, so that a move event at the same integer position
        /// is ignored.
        /// </summary>
        private Point _oldPoint = new Point(0, 0);
        private Point _mouseDownPoint = new Point(0, 0);
        private Point _mouseUpPoint = new Point(0, 0);
        /// <summary>
        /// Side length, in canvas units, of the square around a cell's layout center inside which a
        /// single dragged cell must stay. AdjustRectangleCenterPoint uses half of it in each
        /// direction.
        /// </summary>
        private int _limitMovingRange;
        /// <summary>
        /// Index into RectanglesInfoToDraw of the inner cell being dragged, or null. The four
        /// corner cells are never chosen because they define the outline.
        /// </summary>
        private int? _moveRectangleIndex = null;
        /// <summary>
        /// Layout center of each grid cell, at index (Column - 1) * RectangleRow + (Row - 1).
        /// InitializeRectangleInfo sizes it, and it is refreshed whenever the grid is laid out,
        /// translated, rescaled or transformed.
        /// </summary>
        private Point[] _limitMovingRangeCenterPoints;
        /// <summary>
        /// Axis-aligned quadrilateral used as the source of the perspective transform; the current
        /// outline is the destination.
        /// </summary>
        private RectanglePoints _referenceRectanglePoints;
        /// <summary>
        /// Cells laid out evenly inside the reference quadrilateral. HomographyTransform maps their
        /// centers, matched by Row and Column, onto the current outline.
        /// </summary>
        private RectangleControl[] _referenceRectanglesInfo;
        /// <summary>
        /// Copy of the last array given to the RectanglesInfo setter. The change callback compares
        /// against it to decide whether an incoming array is new.
        /// </summary>
        private RectangleControl[] _oldRectanglesInfo;
        /// <summary>
        /// Backing store for RectanglesInfoToDraw, in canvas coordinates.
        /// </summary>
        private RectangleControl[] _rectanglesInfoToDraw;
        /// <summary>
        /// Image pixels per canvas unit, set by UpdateScale. Canvas values are multiplied by it to
        /// get image values, and image values are divided by it.
        /// </summary>
        private double _scale;
        /// <summary>
        /// Set by the change callback just before it assigns converted view-model data to
        /// RectanglesInfoToDraw, so that the setter draws that data instead of publishing it back.
        /// The view-model branch clears it once it has drawn, and a rollback in
        /// CreateRectangleMatrix also clears it.
        /// </summary>
        private bool _isDrawChangeFromViewModel;

        /// <summary>
        /// All five command properties share CommandChanged, which moves the CanExecuteChanged
        /// subscription from the old command to the new one so that IsEnabled follows the commands.
        /// </summary>
        public static readonly DependencyProperty MouseLeftDownCommandProperty =
            DependencyProperty.Register("MouseLeftDownCommand", typeof(ICommand), typeof(RectangleMatrix), new PropertyMetadata(null, new PropertyChangedCallback(CommandChanged)));

        public static readonly DependencyProperty MouseLeftUpCommandProperty =
            DependencyProperty.Register("MouseLeftUpCommand", typeof(ICommand), typeof(RectangleMatrix), new PropertyMetadata(null, new PropertyChangedCallback(CommandChanged)));

        public static readonly DependencyProperty MouseRightDownCommandProperty =
            DependencyProperty.Register("MouseRightDownCommand", typeof(ICommand), typeof(RectangleMatrix), new PropertyMetadata(null, new PropertyChangedCallback(CommandChanged)));


        public static readonly DependencyProperty MouseMoveCommandProperty =
            DependencyProperty.Register("MouseMoveCommand", typeof(ICommand), typeof(RectangleMatrix), new PropertyMetadata(null, new PropertyChangedCallback(CommandChanged)));

        public static readonly DependencyProperty MouseWheelCommandProperty =
            DependencyProperty.Register("MouseWheelCommand", typeof(ICommand), typeof(RectangleMatrix), new PropertyMetadata(null, new PropertyChangedCallback(CommandChanged)));

        /// <summary>
        /// Outline corners in canvas coordinates, with no change callback. Only this control sets
        /// it, and it is null before a grid exists and after a reset.
        /// </summary>
        public static readonly DependencyProperty RectangleOutlinePointsProperty =
            DependencyProperty.Register("RectangleOutlinePoints", typeof(RectanglePoints), typeof(RectangleMatrix), new PropertyMetadata(null));

        /// <summary>
        /// The counts, width, image size, arrays and flags registered with OnValuePropertyChanged
        /// bind two-way by default. A binding's write therefore reaches the side effects in the CLR
        /// setters through that callback.
        /// </summary>
        public static readonly DependencyProperty RectangleRowProperty =
            DependencyProperty.Register("RectangleRow", typeof(int), typeof(RectangleMatrix), new FrameworkPropertyMetadata(DefaultValue, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty RectangleColumnProperty =
            DependencyProperty.Register("RectangleColumn", typeof(int), typeof(RectangleMatrix), new FrameworkPropertyMetadata(DefaultValue, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        public static readonly DependencyProperty RectangleWidthProperty =
            DependencyProperty.Register("RectangleWidth", typeof(int), typeof(RectangleMatrix), new FrameworkPropertyMetadata(DefaultValue, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        /// <summary>
        /// Displayed size of the image on the canvas. Neither property has a change callback, so
        /// only the CLR setters update the scale.
        /// </summary>
        public static readonly DependencyProperty ImageWidthProperty =
            DependencyProperty.Register("ImageWidth", typeof(double), typeof(RectangleMatrix), new PropertyMetadata(0d));

        public static readonly DependencyProperty ImageHeightProperty =
            DependencyProperty.Register("ImageHeight", typeof(double), typeof(RectangleMatrix), new PropertyMetadata(0d));

        public static readonly DependencyProperty ImageSizeProperty =
            DependencyProperty.Register("ImageSize", typeof(ColorMatchingImageSize), typeof(RectangleMatrix), new FrameworkPropertyMetadata(null, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        /// <summary>
        /// Bound cell array in image pixel coordinates. The control reads it from the view model
        /// and also writes its own edits into it.
        /// </summary>
        public static readonly DependencyProperty RectanglesInfoProperty =
            DependencyProperty.Register("RectanglesInfo", typeof(RectangleControl[]), typeof(RectangleMatrix), new FrameworkPropertyMetadata(null, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        /// <summary>
        /// Keys are cell indices into the cell arrays; the setter redraws the grid and highlights
        /// those cells.
        /// </summary>
        public static readonly DependencyProperty ErrorRectanglesInfoProperty =
            DependencyProperty.Register("ErrorRectanglesInfo", typeof(Dictionary<int, Color>), typeof(RectangleMatrix), new FrameworkPropertyMetadata(null, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        /// <summary>
        /// While true, a left press only sends its position to MouseLeftDownCommand, and right
        /// clicks are ignored.
        /// </summary>
        public static readonly DependencyProperty IsCheckedMeasureColorButtonProperty =
            DependencyProperty.Register("IsCheckedMeasureColorButton", typeof(bool), typeof(RectangleMatrix));

        /// <summary>
        /// Raised when a grid cell sits too near the image edge after an edit, and cleared when an
        /// edit leaves every cell inside.
        /// </summary>
        public static readonly DependencyProperty IsRectangleOutOfImageProperty =
            DependencyProperty.Register("IsRectangleOutOfImage", typeof(bool), typeof(RectangleMatrix), new FrameworkPropertyMetadata(false, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        /// <summary>
        /// When true, an array from the view model is drawn as given, and the outline is not
        /// rebuilt from its corner cells.
        /// </summary>
        public static readonly DependencyProperty SelectedPointExistsProperty =
            DependencyProperty.Register("SelectedPointExists", typeof(bool), typeof(RectangleMatrix), new FrameworkPropertyMetadata(false, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        /// <summary>
        /// Any change of this flag, to true or to false, makes the callback rebuild RectanglesInfo
        /// from the current canvas cells.
        /// </summary>
        public static readonly DependencyProperty ShouldUpdateRectanglesInfoProperty =
            DependencyProperty.Register("ShouldUpdateRectanglesInfo", typeof(bool), typeof(RectangleMatrix), new FrameworkPropertyMetadata(false, OnValuePropertyChanged)
            { BindsTwoWayByDefault = true });

        public RectangleMatrix()
        {
        }

        /// <summary>
        /// Plain CLR property passed to every command except the measure-mode press, which sends
        /// the pressed point instead. UpdateIsEnabled also tests CanExecute with it.
        /// </summary>
        [Category("Action")]
        [Localizability(LocalizationCategory.NeverLocalize)]
        [Bindable(true)]
        public object CommandParameter
        {
            get;
            set;
        }

        public ICommand MouseLeftDownCommand
        {
            get
            {
                return (ICommand)GetValue(MouseLeftDownCommandProperty);
            }
            set
            {
                SetValue(MouseLeftDownCommandProperty, value);
            }
        }

        public ICommand MouseLeftUpCommand
        {
            get
            {
                return (ICommand)GetValue(MouseLeftUpCommandProperty);
            }
            set
            {
                SetValue(MouseLeftUpCommandProperty, value);
            }
        }

        public ICommand MouseRightDownCommand
        {
            get
            {
                return (ICommand)GetValue(MouseRightDownCommandProperty);
            }
            set
            {
                SetValue(MouseRightDownCommandProperty, value);
            }
        }

        public ICommand MouseMoveCommand
        {
            get
            {
                return (ICommand)GetValue(MouseMoveCommandProperty);
            }
            set
            {
                SetValue(MouseMoveCommandProperty, value);
            }
        }

        public ICommand MouseWheelCommand
        {
            get
            {
                return (ICommand)GetValue(MouseWheelCommandProperty);
            }
            set
            {
                SetValue(MouseWheelCommandProperty, value);
            }
        }

        public RectanglePoints RectangleOutlinePoints
        {
            get
            {
                return (RectanglePoints)GetValue(RectangleOutlinePointsProperty);
            }
            set
            {
                SetValue(RectangleOutlinePointsProperty, value);
            }
        }
        /// <summary>
        /// Assigning this property is how edits get published. Outside a view-model update, the
        /// array is scaled to image coordinates and written to RectanglesInfo, which is why many
        /// methods assign it to itself after changing cells in place.
        /// </summary>
        public RectangleControl[] RectanglesInfoToDraw
        {
            get { return _rectanglesInfoToDraw; }
            set
            {
                var oldValue = _rectanglesInfoToDraw;
                _rectanglesInfoToDraw = value;

                // null設定時の前処理
                if (value == null)
                {
                    Children.Clear();
                    RectanglesInfo = null;
                    RectangleOutlinePoints = null;
                    IsRectangleOutOfImage = false;
                    _isDrag = false;
                    _isDrawing = false;
                    _moveRectangleIndex = null;
                    _moveMacbethChart = false;
                    return;
                }

                // An empty array is stored but is neither drawn nor published.
                if (value.Length == 0)
                {
                    return;
                }

                // View-model branch: the array already holds canvas coordinates converted by the
                // change callback, so it is drawn and not published back.
                if (_isDrawChangeFromViewModel)
                {
                    if (IsSameRectanglesInfo(oldValue, value))
                    {
                        return;
                    }

                    // Without selected points, the outline is rebuilt from the corner cells using
                    // the column-major cell order. For 6 rows and 4 columns, the corners are
                    // indices 0, 5, 23 and 18 for top-left, top-right, bottom-right and
                    // bottom-left.
                    if (!SelectedPointExists)
                    {
                        RectangleOutlinePoints = new RectanglePoints(
                                 value.First().CenterPoint,
                                 value[RectangleRow - 1].CenterPoint,
                                 value[RectangleRow * RectangleColumn - 1].CenterPoint,
                                 value[RectangleRow * (RectangleColumn - 1)].CenterPoint);

                        // The reference is the axis-aligned box spanned by the top-left and
                        // bottom-right corners. ReCalcHomography lays the grid out evenly in it
                        // and maps it onto the outline, which may be skewed.
                        _referenceRectanglePoints = new RectanglePoints(
                                 RectangleOutlinePoints.TopLeft,
                                 new Point(RectangleOutlinePoints.BottomRight.X, RectangleOutlinePoints.TopLeft.Y),
                                 RectangleOutlinePoints.BottomRight,
                                 new Point(RectangleOutlinePoints.TopLeft.X, RectangleOutlinePoints.BottomRight.Y));

                        ReCalcHomography();
                    }

                    // While the flag is still set, this self-assignment reaches the sameness check
                    // with the same array on both sides and returns there.
                    RectanglesInfoToDraw = RectanglesInfoToDraw;
                    CreateNormalRectangles();
                    // Cleared only after drawing, so that the nested assignment above stays in the
                    // view-model branch.
                    _isDrawChangeFromViewModel = false;

                    SetRectanglesLimitMovingRange();

                    return;
                }

                // Publishing branch: each cell is copied with its center and size multiplied by
                // _scale and rounded. With _scale 2, a canvas center of (100, 50) and width 20
                // become (200, 100) and 40.
                var rectanglesToDraw = new List<RectangleControl>();

                foreach (var rectangle in value)
                {
                    rectanglesToDraw.Add(new RectangleControl()
                    {
                        CenterPoint = new Point(
                        (int)Math.Round(rectangle.CenterPoint.X * _scale),
                        (int)Math.Round(rectangle.CenterPoint.Y * _scale)),
                        RectangleWidth = (int)Math.Round(rectangle.RectangleWidth * _scale),
                        RectangleHeight = (int)Math.Round(rectangle.RectangleHeight * _scale),
                        Row = rectangle.Row,
                        Column = rectangle.Column,
                        SelectedPointNumber = rectangle.SelectedPointNumber
                    });
                }

                RectanglesInfo = rectanglesToDraw.ToArray();
            }
        }
        public RectangleControl[] RectanglesInfo
        {
            get
            {
                return (RectangleControl[])GetValue(RectanglesInfoProperty);
            }
            set
            {
                // The snapshot is taken before SetValue because the change callback runs inside
                // SetValue and compares the incoming array with it. A copy is kept so that later
                // in-place edits of the cells do not alter the snapshot.
                _oldRectanglesInfo = CreateRectangleControlClone(value);
                SetValue(RectanglesInfoProperty, value);
            }
        }

        public Dictionary<int, Color> ErrorRectanglesInfo
        {
            get
            {
                return (Dictionary<int, Color>)GetValue(ErrorRectanglesInfoProperty);
            }
            set
            {
                SetValue(ErrorRectanglesInfoProperty, value);
                // A new error set redraws everything from canvas state. CreateErrorRectangles then
                // recolors by child index, which relies on the outline having been added before
                // the cells.
                if (RectanglesInfoToDraw == null)
                {
                    return;
                }
                if (RectangleOutlinePoints == null)
                {
                    return;
                }
                Children.Clear();
                CreateOutlineRectangle(RectangleOutlinePoints);
                foreach (var lines in RectanglesInfoToDraw.Select(a => a.CreateRectangle(a.CenterPoint, a.RectangleWidth, a.RectangleWidth, a.SelectedPointNumber)))
                {
                    foreach (var line in lines)
                    {
                        Children.Add(line);
                    }
                }
                CreateErrorRectangles();
            }
        }

        public int RectangleRow
        {
            get
            {
                return (int)GetValue(RectangleRowProperty);
            }
            set
            {
                SetValue(RectangleRowProperty, value);

                // Changing the count rebuilds the cell list through InitializeRectangleInfo, which
                // replaces RectanglesInfoToDraw and RectanglesInfo with default cells.
                InitializeRectangleInfo();

                // Once a grid exists, a non-degenerate outline keeps its shape: the new cells are
                // laid out in the reference box and transformed onto it. A degenerate outline is
                // redrawn from the last press and release points, unless those two points
                // coincide.
                if (_isDrawing)
                {
                    if (RectangleOutlinePoints.TopLeft != RectangleOutlinePoints.BottomRight)
                    {
                        ReCalcHomography();
                        RectanglesInfoToDraw = RectanglesInfoToDraw;
                        CreateNormalRectangles();

                        SetRectanglesLimitMovingRange();
                    }
                    else
                    {
                        if (_mouseDownPoint == _mouseUpPoint)
                        {
                            return;
                        }
                        CreateRectangleMatrix();
                    }
                }
            }
        }

        public int RectangleColumn
        {
            get
            {
                return (int)GetValue(RectangleColumnProperty);
            }
            set
            {
                // Same flow as RectangleRow, applied to the column count.
                SetValue(RectangleColumnProperty, value);

                InitializeRectangleInfo();
                if (_isDrawing)
                {
                    if (RectangleOutlinePoints.TopLeft != RectangleOutlinePoints.BottomRight)
                    {
                        ReCalcHomography();
                        RectanglesInfoToDraw = RectanglesInfoToDraw;
                        CreateNormalRectangles();

                        SetRectanglesLimitMovingRange();
                    }
                    else
                    {
                        if (_mouseDownPoint == _mouseUpPoint)
                        {
                            return;
                        }
                        CreateRectangleMatrix();
                    }
                }
            }
        }

        public int RectangleWidth
        {
            get
            {
                return (int)GetValue(RectangleWidthProperty);
            }
            set
            {
                SetValue(RectangleWidthProperty, value);
                if (RectanglesInfoToDraw == null)
                {
                    return;
                }

                // Cells are resized only once some entry reports a nonzero Width; until then the
                // value is only stored.
                if (!RectanglesInfoToDraw.Any(a => a.Width != 0))
                {
                    return;
                }

                UpdateRectangleWidth();
            }
        }

        public double ImageWidth
        {
            get
            {
                return (double)GetValue(ImageWidthProperty);
            }
            set
            {
                SetValue(ImageWidthProperty, value);
                // Each size change recomputes _scale. Once both sizes are nonzero, UpdateScale
                // reads ImageSize.
                UpdateScale();
            }
        }

        public double ImageHeight
        {
            get
            {
                return (double)GetValue(ImageHeightProperty);
            }
            set
            {
                SetValue(ImageHeightProperty, value);
                UpdateScale();
            }
        }

        public ColorMatchingImageSize ImageSize
        {
            get
            {
                return (ColorMatchingImageSize)GetValue(ImageSizeProperty);
            }
            set
            {
                SetValue(ImageSizeProperty, value);
                // A new ImageSize updates _scale and also rescales the drawn grid from the
                // previous image size to the new one.
                UpdateScale();
                RectanglesSizeChanged();
            }
        }

        public bool IsCheckedMeasureColorButton
        {
            get
            {
                return (bool)GetValue(IsCheckedMeasureColorButtonProperty);
            }
            set
            {
                SetValue(IsCheckedMeasureColorButtonProperty, value);
            }
        }

        public bool IsRectangleOutOfImage
        {
            get
            {
                return (bool)GetValue(IsRectangleOutOfImageProperty);
            }
            set
            {
                SetValue(IsRectangleOutOfImageProperty, value);
            }
        }

        public bool SelectedPointExists
        {
            get
            {
                return (bool)GetValue(SelectedPointExistsProperty);
            }
            set
            {
                SetValue(SelectedPointExistsProperty, value);
            }
        }

        public bool ShouldUpdateRectanglesInfo
        {
            get
            {
                return (bool)GetValue(ShouldUpdateRectanglesInfoProperty);
            }
            set
            {
                SetValue(ShouldUpdateRectanglesInfoProperty, value);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            base.OnMouseLeftButtonDown(e);


            // The press is truncated to whole canvas units, and every hit test below compares
            // against this truncated point.
            var p = e.GetPosition(this);
            _mouseDownPoint = new Point((int)p.X, (int)p.Y);

            // In measure mode the press only reports its point and does not start a drag.
            if (IsCheckedMeasureColorButton)
            {
                MouseLeftDownCommand?.Execute(_mouseDownPoint);

                return;
            }

            MouseLeftDownCommand?.Execute(CommandParameter);

            // A drag starts even when there is no grid; the following moves then span a new
            // outline.
            _isDrag = true;
            if (RectanglesInfoToDraw == null)
            {
                return;
            }



            int index;

            // Corner and cell hit tests run only when every cell has a nonzero width, that is,
            // after a grid has been sized. The candidates are listed top-left, top-right,
            // bottom-left, bottom-right, and the index of the nearest one is cast to SelectedEdge.
            if (RectanglesInfoToDraw.All(rect => rect.RectangleWidth != 0))
            {
                //初期の四角形の端を引っ張ったとき
                index = 0;

                var minValue = new[] {
                    CalcPointToPointDistance(_mouseDownPoint, RectangleOutlinePoints.TopLeft),
                    CalcPointToPointDistance(_mouseDownPoint, RectangleOutlinePoints.TopRight),
                    CalcPointToPointDistance(_mouseDownPoint, RectangleOutlinePoints.BottomLeft),
                    CalcPointToPointDistance(_mouseDownPoint, RectangleOutlinePoints.BottomRight)
                }.Select((value, index) => new { Value = value, Index = index })
                .OrderBy(x => x.Value).First();

                // Example: a press at (112, 60) with the top-left corner at (100, 50) is about
                // 15.6 away, which is within 50, so that corner is selected.
                if (minValue.Value <= SelectRectangleEdgeWidth)
                {
                    _nowSelectedEdge = (SelectedEdge)minValue.Index;
                }
                else
                {
                    _nowSelectedEdge = SelectedEdge.None;
                }


                // A press inside the outline but away from every corner moves the whole chart.
                // IsContainMacbethChart reads the first four children, so the outline must already
                // be drawn.
                if (IsContainMacbethChart() && _nowSelectedEdge == SelectedEdge.None)
                {
                    _moveMacbethChart = true;
                }

                // Finds the first cell whose square contains the press. Index counts the cells
                // skipped, so it ends as the cell's array position.
                foreach (var rectange in RectanglesInfoToDraw)
                {
                    if (_mouseDownPoint.X > rectange.CenterPoint.X + (rectange.RectangleWidth / 2))
                    {
                        index++;
                        continue;
                    }
                    if (_mouseDownPoint.X < rectange.CenterPoint.X - (rectange.RectangleWidth / 2))
                    {
                        index++;
                        continue;
                    }
                    if (_mouseDownPoint.Y > rectange.CenterPoint.Y + (rectange.RectangleHeight / 2))
                    {
                        index++;
                        continue;
                    }
                    if (_mouseDownPoint.Y < rectange.CenterPoint.Y - (rectange.RectangleHeight / 2))
                    {
                        index++;
                        continue;
                    }

                    // The four corner indices are excluded from single-cell moves because those
                    // cells define the outline. Pressing any cell, corner or not, still cancels
                    // the chart move.
                    if (index != 0 && index != RectangleRow - 1 && index != RectangleRow * (RectangleColumn - 1) && index != RectangleRow * RectangleColumn - 1)
                    {
                        _moveRectangleIndex = index;
                    }
                    _moveMacbethChart = false;
                    return;
                }
            }
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // Ends the drag. If anything was drawn, later drags edit the grid instead of spanning
            // a new one.
            _isDrag = false;
            if (Children.Count != 0)
            {
                _isDrawing = true;
            }
            _moveMacbethChart = false;
            _moveRectangleIndex = null;

            base.OnMouseLeftButtonUp(e);

            var p = e.GetPosition(this);
            // Recomputes the moving range from the outline, which may have changed, when the
            // release position differs from the press.
            if (_mouseDownPoint.X != p.X || _mouseDownPoint.Y != p.Y)
            {
                if (RectanglesInfoToDraw != null)
                {
                    SetRectanglesLimitMovingRange();
                }
            }

            _mouseUpPoint = new Point((int)p.X, (int)p.Y);

            MouseLeftUpCommand?.Execute(CommandParameter);

            // Clearing the latched corner lets the next corner drag choose its corner afresh.
            if (_selectedEdge != SelectedEdge.None)
            {
                _selectedEdge = SelectedEdge.None;
            }
        }

        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // Outside measure mode, a right click discards the whole grid and resets every drag
            // mode, so the next left drag spans a new outline.
            if (IsCheckedMeasureColorButton)
            {
                return;
            }

            _mouseDownPoint = new Point(DefaultValue, DefaultValue);
            _mouseUpPoint = new Point(DefaultValue, DefaultValue);

            Children.Clear();
            ErrorRectanglesInfo = null;
            RectanglesInfoToDraw = null;
            RectanglesInfo = null;
            RectangleOutlinePoints = null;
            IsRectangleOutOfImage = false;

            _isDrag = false;
            _isDrawing = false;
            _moveRectangleIndex = null;
            _moveMacbethChart = false;

            base.OnMouseRightButtonDown(e);

            MouseRightDownCommand?.Execute(CommandParameter);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }
            if (!_isDrag)
            {
                return;
            }
            base.OnMouseMove(e);

            var p = e.GetPosition(this);
            _mouseUpPoint = new Point((int)p.X, (int)p.Y);
            // Repeated positions, and positions equal to the press, are skipped. Only a new
            // position updates _oldPoint and notifies MouseMoveCommand.
            if (_mouseUpPoint.X == _oldPoint.X && _mouseUpPoint.Y == _oldPoint.Y)
            {
                return;
            }

            if ((_mouseDownPoint.X == _mouseUpPoint.X) && (_mouseDownPoint.Y == _mouseUpPoint.Y))
            {
                return;
            }
            _oldPoint = _mouseUpPoint;
            MouseMoveCommand?.Execute(CommandParameter);

            // Before a grid exists, each move redraws the outline from the press to the cursor.
            // Afterwards the first active mode wins: chart move, then single-cell move, then
            // corner drag.
            if (!_isDrawing)
            {
                CreateRectangleMatrix();
                return;
            }

            if (_moveMacbethChart)
            {
                MoveMacbethChart();
                return;
            }

            if (_moveRectangleIndex != null)
            {
                MoveRectangle();
                return;
            }

            if (_nowSelectedEdge != SelectedEdge.None && RectanglesInfoToDraw != null)
            {
                // A corner drag needs sized cells; while every width is zero the outline cannot be
                // reshaped.
                if (RectanglesInfoToDraw.All(rect => rect.RectangleWidth == 0))
                {
                    return;
                }
                MoveRectanglePoint(_mouseDownPoint, _mouseUpPoint);
            }
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            if (e == null)
            {
                throw new ArgumentNullException(nameof(e));
            }

            // Leaving the canvas ends the drag the same way a release does, except that
            // MouseLeftUpCommand is not called and the moving range is always recomputed.
            _isDrag = false;
            if (Children.Count != 0)
            {
                _isDrawing = true;
            }
            _moveMacbethChart = false;
            _moveRectangleIndex = null;

            if (RectanglesInfoToDraw != null)
            {
                SetRectanglesLimitMovingRange();
            }

            if (_selectedEdge != SelectedEdge.None)
            {
                _selectedEdge = SelectedEdge.None;
            }
        }

        /// <summary>
        /// Moves the CanExecuteChanged handler from the old command to the new one, so that
        /// IsEnabled is re-evaluated whenever any bound command's state changes.
        /// </summary>
        private static void CommandChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var updator = sender as RectangleMatrix;

            if (updator != null)
            {
                ICommand oldCommand = e.OldValue as ICommand;
                if (oldCommand != null)
                {
                    oldCommand.CanExecuteChanged -= new EventHandler(updator.OnCanExecuteChanged);
                }

                ICommand newCommand = e.NewValue as ICommand;
                if (newCommand != null)
                {
                    newCommand.CanExecuteChanged += new EventHandler(updator.OnCanExecuteChanged);
                }
            }
        }

        /// <summary>
        /// Bindings write dependency properties without calling the CLR setters, so this callback
        /// calls those setters to run their side effects. When a setter itself called SetValue, the
        /// nested assignment repeats the same value, and WPF raises no second change callback for
        /// an unchanged value.
        /// </summary>
        private static void OnValuePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var updator = sender as RectangleMatrix;

            if (updator != null)
            {
                if (e.Property == RectangleRowProperty)
                {
                    updator.RectangleRow = (int)e.NewValue;
                }
                else if (e.Property == RectangleColumnProperty)
                {
                    updator.RectangleColumn = (int)e.NewValue;
                }
                else if (e.Property == RectangleWidthProperty)
                {
                    updator.RectangleWidth = (int)e.NewValue;
                }
                else if (e.Property == RectanglesInfoProperty)
                {
                    // A new array whose length or centers differ from the snapshot is treated as
                    // data from the view model. It is divided by _scale into canvas coordinates
                    // and drawn through the view-model branch of RectanglesInfoToDraw. An array
                    // whose centers match the snapshot is not redrawn.
                    if (updator._oldRectanglesInfo != (RectangleControl[])e.NewValue)
                    {
                        if ((RectangleControl[])e.NewValue != null)
                        {
                            if (updator._oldRectanglesInfo?.Length != ((RectangleControl[])e.NewValue).Length)
                            {
                                updator._isDrawChangeFromViewModel = true;
                                updator._isDrawing = true;
                                updator.RectanglesInfoToDraw = updator.CreateRectanglesInfoToDraw((RectangleControl[])e.NewValue, updator._scale);
                            }
                            else
                            {
                                if (!updator.IsSameRectanglesInfo((RectangleControl[])e.NewValue, updator._oldRectanglesInfo))
                                {
                                    updator._isDrawChangeFromViewModel = true;
                                    updator._isDrawing = true;
                                    updator.RectanglesInfoToDraw = updator.CreateRectanglesInfoToDraw((RectangleControl[])e.NewValue, updator._scale);
                                }
                            }
                        }
                        else
                        {
                            updator.RectanglesInfoToDraw = null;
                        }
                    }

                    // Reassigning refreshes the snapshot; because the value is equal, no further
                    // callback is raised.
                    updator.RectanglesInfo = (RectangleControl[])e.NewValue;
                }
                else if (e.Property == ErrorRectanglesInfoProperty)
                {
                    updator.ErrorRectanglesInfo = (Dictionary<int, Color>)e.NewValue;
                }
                else if (e.Property == ImageSizeProperty)
                {
                    updator.ImageSize = (ColorMatchingImageSize)e.NewValue;
                }
                else if (e.Property == IsCheckedMeasureColorButtonProperty)
                {
                    updator.IsCheckedMeasureColorButton = (bool)e.NewValue;
                }
                else if (e.Property == IsRectangleOutOfImageProperty)
                {
                    updator.IsRectangleOutOfImage = (bool)e.NewValue;
                }
                else if (e.Property == ShouldUpdateRectanglesInfoProperty)
                {
                    updator.RectanglesInfo = updator.UpdateRectanglesInfo();
                }
            }
        }

        /// <summary>
        /// Converts image coordinates to canvas coordinates by dividing by scale and rounding. With
        /// scale 2, a center of (200, 100) and width 40 become (100, 50) and 20. A NaN scale yields
        /// null.
        /// </summary>
        private RectangleControl[] CreateRectanglesInfoToDraw(IEnumerable<RectangleControl> rectangles, double scale)
        {
            if (rectangles == null)
            {
                return null;
            }
            if (double.IsNaN(scale))
            {
                return null;
            }
            var rectanglesToDraw = new List<RectangleControl>();
            foreach (var rect in rectangles)
            {
                rectanglesToDraw.Add(new RectangleControl()
                {
                    CenterPoint = new Point(
                        (int)Math.Round(rect.CenterPoint.X / scale),
                        (int)Math.Round(rect.CenterPoint.Y / scale)),
                    RectangleWidth = (int)Math.Round(rect.RectangleWidth / scale),
                    RectangleHeight = (int)Math.Round(rect.RectangleHeight / scale),
                    Row = rect.Row,
                    Column = rect.Column,
                    SelectedPointNumber = rect.SelectedPointNumber
                });
            }
            return rectanglesToDraw.ToArray();
        }

        /// <summary>
        /// Uses the same scaling as the publishing branch of RectanglesInfoToDraw: canvas values
        /// are multiplied by _scale and rounded, and Row, Column and SelectedPointNumber are
        /// copied.
        /// </summary>
        private RectangleControl[] UpdateRectanglesInfo()
        {
            if (RectanglesInfoToDraw == null)
            {
                return null;
            }
            var rectanglesInfoToUpdate = new List<RectangleControl>();
            foreach (var rect in RectanglesInfoToDraw)
            {
                rectanglesInfoToUpdate.Add(new RectangleControl()
                {
                    CenterPoint = new Point(
                        (int)Math.Round(rect.CenterPoint.X * _scale),
                        (int)Math.Round(rect.CenterPoint.Y * _scale)),
                    RectangleWidth = (int)Math.Round(rect.RectangleWidth * _scale),
                    RectangleHeight = (int)Math.Round(rect.RectangleHeight * _scale),
                    Row = rect.Row,
                    Column = rect.Column,
                    SelectedPointNumber = rect.SelectedPointNumber
                });
            }
            return rectanglesInfoToUpdate.ToArray();
        }

        private void RectanglesSizeChanged()
        {
            if (RectanglesInfoToDraw == null)
            {
                return;
            }
            if (RectangleOutlinePoints == null)
            {
                return;
            }

            // Ratios of the new image size to the previous one, for example 1280 / 640 = 2.0. A
            // previous size of zero with a nonzero new size gives infinity, and a new size of zero
            // gives 0; both leave the grid as it is.
            double widthScale = ImageSize.NewSize.Width / (double)ImageSize.PreviousSize.Width;
            double heightScale = ImageSize.NewSize.Height / (double)ImageSize.PreviousSize.Height;
            if (double.IsInfinity(widthScale) || double.IsInfinity(heightScale))
            {
                return;
            }
            if (widthScale == 0 || heightScale == 0)
            {
                return;
            }
            UpdateRectanglesScale(widthScale, heightScale);
        }

        /// <summary>
        /// Builds default cells in column-major order with Row varying fastest. For 3 rows and 2
        /// columns the order is (1,1), (2,1), (3,1), (1,2), (2,2), (3,2), so a cell's index is
        /// (Column - 1) * RectangleRow + (Row - 1), the same formula used for
        /// _limitMovingRangeCenterPoints.
        /// </summary>
        private void InitializeRectangleInfo()
        {
            var rectanglesInfo = new List<RectangleControl>();
            for (int j = 1; j <= RectangleColumn; j++)
            {
                for (int i = 1; i <= RectangleRow; i++)
                {
                    rectanglesInfo.Add(new RectangleControl(i, j));
                }
            }

            _limitMovingRangeCenterPoints = new Point[RectangleRow * RectangleColumn];

            RectanglesInfoToDraw = rectanglesInfo.ToArray();
            RectanglesInfo = rectanglesInfo.ToArray();
        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateIsEnabled();
        }

        /// <summary>
        /// The control is enabled only if every non-null mouse command among left down, left up,
        /// right down and move can execute with CommandParameter. The first refusal disables the
        /// control and stops the checks. MouseWheelCommand is not tested.
        /// </summary>
        private void UpdateIsEnabled()
        {
            if (MouseLeftDownCommand != null)
            {
                IsEnabled = MouseLeftDownCommand.CanExecute(CommandParameter);
                if (!IsEnabled)
                {
                    return;
                }
            }

            if (MouseLeftUpCommand != null)
            {
                IsEnabled = MouseLeftUpCommand.CanExecute(CommandParameter);
                if (!IsEnabled)
                {
                    return;
                }
            }

            if (MouseRightDownCommand != null)
            {
                IsEnabled = MouseRightDownCommand.CanExecute(CommandParameter);
                if (!IsEnabled)
                {
                    return;
                }
            }

            if (MouseMoveCommand != null)
            {
                IsEnabled = MouseMoveCommand.CanExecute(CommandParameter);
                if (!IsEnabled)
                {
                    return;
                }
            }

            IsEnabled = true;
        }

        private void UpdateRectanglesScale(double widthScale, double heightScale)
        {
            // All grid cells are redrawn with one width: the first entry's width times widthScale,
            // so a cell 20 wide under a ratio of 1.5 becomes 30. Entries whose Row exceeds
            // RectangleRow keep their own scaled width and are not in the moving-range table.
            var width = (int)Math.Round(RectanglesInfoToDraw.First().RectangleWidth * widthScale);

            Children.Clear();

            RectangleOutlinePoints = new RectanglePoints(
                new Point((int)Math.Round(RectangleOutlinePoints.TopLeft.X * widthScale), (int)Math.Round(RectangleOutlinePoints.TopLeft.Y * heightScale)),
                new Point((int)Math.Round(RectangleOutlinePoints.TopRight.X * widthScale), (int)Math.Round(RectangleOutlinePoints.TopRight.Y * heightScale)),
                new Point((int)Math.Round(RectangleOutlinePoints.BottomRight.X * widthScale), (int)Math.Round(RectangleOutlinePoints.BottomRight.Y * heightScale)),
                new Point((int)Math.Round(RectangleOutlinePoints.BottomLeft.X * widthScale), (int)Math.Round(RectangleOutlinePoints.BottomLeft.Y * heightScale)));

            CreateOutlineRectangle(RectangleOutlinePoints);

            foreach (var rectangle in RectanglesInfoToDraw)
            {
                if (rectangle.Row > RectangleRow)
                {
                    foreach (var line in rectangle.CreateRectangle(
                    new Point((int)Math.Round(rectangle.CenterPoint.X * widthScale), (int)Math.Round(rectangle.CenterPoint.Y * heightScale)),
                    (int)Math.Round(rectangle.RectangleWidth * widthScale), (int)Math.Round(rectangle.RectangleWidth * widthScale), rectangle.SelectedPointNumber))
                    {
                        Children.Add(line);
                    }
                    continue;
                }
                foreach (var line in rectangle.CreateRectangle(
                new Point((int)Math.Round(rectangle.CenterPoint.X * widthScale), (int)Math.Round(rectangle.CenterPoint.Y * heightScale)),
                width, width, rectangle.SelectedPointNumber))
                {
                    Children.Add(line);
                }
                // Layout centers are scaled in place by the same ratios, so that single-cell
                // limits follow the new image size.
                var order = (rectangle.Column - 1) * RectangleRow + rectangle.Row - 1;
                _limitMovingRangeCenterPoints[order] = new Point((int)Math.Round(_limitMovingRangeCenterPoints[order].X * widthScale), (int)Math.Round(_limitMovingRangeCenterPoints[order].Y * heightScale));
            }

            SetRectanglesLimitMovingRange();
            // Assigning RectangleWidth runs its setter, which may redraw through
            // UpdateRectangleWidth; the self-assignment after it publishes the cells.
            RectangleWidth = width;
            RectanglesInfoToDraw = RectanglesInfoToDraw;
        }
        /// <summary>
        /// The range is the smaller of the outline's top width per row and left-side height per
        /// column, using integer division. A top edge of 600 with 6 rows gives 100 and a left edge
        /// of 300 with 4 columns gives 75, so the range is 75.
        /// </summary>
        private void SetRectanglesLimitMovingRange()
        {
            if (RectanglesInfoToDraw == null)
            {
                return;
            }
            if (RectangleOutlinePoints == null)
            {
                return;
            }

            if (RectangleRow <= 0 || RectangleColumn <= 0)
            {
                return;
            }

            _limitMovingRange = Math.Min((RectangleOutlinePoints.TopRight.X - RectangleOutlinePoints.TopLeft.X) / RectangleRow, (RectangleOutlinePoints.BottomLeft.Y - RectangleOutlinePoints.TopLeft.Y) / RectangleColumn);
        }

        /// <summary>
        /// Tests the press against the first four children, which are the black outline lines in
        /// top-left, top-right, bottom-right, bottom-left order. With Y growing downward, a point
        /// on the inner side of an edge gives a cross product of zero or more. For edge (100,50) to
        /// (600,50) and press (300,200), (500,0) × (200,150) = 75000. Any negative result means the
        /// press is outside.
        /// </summary>
        private bool IsContainMacbethChart()
        {
            for (int i = 0; i < 4; i++)
            {
                Line line = (Line)Children[i];
                Vector v1 = new Vector(line.X2 - line.X1, line.Y2 - line.Y1);
                Vector v2 = new Vector(_mouseDownPoint.X - line.X1, _mouseDownPoint.Y - line.Y1);

                if (Vector.CrossProduct(v1, v2) < 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Equality here means the same count and the same CenterPoint at each position; sizes,
        /// rows, columns and selected points are not compared. Two nulls are equal, and a null
        /// first argument with a non-null second is not.
        /// </summary>
        private bool IsSameRectanglesInfo(IEnumerable<RectangleControl> rectangles1, IEnumerable<RectangleControl> rectangles2)
        {
            if (rectangles1 == null)
            {
                if (rectangles2 == null)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            if (rectangles1.Count() != rectangles2.Count())
            {
                return false;
            }
            var l1 = rectangles1.ToList();
            var l2 = rectangles2.ToList();
            for (int index = 0; index < rectangles1.Count(); index++)
            {
                if (l1[index].CenterPoint != l2[index].CenterPoint)
                {
                    return false;
                }
            }
            return true;
        }

        private void UpdateScale()
        {
            if (ImageWidth == 0)
            {
                return;
            }
            if (ImageHeight == 0)
            {
                return;
            }
            var widthScale = ImageSize.ImageSize.Width / ImageWidth;
            var heightScale = ImageSize.ImageSize.Height / ImageHeight;
            // The larger of the two image-to-display ratios is used, so one factor converts both
            // axes. A 1920×1080 image shown at 960×600 gives ratios 2.0 and 1.8, so _scale becomes
            // 2.0. Zero sizes or a zero ratio keep the previous scale.
            var scale = Math.Max(widthScale, heightScale);
            if (scale == 0)
            {
                return;
            }
            _scale = scale;
        }

        /// <summary>
        /// Draws each edge twice, first 10 wide in black and then 5 wide in white on top, giving a
        /// white line with a black border. The eight lines must be added in this order because hit
        /// tests use children 0 to 3 and error dashing uses children 4 to 7.
        /// </summary>
        private void CreateOutlineRectangle(RectanglePoints points)
        {
            var blackBrush = Brushes.Black;
            var blackLineWidth = 10;

            var l1 = new Line()
            {
                X1 = points.TopLeft.X,
                X2 = points.TopRight.X,
                Y1 = points.TopLeft.Y,
                Y2 = points.TopRight.Y,
                Stroke = blackBrush,
                StrokeThickness = blackLineWidth
            };

            var l2 = new Line()
            {
                X1 = points.TopRight.X,
                X2 = points.BottomRight.X,
                Y1 = points.TopRight.Y,
                Y2 = points.BottomRight.Y,
                Stroke = blackBrush,
                StrokeThickness = blackLineWidth
            };

            var l3 = new Line()
            {
                X1 = points.BottomRight.X,
                X2 = points.BottomLeft.X,
                Y1 = points.BottomRight.Y,
                Y2 = points.BottomLeft.Y,
                Stroke = blackBrush,
                StrokeThickness = blackLineWidth
            };

            var l4 = new Line()
            {
                X1 = points.BottomLeft.X,
                X2 = points.TopLeft.X,
                Y1 = points.BottomLeft.Y,
                Y2 = points.TopLeft.Y,
                Stroke = blackBrush,
                StrokeThickness = blackLineWidth
            };
            Children.Add(l1);
            Children.Add(l2);
            Children.Add(l3);
            Children.Add(l4);

            var whiteBrush = Brushes.White;
            var whiteLineWidth = 5;

            var l1_2 = new Line()
            {
                X1 = points.TopLeft.X,
                X2 = points.TopRight.X,
                Y1 = points.TopLeft.Y,
                Y2 = points.TopRight.Y,
                Stroke = whiteBrush,
                StrokeThickness = whiteLineWidth
            };

            var l2_2 = new Line()
            {
                X1 = points.TopRight.X,
                X2 = points.BottomRight.X,
                Y1 = points.TopRight.Y,
                Y2 = points.BottomRight.Y,
                Stroke = whiteBrush,
                StrokeThickness = whiteLineWidth
            };

            var l3_2 = new Line()
            {
                X1 = points.BottomRight.X,
                X2 = points.BottomLeft.X,
                Y1 = points.BottomRight.Y,
                Y2 = points.BottomLeft.Y,
                Stroke = whiteBrush,
                StrokeThickness = whiteLineWidth
            };

            var l4_2 = new Line()
            {
                X1 = points.BottomLeft.X,
                X2 = points.TopLeft.X,
                Y1 = points.BottomLeft.Y,
                Y2 = points.TopLeft.Y,
                Stroke = whiteBrush,
                StrokeThickness = whiteLineWidth
            };

            Children.Add(l1_2);
            Children.Add(l2_2);
            Children.Add(l3_2);
            Children.Add(l4_2);
        }

        /// <summary>
        /// Lays the grid out evenly between the outline's corners. If any cell would reach the
        /// image edge, it rolls back to the previous outline and cells. Before a grid exists the
        /// outline comes from the press and the current cursor; afterwards the existing outline is
        /// reused.
        /// </summary>
        private void CreateRectangleMatrix()
        {
            // State kept for rollback. The cells are cloned so that the rollback copy is separate
            // from the array being laid out.
            var oldOutlineRectanglePoints = RectangleOutlinePoints == null ? null : RectangleOutlinePoints;
            var oldRectangles = RectanglesInfoToDraw == null ? null : CreateRectangleControlClone(RectanglesInfoToDraw);

            Children.Clear();
            if (RectanglesInfoToDraw == null)
            {
                InitializeRectangleInfo();
            }

            if (!_isDrawing)
            {
                SetRectanglePoints(_mouseDownPoint, _mouseUpPoint);
            }

            CreateOutlineRectangle(RectangleOutlinePoints);
            // The outline is drawn before the count checks, so with zero rows or columns only the
            // outline remains on the canvas.
            if (RectangleRow <= 0)
            {
                return;
            }

            if (RectangleColumn <= 0)
            {
                return;
            }

            if (RectanglesInfoToDraw == null)
            {
                return;
            }
            // The step between neighbouring centers is the outline span divided by count - 1, so
            // the end cells sit exactly on the corners. With top-left (100, 50), top-right (600,
            // 50), bottom-right (600, 350), 6 rows and 4 columns, both steps are 100, and the cell
            // at Row 3, Column 2 centers at (300, 150). A single row or column gives a step of 0.
            float divisor = RectangleRow - 1;
            float widthSteps = 0;
            if (divisor != 0)
            {
                widthSteps = (RectangleOutlinePoints.TopRight.X - RectangleOutlinePoints.TopLeft.X) / (float)divisor;
            }
            divisor = RectangleColumn - 1;
            float heightSteps = 0;
            if (divisor != 0)
            {
                heightSteps = (RectangleOutlinePoints.BottomRight.Y - RectangleOutlinePoints.TopRight.Y) / (float)divisor;
            }
            foreach (var rectangle in RectanglesInfoToDraw)
            {
                if (rectangle.Row > RectangleRow)
                {
                    foreach (var line in rectangle.CreateRectangle(rectangle.CenterPoint, rectangle.RectangleWidth, rectangle.RectangleWidth, rectangle.SelectedPointNumber))
                    {
                        Children.Add(line);
                    }
                    continue;
                }

                var newPoint = new Point((int)Math.Round(RectangleOutlinePoints.TopLeft.X + (widthSteps * (rectangle.Row - 1))),
                    (int)Math.Round(RectangleOutlinePoints.TopLeft.Y + (heightSteps * (rectangle.Column - 1))));



                // Each laid-out center also becomes the center of that cell's moving range.
                _limitMovingRangeCenterPoints[(rectangle.Column - 1) * RectangleRow + (rectangle.Row - 1)] = new Point(newPoint.X, newPoint.Y);
                foreach (var line in rectangle.CreateRectangle(newPoint, RectangleWidth, RectangleWidth, rectangle.SelectedPointNumber))
                {
                    Children.Add(line);
                }
            }

            // If the new layout reaches the image edge, the previous outline and cells are
            // restored and redrawn. With no previous outline, the canvas is left empty.
            if (IsOutsideRectangle())
            {
                // Clearing the flag makes the restoring assignment below publish the previous
                // cells.
                _isDrawChangeFromViewModel = false;

                RectangleOutlinePoints = oldOutlineRectanglePoints;
                RectanglesInfoToDraw = oldRectangles;

                if (RectangleOutlinePoints == null)
                {
                    Children.Clear();
                    return;
                }
                Children.Clear();
                CreateOutlineRectangle(RectangleOutlinePoints);

                foreach (var rectangle in RectanglesInfoToDraw)
                {
                    if (rectangle.Row > RectangleRow)
                    {
                        foreach (var line in rectangle.CreateRectangle(rectangle.CenterPoint, rectangle.RectangleWidth, rectangle.RectangleWidth, rectangle.SelectedPointNumber))
                        {
                            Children.Add(line);
                        }
                        continue;
                    }
                    _limitMovingRangeCenterPoints[(rectangle.Column - 1) * RectangleRow + (rectangle.Row - 1)] = new Point(rectangle.CenterPoint.X, rectangle.CenterPoint.Y);
                    foreach (var line in rectangle.CreateRectangle(rectangle.CenterPoint, RectangleWidth, RectangleWidth, rectangle.SelectedPointNumber))
                    {
                        Children.Add(line);
                    }
                }
            }

            RectanglesInfoToDraw = RectanglesInfoToDraw;


            // The even layout just made becomes the reference for later perspective transforms.
            _referenceRectanglePoints = RectangleOutlinePoints;
            _referenceRectanglesInfo = CreateRectangleControlClone(RectanglesInfoToDraw);

            CreateErrorRectangles();
        }

        private void UpdateRectangleWidth()
        {
            // The edge test already uses the new width, so a width that would push any cell past
            // the image edge leaves the drawing unchanged. It raises the flag only once a grid
            // exists.
            if (IsOutsideRectangle())
            {
                if (_isDrawing)
                {
                    IsRectangleOutOfImage = true;
                }

                return;
            }

            IsRectangleOutOfImage = false;

            Children.Clear();
            if (RectanglesInfoToDraw == null)
            {
                InitializeRectangleInfo();
            }

            CreateOutlineRectangle(RectangleOutlinePoints);
            if (RectangleRow == 0)
            {
                return;
            }

            if (RectangleColumn == 0)
            {
                return;
            }

            if (RectanglesInfoToDraw == null)
            {
                return;
            }


            int width = RectangleWidth;

            SetRectanglesLimitMovingRange();
            // A width of zero or less is drawn as 1 so that the squares stay visible; the property
            // itself keeps its value.
            if (RectangleWidth <= 0)
            {
                width = 1;
            }
            int height = width;

            foreach (var rectangle in RectanglesInfoToDraw)
            {
                if (rectangle.Row > RectangleRow)
                {
                    foreach (var line in rectangle.CreateRectangle(rectangle.CenterPoint, rectangle.RectangleWidth, rectangle.RectangleHeight, rectangle.SelectedPointNumber))
                    {
                        Children.Add(line);
                    }
                    continue;
                }

                rectangle.RectangleWidth = width;
                rectangle.RectangleHeight = height;
                foreach (var line in rectangle.CreateRectangle(rectangle.CenterPoint, rectangle.RectangleWidth, rectangle.RectangleHeight, rectangle.SelectedPointNumber))
                {
                    Children.Add(line);
                }
            }

            CreateErrorRectangles();
            RectanglesInfoToDraw = RectanglesInfoToDraw;
        }

        /// <summary>
        /// Marks errors by recoloring existing children in place. When there is any error entry,
        /// the white outline lines (children 4 to 7) become dashed; otherwise they are solid. Each
        /// key is a cell index whose four lines at 8 + key * 4 turn red, so key 2 affects children
        /// 16 to 19. The method stops at the first index past the child count.
        /// </summary>
        private void CreateErrorRectangles()
        {
            if (RectanglesInfo == null)
            {
                return;
            }

            if (ErrorRectanglesInfo == null)
            {
                return;
            }

            var dashedLine = new DoubleCollection { 3 };
            if (ErrorRectanglesInfo.Count == 0)
            {
                dashedLine = null;
            }

            for (var linesIndex = 0; linesIndex < 4; linesIndex++)
            {
                if (Children.Count - 1 < 4 + linesIndex)
                {
                    return;
                }
                ((Line)Children[4 + linesIndex]).StrokeDashArray = dashedLine;
            }

            foreach (var item in ErrorRectanglesInfo)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (Children.Count - 1 < 8 + item.Key * 4 + i)
                    {
                        return;
                    }
                    ((Line)Children[8 + item.Key * 4 + i]).Stroke = Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Full redraw from current state: the outline, then each cell as a square of its own
        /// width, then the error marks. When any grid cell is too near the image edge, nothing is
        /// redrawn, and only the flag is raised once a grid exists.
        /// </summary>
        private void CreateNormalRectangles()
        {
            if (IsOutsideRectangle())
            {
                if (_isDrawing)
                {
                    IsRectangleOutOfImage = true;
                }
                return;
            }

            IsRectangleOutOfImage = false;

            Children.Clear();
            CreateOutlineRectangle(RectangleOutlinePoints);

            foreach (var lines in RectanglesInfoToDraw.Select(a => a.CreateRectangle(a.CenterPoint, a.RectangleWidth, a.RectangleWidth, a.SelectedPointNumber)))
            {
                foreach (var line in lines)
                {
                    Children.Add(line);
                }
            }

            CreateErrorRectangles();
        }

        /// <summary>
        /// Translates the outline, every grid cell and their layout centers by the cursor's
        /// displacement since the last handled move. Each axis is blocked separately: the
        /// displacement becomes 0 when the extreme cell centers would come within half a width of
        /// the image edge. With width 20 and the leftmost center at 15, a move of -10 gives 5 ≤ 10,
        /// so X stays while Y may still move.
        /// </summary>
        private void MoveMacbethChart()
        {
            Children.Clear();
            int halfRectangleWidth = RectangleWidth / 2;
            int halfRectangleHeight = RectangleWidth / 2;

            var distX = _mouseUpPoint.X - _mouseDownPoint.X;
            var distY = _mouseUpPoint.Y - _mouseDownPoint.Y;

            var minXRect = RectanglesInfoToDraw.Where(rect => rect.Row <= RectangleRow).Min(rect => rect.CenterPoint.X);
            var maxXRect = RectanglesInfoToDraw.Where(rect => rect.Row <= RectangleRow).Max(rect => rect.CenterPoint.X);
            var minYRect = RectanglesInfoToDraw.Where(rect => rect.Row <= RectangleRow).Min(rect => rect.CenterPoint.Y);
            var maxYRect = RectanglesInfoToDraw.Where(rect => rect.Row <= RectangleRow).Max(rect => rect.CenterPoint.Y);
            if (minXRect + distX <= halfRectangleWidth || maxXRect + distX >= (int)ImageWidth - halfRectangleWidth - 1)
            {
                distX = 0;
            }
            if (minYRect + distY <= halfRectangleHeight || maxYRect + distY >= (int)ImageHeight - halfRectangleWidth - 1)
            {
                distY = 0;
            }

            var topLeft = new Point(RectangleOutlinePoints.TopLeft.X + distX, RectangleOutlinePoints.TopLeft.Y + distY);
            var topRight = new Point(RectangleOutlinePoints.TopRight.X + distX, RectangleOutlinePoints.TopRight.Y + distY);
            var bottomRight = new Point(RectangleOutlinePoints.BottomRight.X + distX, RectangleOutlinePoints.BottomRight.Y + distY);
            var bottomLeft = new Point(RectangleOutlinePoints.BottomLeft.X + distX, RectangleOutlinePoints.BottomLeft.Y + distY);

            RectangleOutlinePoints = new RectanglePoints(topLeft, topRight, bottomRight, bottomLeft);

            CreateOutlineRectangle(RectangleOutlinePoints);

            foreach (var rectangle in RectanglesInfoToDraw)
            {
                if (rectangle.Row > RectangleRow)
                {
                    foreach (var line in rectangle.CreateRectangle(rectangle.CenterPoint, rectangle.RectangleWidth, rectangle.RectangleHeight, rectangle.SelectedPointNumber))
                    {
                        Children.Add(line);
                    }
                    continue;
                }

                var newRectangleCenterPoint = new Point(rectangle.CenterPoint.X + distX, rectangle.CenterPoint.Y + distY);
                var order = (rectangle.Column - 1) * RectangleRow + (rectangle.Row - 1);
                _limitMovingRangeCenterPoints[order] = new Point(_limitMovingRangeCenterPoints[order].X + distX, _limitMovingRangeCenterPoints[order].Y + distY);
                foreach (var line in rectangle.CreateRectangle(newRectangleCenterPoint, rectangle.RectangleWidth, rectangle.RectangleHeight, rectangle.SelectedPointNumber))
                {
                    Children.Add(line);
                }
            }

            RectanglesInfoToDraw = RectanglesInfoToDraw;
            CreateErrorRectangles();

            // Advancing the press point makes the next move's displacement incremental rather than
            // measured from the original press.
            _mouseDownPoint = _mouseUpPoint;
            if (IsOutsideRectangle())
            {
                IsRectangleOutOfImage = true;
                return;
            }
            IsRectangleOutOfImage = false;
        }

        /// <summary>
        /// Places the dragged cell at the cursor, clamped to its moving range and to the image.
        /// Only its four lines, at children 8 + index * 4, are replaced; the rest of the drawing is
        /// not rebuilt.
        /// </summary>
        private void MoveRectangle()
        {
            if (_moveRectangleIndex is null)
            {
                return;
            }

            var index = _moveRectangleIndex.Value;
            if (index < 0 || index >= RectanglesInfoToDraw.Length)
            {
                return;
            }

            var rectangle = RectanglesInfoToDraw[index];
            // The cursor becomes the raw center before clamping.
            rectangle.CenterPoint = new Point(_mouseUpPoint.X, _mouseUpPoint.Y);
            // Removes exactly this cell's four lines, relying on the eight outline lines and the
            // four lines of each preceding cell. Inserting each new line at the same index refills
            // the same four slots in reverse order.
            Children.RemoveRange(8 + index * 4, 4);
            rectangle.CenterPoint = AdjustRectangleCenterPoint(rectangle);
            foreach (var line in rectangle.CreateRectangle(rectangle.CenterPoint, rectangle.RectangleWidth, rectangle.RectangleHeight, rectangle.SelectedPointNumber))
            {
                Children.Insert(8 + index * 4, line);
            }

            RectanglesInfoToDraw = RectanglesInfoToDraw;
            CreateErrorRectangles();
            if (IsOutsideRectangle())
            {
                IsRectangleOutOfImage = true;
                return;
            }
            IsRectangleOutOfImage = false;
        }

        /// <summary>
        /// The limits are the image bounds, narrowed for grid cells to half the moving range around
        /// the layout center. A cell touching a limit is pushed 2 units inside it. With range 80,
        /// layout center X 300 and width 20, the limits are 260 to 340; a center at 255 has its
        /// left side at 245 ≤ 260, so X becomes 260 + 10 + 2 = 272.
        /// </summary>
        private Point AdjustRectangleCenterPoint(RectangleControl rect)
        {
            int minX = 0;
            int maxX = (int)ImageWidth - 1;
            int minY = 0;
            int maxY = (int)ImageHeight - 1;
            int width;
            int height;
            // Entries with a selected point keep their own size; the others use the shared square
            // width.
            if (rect.SelectedPointNumber != 0)
            {
                width = rect.RectangleWidth;
                height = rect.RectangleHeight;
            }
            else
            {
                width = RectangleWidth;
                height = RectangleWidth;
            }
            var point = new Point(rect.CenterPoint.X, rect.CenterPoint.Y);

            if (rect.Row <= RectangleRow)
            {
                minX = Math.Max(minX, _limitMovingRangeCenterPoints[(rect.Column - 1) * RectangleRow + rect.Row - 1].X - _limitMovingRange / 2);
                maxX = Math.Min(maxX, _limitMovingRangeCenterPoints[(rect.Column - 1) * RectangleRow + rect.Row - 1].X + _limitMovingRange / 2);
                minY = Math.Max(minY, _limitMovingRangeCenterPoints[(rect.Column - 1) * RectangleRow + rect.Row - 1].Y - _limitMovingRange / 2);
                maxY = Math.Min(maxY, _limitMovingRangeCenterPoints[(rect.Column - 1) * RectangleRow + rect.Row - 1].Y + _limitMovingRange / 2);
            }

            if (point.X - width / 2 <= minX)
            {
                point.X = minX + width / 2 + 2;
            }
            else if (point.X + width / 2 >= maxX)
            {
                point.X = maxX - width / 2 - 2;
            }
            if (point.Y - height / 2 <= minY)
            {
                point.Y = minY + height / 2 + 2;
            }
            else if (point.Y + height / 2 >= maxY)
            {
                point.Y = maxY - height / 2 - 2;
            }
            return point;
        }

        /// <summary>
        /// Normalizes a drag in any direction into an axis-aligned outline. A press at (300, 200)
        /// and a release at (100, 50) give top-left (100, 50) and bottom-right (300, 200).
        /// </summary>
        private void SetRectanglePoints(Point downPoint, Point upPoint)
        {
            var topLeft = downPoint;
            var bottomRight = upPoint;
            if (downPoint.X > upPoint.X)
            {
                topLeft.X = upPoint.X;
                bottomRight.X = downPoint.X;
            }
            if (downPoint.Y > upPoint.Y)
            {
                topLeft.Y = upPoint.Y;
                bottomRight.Y = downPoint.Y;
            }
            RectangleOutlinePoints = new RectanglePoints(
                topLeft,
                new Point(bottomRight.X, topLeft.Y),
                bottomRight,
                new Point(topLeft.X, bottomRight.Y));
        }

        /// <summary>
        /// Builds new controls with the same Row and Column and hands each one the source's center,
        /// size and selected point through CreateRectangle, whose returned lines are discarded. The
        /// copies are separate objects from the source.
        /// </summary>
        private RectangleControl[] CreateRectangleControlClone(IEnumerable<RectangleControl> rects)
        {
            if (rects == null)
            {
                return null;
            }
            var clone = new List<RectangleControl>();
            foreach (var rect in rects)
            {
                var rectClone = new RectangleControl(rect.Row, rect.Column);
                rectClone.CreateRectangle(rect.CenterPoint, rect.RectangleWidth, rect.RectangleHeight, rect.SelectedPointNumber);
                clone.Add(rectClone);
            }
            return clone.ToArray();
        }

        /// <summary>
        /// Moves the grabbed corner and re-maps all cells. If the result leaves the image, makes
        /// neighbouring cells overlap or makes the outline non-convex, the original corners are
        /// restored and the mapping is redone, so a rejected move leaves the grid as it was.
        /// </summary>
        private void MoveRectanglePoint(Point downPoint, Point upPoint)
        {
            var orginalRectangleOutlinePoints = new RectanglePoints(RectangleOutlinePoints.TopLeft, RectangleOutlinePoints.TopRight, RectangleOutlinePoints.BottomRight, RectangleOutlinePoints.BottomLeft);

            SetMovePoint(downPoint, upPoint);
            HomographyTransform();

            // The transform has already been applied to the cells, so a rollback must transform
            // again to put them back.
            if (IsOutsideRectangle() || IsOverlapRectangles() || IsConcaveRectangleOutline())
            {
                RectangleOutlinePoints = orginalRectangleOutlinePoints;
                HomographyTransform();
            }

            // Checked again after any rollback, so the flag reflects the grid that is actually
            // drawn.
            if (IsOutsideRectangle())
            {
                IsRectangleOutOfImage = true;
            }
            else
            {
                IsRectangleOutOfImage = false;
            }

            Children.Clear();
            CreateOutlineRectangle(RectangleOutlinePoints);
            // Unlike the other redraws, this one draws every entry, grid cell or not, with its own
            // width and height.
            foreach (var rectangle in RectanglesInfoToDraw)
            {
                foreach (var line in rectangle.CreateRectangle(rectangle.CenterPoint, rectangle.RectangleWidth, rectangle.RectangleHeight, rectangle.SelectedPointNumber))
                {
                    Children.Add(line);
                }
            }

            RectanglesInfoToDraw = RectanglesInfoToDraw;
            CreateErrorRectangles();
        }

        /// <summary>
        /// Only grid cells count. A center within half of RectangleWidth of an edge, including the
        /// last pixel, counts as outside. With ImageWidth 960 and width 20, any center X at or
        /// above 949, or at or below 10, is outside.
        /// </summary>
        private bool IsOutsideRectangle()
        {
            int halfRectangleWidth = RectangleWidth / 2;
            int halfRectangleHeight = RectangleWidth / 2;

            var minXRect = RectanglesInfoToDraw.Where(rect => rect.Row <= RectangleRow).Min(rect => rect.CenterPoint.X);
            var maxXRect = RectanglesInfoToDraw.Where(rect => rect.Row <= RectangleRow).Max(rect => rect.CenterPoint.X);
            var minYRect = RectanglesInfoToDraw.Where(rect => rect.Row <= RectangleRow).Min(rect => rect.CenterPoint.Y);
            var maxYRect = RectanglesInfoToDraw.Where(rect => rect.Row <= RectangleRow).Max(rect => rect.CenterPoint.Y);
            if (minXRect <= halfRectangleWidth)
            {
                return true;
            }
            if (maxXRect >= (int)ImageWidth - halfRectangleWidth - 1)
            {
                return true;
            }
            if (minYRect <= halfRectangleHeight)
            {
                return true;
            }
            if (maxYRect >= (int)ImageHeight - halfRectangleHeight - 1)
            {
                return true;
            }
            return false;
        }

        private double CalcPointToPointDistance(Point point1, Point point2)
        {
            var lengthX = point1.X - point2.X;
            var lengthY = point1.Y - point2.Y;
            return Math.Sqrt(lengthX * lengthX + lengthY * lengthY);
        }

        /// <summary>
        /// Moves the latched corner to the cursor. With no corner latched yet, it picks the corner
        /// nearest the original press within SelectRectangleEdgeWidth and latches it, or does
        /// nothing if none is close enough. On a distance tie, top-left wins, then top-right,
        /// bottom-right and bottom-left.
        /// </summary>
        private void SetMovePoint(Point downPoint, Point upPoint)
        {

            var topLeft = RectangleOutlinePoints.TopLeft;
            var topRight = RectangleOutlinePoints.TopRight;
            var bottomRight = RectangleOutlinePoints.BottomRight;
            var bottomLeft = RectangleOutlinePoints.BottomLeft;

            switch (_selectedEdge)
            {
                case SelectedEdge.TopLeft:
                    topLeft = upPoint;
                    break;
                case SelectedEdge.TopRight:
                    topRight = upPoint;
                    break;
                case SelectedEdge.BottomRight:
                    bottomRight = upPoint;
                    break;
                case SelectedEdge.BottomLeft:
                    bottomLeft = upPoint;
                    break;
                case SelectedEdge.None:
                    {
                        var distTl = CalcPointToPointDistance(topLeft, downPoint);
                        var distTr = CalcPointToPointDistance(topRight, downPoint);
                        var distBr = CalcPointToPointDistance(bottomRight, downPoint);
                        var distBl = CalcPointToPointDistance(bottomLeft, downPoint);
                        var minValue = Math.Min(distTl, Math.Min(distTr, Math.Min(distBr, distBl)));
                        if (minValue > SelectRectangleEdgeWidth)
                        {
                            return;
                        }
                        if (distTl == minValue)
                        {
                            topLeft = upPoint;
                            _selectedEdge = SelectedEdge.TopLeft;
                        }
                        else if (distTr == minValue)
                        {
                            topRight = upPoint;
                            _selectedEdge = SelectedEdge.TopRight;
                        }
                        else if (distBr == minValue)
                        {
                            bottomRight = upPoint;
                            _selectedEdge = SelectedEdge.BottomRight;
                        }
                        else if (distBl == minValue)
                        {
                            bottomLeft = upPoint;
                            _selectedEdge = SelectedEdge.BottomLeft;
                        }

                    }
                    break;
            }

            // The new corners are discarded if either side would turn over. Each top corner must
            // stay above the bottom corner on its side, and each left corner must stay left of the
            // right corner on its edge. Dragging top-left to Y 400 with bottom-left at Y 350 is
            // ignored.
            if (topLeft.Y >= bottomLeft.Y)
            {
                return;
            }
            if (topRight.Y >= bottomRight.Y)
            {
                return;
            }
            if (topLeft.X >= topRight.X)
            {
                return;
            }
            if (bottomLeft.X >= bottomRight.X)
            {
                return;
            }
            RectangleOutlinePoints = new RectanglePoints(topLeft, topRight, bottomRight, bottomLeft);
        }
        /// <summary>
        /// Rebuilds the reference layout. Cells are spaced evenly inside the axis-aligned reference
        /// box with the same step rule as CreateRectangleMatrix and snapshotted as reference cells;
        /// HomographyTransform then maps them onto the current outline. Row and column count
        /// changes and outlines from the view model lead here.
        /// </summary>
        private void ReCalcHomography()
        {
            float divisor = RectangleRow - 1;
            float widthSteps = 0;
            if (divisor != 0)
            {
                widthSteps = (_referenceRectanglePoints.TopRight.X - _referenceRectanglePoints.TopLeft.X) / (float)divisor;
            }
            divisor = RectangleColumn - 1;
            float heightSteps = 0;
            if (divisor != 0)
            {
                heightSteps = (_referenceRectanglePoints.BottomRight.Y - _referenceRectanglePoints.TopRight.Y) / (float)divisor;
            }
            foreach (var ctrl in RectanglesInfoToDraw)
            {
                if (ctrl.Row > RectangleRow)
                {
                    ctrl.CreateRectangle(ctrl.CenterPoint, ctrl.RectangleWidth, ctrl.RectangleWidth, ctrl.SelectedPointNumber);
                    continue;
                }

                var newPoint = new Point((int)Math.Round(_referenceRectanglePoints.TopLeft.X + (widthSteps * (ctrl.Row - 1))),
                    (int)Math.Round(_referenceRectanglePoints.TopLeft.Y + (heightSteps * (ctrl.Column - 1))));

                _limitMovingRangeCenterPoints[(ctrl.Column - 1) * RectangleRow + (ctrl.Row - 1)] = new Point(newPoint.X, newPoint.Y);
                ctrl.CreateRectangle(newPoint, RectangleWidth, RectangleWidth, ctrl.SelectedPointNumber);
            }
            _referenceRectanglesInfo = CreateRectangleControlClone(RectanglesInfoToDraw);

            HomographyTransform();
        }

        /// <summary>
        /// Computes the perspective transform that takes the reference box's corners to the current
        /// outline's corners and applies it to each grid cell's reference center, found by Row and
        /// Column. The result is stored as that cell's layout center. Each call starts from the
        /// reference cells, so repeated corner drags do not compound earlier rounding. The Mat is
        /// disposed when the method ends.
        /// </summary>
        private void HomographyTransform()
        {
            // Source and destination corners are listed in the same order, so that each reference
            // corner maps to its counterpart on the outline.
            var src = new[] { _referenceRectanglePoints.TopLeft, _referenceRectanglePoints.TopRight, _referenceRectanglePoints.BottomRight, _referenceRectanglePoints.BottomLeft };
            var dst = new[] { RectangleOutlinePoints.TopLeft, RectangleOutlinePoints.TopRight, RectangleOutlinePoints.BottomRight, RectangleOutlinePoints.BottomLeft };
            using var homography = CalcHomography(src, dst);
            foreach (var rect in RectanglesInfoToDraw)
            {
                if (rect.Row <= RectangleRow)
                {
                    // First throws if no reference cell matches, so _referenceRectanglesInfo must
                    // hold every grid cell.
                    var reference = _referenceRectanglesInfo.Where(a => a.Row == rect.Row && a.Column == rect.Column).First();
                    rect.CenterPoint = CalcHomographyPoints(homography, new[] { reference.CenterPoint }).First();
                    _limitMovingRangeCenterPoints[(rect.Column - 1) * RectangleRow + (rect.Row - 1)] = new Point(rect.CenterPoint.X, rect.CenterPoint.Y);
                }
                rect.CreateRectangle(rect.CenterPoint, rect.RectangleWidth, rect.RectangleHeight, rect.SelectedPointNumber);
            }
        }

        /// <summary>
        /// OpenCV's GetPerspectiveTransform solves the 3×3 matrix from exactly four point pairs.
        /// </summary>
        private Mat CalcHomography(IEnumerable<Point> src, IEnumerable<Point> dst)
        {
            var srcPoints2f = src.Select(a => new Point2f(a.X, a.Y));
            var dstPoints2f = dst.Select(a => new Point2f(a.X, a.Y));
            return Cv2.GetPerspectiveTransform(srcPoints2f, dstPoints2f);
        }

        /// <summary>
        /// Maps points through the matrix and rounds them to integers. A single point is passed
        /// twice and the first result is taken. A result at the origin, which
        /// System.Drawing.Point.IsEmpty reports, makes the method return the input unchanged; with
        /// several points, one result at the origin returns all the inputs unchanged.
        /// </summary>
        private Point[] CalcHomographyPoints(Mat homography, IEnumerable<Point> point)
        {
            if (homography == null)
            {
                throw new ArgumentNullException(nameof(homography));
            }

            if (point == null)
            {
                throw new ArgumentNullException(nameof(point));
            }

            if (point.Count() == 0)
            {
                throw new ArgumentException(nameof(point));
            }

            if (point.Count() == 1)
            {
                var points2f = Cv2.PerspectiveTransform(new[] { point.First(), point.First() }.Select(a => new Point2f(a.X, a.Y)), homography).First();
                var result = new[] { new Point((int)Math.Round(points2f.X), (int)Math.Round(points2f.Y)) };
                if (result.First().IsEmpty)
                {
                    return point.ToArray();
                }
                return result;
            }
            else
            {
                var result2f = Cv2.PerspectiveTransform(point.Select(a => new Point2f(a.X, a.Y)), homography);
                foreach (var item in result2f)
                {
                    if (item.X == 0 && item.Y == 0)
                    {
                        return point.ToArray();
                    }
                }
                return result2f.Select(a => new Point((int)Math.Round(a.X), (int)Math.Round(a.Y))).ToArray();
            }
        }

        /// <summary>
        /// Compares every cell with up to eight grid neighbours, skipping those outside
        /// 1..RectangleRow and 1..RectangleColumn. Two cells overlap when their centers are within
        /// the cell's width horizontally and its height vertically. With width 20, centers (100,
        /// 100) and (115, 105) are 15 and 5 apart, both ≤ 20, so overlap is reported.
        /// </summary>
        private bool IsOverlapRectangles()
        {
            foreach (var moveRect in RectanglesInfoToDraw)
            {
                for (int rowDirection = -1; rowDirection <= 1; rowDirection++)
                {
                    var checkRow = moveRect.Row + rowDirection;
                    if (checkRow <= 0 || checkRow > RectangleRow)
                    {
                        continue;
                    }
                    for (int colDirection = -1; colDirection <= 1; colDirection++)
                    {
                        var checkColumn = moveRect.Column + colDirection;
                        if (checkColumn <= 0 || checkColumn > RectangleColumn)
                        {
                            continue;
                        }
                        if (rowDirection == 0 && colDirection == 0)
                        {
                            continue;
                        }
                        // The neighbour is looked up by Row and Column rather than by index, so
                        // the check does not depend on array order.
                        var distanceX = Math.Abs(moveRect.CenterPoint.X - RectanglesInfoToDraw.Where(rect => rect.Row == checkRow && rect.Column == checkColumn).First().CenterPoint.X);
                        var distanceY = Math.Abs(moveRect.CenterPoint.Y - RectanglesInfoToDraw.Where(rect => rect.Row == checkRow && rect.Column == checkColumn).First().CenterPoint.Y);
                        if (distanceX <= moveRect.RectangleWidth && distanceY <= moveRect.RectangleHeight)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Walks the outline top-left, top-right, bottom-right, bottom-left and takes the cross
        /// product of each pair of consecutive edges. With Y growing downward, a convex outline in
        /// that order gives only positive values. Zero means three corners lie in a line, and a
        /// negative value means a dent or crossing; both are rejected. For (0,0), (10,0), (10,10)
        /// the product is 10·10 - 0·0 = 100.
        /// </summary>
        private bool IsConcaveRectangleOutline()
        {
            bool result = false;
            var vector1 = (x: RectangleOutlinePoints.TopRight.X - RectangleOutlinePoints.TopLeft.X, y: RectangleOutlinePoints.TopRight.Y - RectangleOutlinePoints.TopLeft.Y);
            var vector2 = (x: RectangleOutlinePoints.BottomRight.X - RectangleOutlinePoints.TopRight.X, y: RectangleOutlinePoints.BottomRight.Y - RectangleOutlinePoints.TopRight.Y);
            var vector3 = (x: RectangleOutlinePoints.BottomLeft.X - RectangleOutlinePoints.BottomRight.X, y: RectangleOutlinePoints.BottomLeft.Y - RectangleOutlinePoints.BottomRight.Y);
            var vector4 = (x: RectangleOutlinePoints.TopLeft.X - RectangleOutlinePoints.BottomLeft.X, y: RectangleOutlinePoints.TopLeft.Y - RectangleOutlinePoints.BottomLeft.Y);

            if ((vector1.x * vector2.y - vector2.x * vector1.y) <= 0 ||
                (vector2.x * vector3.y - vector3.x * vector2.y) <= 0 ||
                (vector3.x * vector4.y - vector4.x * vector3.y) <= 0 ||
                (vector4.x * vector1.y - vector1.x * vector4.y) <= 0)
            {
                result = true;
            }

            return result;
        }
    }
}
