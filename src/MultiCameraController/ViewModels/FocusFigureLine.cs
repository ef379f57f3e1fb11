/*
 * Base for figures whose line geometry is computed once, at construction, from an integer box. The
 * constructor derives the 0, quarter, three-quarter and full positions along each side, then asks
 * the subclass for a list of outline points and a list of segments. It turns these into WPF
 * PathGeometry objects: one outline, one geometry per segment, and a matching shadow per segment
 * shifted by the line thickness. Nothing is recomputed later, so a new box needs a new instance.
 */
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace MultiCameraController.ViewModels
{
    public abstract class FocusFigureLine : BindableBase
    {
        private readonly int _width;
        private readonly int _height;
        private readonly int _left;
        private readonly int _top;

        /// <summary>
        /// Passed to both subclass methods and also used as the shadow shift; with 1, each shadow
        /// sits one unit right of and one unit below its line.
        /// </summary>
        private readonly double _thickness = 1;

        private readonly Geometry _rectangle;
        /// <summary>
        /// _line and _shadow hold one geometry per segment returned by GetLinePosList, in the same
        /// order, so index i of each refers to the same segment.
        /// </summary>
        private readonly Geometry[] _line;
        private readonly Geometry[] _shadow;



        /// <summary>
        /// The abstract overrides run from here, before any subclass constructor body. They
        /// therefore see only their arguments and base fields, not fields the subclass sets in its
        /// own constructor.
        /// </summary>
        public FocusFigureLine(int left, int top, int width, int height)
        {
            _width = width;
            _height = height;
            _left = left;
            _top = top;

            var left0 = (double)0.0;
            // Positions are relative to the figure's own top-left corner. For width 100 and height
            // 80 they are 0, 25, 75, 100 across and 0, 20, 60, 80 down; an odd width such as 10
            // gives a fractional quarter of 2.5.
            var left1 = (double)(_width * 0.25);
            var left3 = (double)(_width * 0.75);
            var left4 = (double)_width;
            var top0 = (double)0.0;
            var top1 = (double)(_height * 0.25);
            var top3 = (double)(_height * 0.75);
            var top4 = (double)_height;



            // 矩形
            var rectanglePosList = GetRectanglePosList(left0, left1, left3, left4, top0, top1, top3, top4, _thickness);
            // Rect座標から矩形を作成する
            _rectangle = CreateDataRectangle(rectanglePosList);


            // 線分
            var linePosList = GetLinePosList(left0, left1, left3, left4, top0, top1, top3, top4, _thickness);

            // Line座標から線分を作成する
            _line = linePosList
                    .Select(pos => CreateDataLine(pos))
                    .ToArray();

            // Line座標から影を作成する
            _shadow = linePosList
                    .Select(pos => CreateDataLine(pos, _thickness))
                    .ToArray();


        }



        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        public int Left
        {
            get { return _left; }
        }

        public int Top
        {
            get { return _top; }
        }

        public Geometry DataRectangle
        {
            get { return _rectangle; }
        }

        public Geometry[] DataListLine
        {
            get { return _line; }
        }

        public Geometry[] DataListShadow
        {
            get { return _shadow; }
        }


        // Rect座標から矩形を作成する
        private Geometry CreateDataRectangle(List<(double, double)> posList)
        {
            var pathGeometory = new PathGeometry()
            {
                FillRule = FillRule.Nonzero,
            };
            // ここで1つのPathGeometryに複数のPathFigureを追加できる
            pathGeometory.Figures.Add(
                CreateRectanglePathFigure(posList)
                );
            return pathGeometory;
        }

        // Rect座標から矩形を作成する
        private PathFigure CreateRectanglePathFigure(List<(double, double)> posList)
        {
            // The first point becomes StartPoint and each later one a LineSegment. The figure is
            // left open, so an outline closes only if the list repeats its first point. An empty
            // list yields a figure with the default start and no segments.
            var pf = new PathFigure();
            var isFirst = true;
            foreach (var pos in posList)
            {
                if (isFirst)
                {
                    pf.StartPoint = new Point(pos.Item1, pos.Item2);
                    isFirst = false;
                    continue;
                }

                pf.Segments.Add(new LineSegment()
                {
                    Point = new Point(pos.Item1, pos.Item2),
                });

            }
            return pf;
        }


        // Line座標から線分を作成する
        private Geometry CreateDataLine((double, double, double, double) pos, double offset = 0)
        {
            var pathGeometory = new PathGeometry()
            {
                FillRule = FillRule.Nonzero,
            };
            // ここで1つのPathGeometryに複数のPathFigureを追加できる
            pathGeometory.Figures.Add(
                CreateLinePathFigure(pos, offset)
                );
            return pathGeometory;
        }

        // Line座標から線分を作成する
        private PathFigure CreateLinePathFigure((double, double, double, double) pos, double offset)
        {
            // The same offset is added to both ends in both axes, so the shadow is the segment
            // moved diagonally, not lengthened.
            var pathFigure = new PathFigure
            {
                StartPoint = new Point(pos.Item1 + offset, pos.Item2 + offset),
            };

            // セグメントを追加
            pathFigure.Segments.Add(new LineSegment()
            {
                Point = new Point(pos.Item3 + offset, pos.Item4 + offset),
            });

            return pathFigure;
        }


        // Rect座標を返す
        protected abstract List<(double, double)> GetRectanglePosList
        (
            double left0,
            double left1,
            double left3,
            double left4,
            double top0,
            double top1,
            double top3,
            double top4,
            double thickness
        );

        // Line座標を返す
        protected abstract List<(double, double, double, double)> GetLinePosList
        (
            double left0,
            double left1,
            double left3,
            double left4,
            double top0,
            double top1,
            double top3,
            double top4,
            double thickness
        );
    }
}
