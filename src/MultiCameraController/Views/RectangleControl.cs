/*
 * Builds the outline of an axis-aligned rectangle as four WPF Line shapes and records its center,
 * width and height in dependency properties on a Canvas subclass. Each CreateRectangle overload
 * first writes those properties and then reads them back to compute the edges, so the stored
 * values and the returned lines stay in step. The corner-based overload converts its points to a
 * center and size and passes them to the center-based overload. Another overload picks the stroke
 * color from a number. The lines are returned rather than added to Children, so the caller decides
 * where they appear; Row, Column and SelectedPointNumber are only stored.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MultiCameraController.Views
{
    public class RectangleControl : Canvas
    {
        public RectangleControl()
        {
        }

        /// <summary>
        /// Stores the grid position; the size and center stay at their zero defaults until
        /// CreateRectangle runs.
        /// </summary>
        public RectangleControl(int row, int column)
        {
            Row = row;
            Column = column;
        }


        /// <summary>
        /// Registered with a default of 0; the CLR setter rejects negatives, but WPF bindings,
        /// styles and direct SetValue calls write the dependency property without passing through
        /// that check.
        /// </summary>
        public static readonly DependencyProperty RectangleWidthProperty = DependencyProperty.Register("RectangleWidth", typeof(int), typeof(RectangleControl), new PropertyMetadata(0));
        public int RectangleWidth
        {
            get { return (int)GetValue(RectangleWidthProperty); }
            set
            {
                // A negative value is dropped silently and the previous width stays in place, so
                // CreateRectangle then draws with that previous width rather than with its
                // argument.
                if (value < 0)
                {
                    return;
                }

                SetValue(RectangleWidthProperty, value);
            }
        }

        public static readonly DependencyProperty RectangleHeightProperty = DependencyProperty.Register("RectangleHeight", typeof(int), typeof(RectangleControl), new PropertyMetadata(0));
        public int RectangleHeight
        {
            get { return (int)GetValue(RectangleHeightProperty); }
            set
            {
                // Same rule as the width: a negative height leaves the earlier value stored and in
                // use.
                if (value < 0)
                {
                    return;
                }

                SetValue(RectangleHeightProperty, value);
            }
        }

        /// <summary>
        /// Uses System.Drawing.Point, which has integer coordinates, rather than the WPF Point
        /// type, so a stored center is always on whole pixels.
        /// </summary>
        public static readonly DependencyProperty CenterPointProperty = DependencyProperty.Register("CenterPoint", typeof(System.Drawing.Point), typeof(RectangleControl), new PropertyMetadata(default(System.Drawing.Point)));
        public System.Drawing.Point CenterPoint
        {
            get { return (System.Drawing.Point)GetValue(CenterPointProperty); }
            set
            {
                SetValue(CenterPointProperty, value);
            }
        }

        public static readonly DependencyProperty RowProperty = DependencyProperty.Register("Row", typeof(int), typeof(RectangleControl), new PropertyMetadata(0));
        public int Row
        {
            get { return (int)GetValue(RowProperty); }
            set
            {
                SetValue(RowProperty, value);
            }
        }

        public static readonly DependencyProperty ColumnProperty = DependencyProperty.Register("Column", typeof(int), typeof(RectangleControl), new PropertyMetadata(0));
        public int Column
        {
            get { return (int)GetValue(ColumnProperty); }
            set
            {
                SetValue(ColumnProperty, value);
            }
        }

        public static readonly DependencyProperty SelectedPointNumberProperty = DependencyProperty.Register("SelectedPointNumber", typeof(int), typeof(RectangleControl), new PropertyMetadata(0));
        public int SelectedPointNumber
        {
            get { return (int)GetValue(SelectedPointNumberProperty); }
            set
            {
                SetValue(SelectedPointNumberProperty, value);
            }
        }

        /// <summary>
        /// Edges are computed from the stored properties after they are assigned, and the half
        /// sizes can be fractional: a width of 5 gives a half width of 2.5. The lines come back in
        /// the order top, right, bottom, left, and all four share one new green brush with a
        /// thickness of 5.
        /// </summary>
        public IEnumerable<Line> CreateRectangle(System.Drawing.Point centerPoint, int width, int height)
        {
            CenterPoint = centerPoint;
            RectangleWidth = width;
            RectangleHeight = height;

            var brush = new SolidColorBrush(Color.FromRgb(0, 255, 0));

            int thickness = 5;
            double wHalf = (double)RectangleWidth / 2;
            double hHalf = (double)RectangleHeight / 2;

            var line1 = new Line() { X1 = CenterPoint.X - wHalf, X2 = CenterPoint.X + wHalf, Y1 = CenterPoint.Y - hHalf, Y2 = CenterPoint.Y - hHalf, Stroke = brush, StrokeThickness = thickness };
            var line2 = new Line() { X1 = CenterPoint.X + wHalf, X2 = CenterPoint.X + wHalf, Y1 = CenterPoint.Y - hHalf, Y2 = CenterPoint.Y + hHalf, Stroke = brush, StrokeThickness = thickness };
            var line3 = new Line() { X1 = CenterPoint.X - wHalf, X2 = CenterPoint.X + wHalf, Y1 = CenterPoint.Y + hHalf, Y2 = CenterPoint.Y + hHalf, Stroke = brush, StrokeThickness = thickness };
            var line4 = new Line() { X1 = CenterPoint.X - wHalf, X2 = CenterPoint.X - wHalf, Y1 = CenterPoint.Y - hHalf, Y2 = CenterPoint.Y + hHalf, Stroke = brush, StrokeThickness = thickness };

            return new Line[] { line1, line2, line3, line4 };
        }

        public IEnumerable<Line> CreateRectangle(System.Drawing.Point topLeftPoint, System.Drawing.Point bottomRightPoint)
        {
            // Math.Abs keeps the size positive even when the two points are given in reverse
            // order.
            RectangleWidth = Math.Abs(bottomRightPoint.X - topLeftPoint.X);
            RectangleHeight = Math.Abs(bottomRightPoint.Y - topLeftPoint.Y);
            // Integer division truncates the half size: a top-left of (10,20) and a bottom-right
            // of (15,30) give a width of 5, a height of 10 and a center of (12,25). The drawn
            // edges then run from x = 9.5 to x = 14.5.
            CenterPoint = new System.Drawing.Point(topLeftPoint.X + RectangleWidth / 2, topLeftPoint.Y + RectangleHeight / 2);
            return CreateRectangle(CenterPoint, RectangleWidth, RectangleHeight);
        }

        public IEnumerable<Line> CreateRectangle(System.Drawing.Point centerPoint, int width, int height, int number)
        {
            CenterPoint = centerPoint;
            RectangleWidth = width;
            RectangleHeight = height;

            var brush = new SolidColorBrush(Color.FromRgb(0, 255, 0));
            // Numbers 1 to 3 recolor the brush; any other value, including 0, keeps the default
            // green.
            switch (number)
            {
                case 1:
                    brush.Color = Color.FromRgb(0, 204, 255);
                    break;
                case 2:
                    brush.Color = Color.FromRgb(255, 255, 127);
                    break;
                case 3:
                    brush.Color = Color.FromRgb(255, 144, 0);
                    break;
            }

            int thickness = 5;
            double wHalf = (double)RectangleWidth / 2;
            double hHalf = (double)RectangleHeight / 2;

            // Edge geometry and order match the three-argument overload: top, right, bottom, left.
            var line1 = new Line() { X1 = CenterPoint.X - wHalf, X2 = CenterPoint.X + wHalf, Y1 = CenterPoint.Y - hHalf, Y2 = CenterPoint.Y - hHalf, Stroke = brush, StrokeThickness = thickness };
            var line2 = new Line() { X1 = CenterPoint.X + wHalf, X2 = CenterPoint.X + wHalf, Y1 = CenterPoint.Y - hHalf, Y2 = CenterPoint.Y + hHalf, Stroke = brush, StrokeThickness = thickness };
            var line3 = new Line() { X1 = CenterPoint.X - wHalf, X2 = CenterPoint.X + wHalf, Y1 = CenterPoint.Y + hHalf, Y2 = CenterPoint.Y + hHalf, Stroke = brush, StrokeThickness = thickness };
            var line4 = new Line() { X1 = CenterPoint.X - wHalf, X2 = CenterPoint.X - wHalf, Y1 = CenterPoint.Y - hHalf, Y2 = CenterPoint.Y + hHalf, Stroke = brush, StrokeThickness = thickness };

            return new Line[] { line1, line2, line3, line4 };
        }

    }
}
